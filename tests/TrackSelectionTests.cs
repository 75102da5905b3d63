/*
 * Drives the track selection scene through the Play, Host and Engine helpers and asserts on the
 * profile, the UI text, logged lines, played sounds and the loaded level. Each test opens the
 * scene with an optional profile setup and then taps, swipes, presses keys or advances engine
 * time. Engine.Run and Engine.RunFrame advance the clock, so gains can roll into the total and
 * pending scene loads can finish. Some tests change statics such as SnowboardConst.APP_TYPE or
 * Application.internetReachability partway through.
 */
using System.Linq;
using Example;
using RR_GameplayFramework;
using RR_SnowboardGame;
using RR_SnowboardGame.UI;
using RRMediation;
using RRPlugin;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TrackSelectionTests
	{
		/// <summary>
		/// Marks the track selection tip as shown before running the caller's setup, so the
		/// tutorial popup stays closed. deviceModel lets a test open the scene as a named device
		/// such as "AFTB" or "iPhone6,1".
		/// </summary>
		static void Open(System.Action<SnowboardPlayerProfile> prepare = null, string deviceModel = "PC")
		{
			Play.Open(Host.TRACK_SELECTION, p => { p.SetHasShownTrackSelectionHandlerTip(true); prepare?.Invoke(p); }, deviceModel);
		}

		[Fact]
		public void OpeningGrantsThePendingRewardAndMetAchievementsThatRollIn()
		{
			// Showing a video ad before the scene opens leaves a pending reward. Opening grants it
			// as 125 EXP, which gives 375 EXP with the 250 an unprepared profile reaches.
			Open(p => RRMediationController.INSTANCE.ShowVideoAd());
			Assert.Equal("You earned 125 EXP!", Play.Text("POPUP/BODY_TEXT"));
			Assert.Equal(375, Play.Profile.profileEXP);
			Assert.Contains("ach_first_track", Play.Profile.unlockedAchievements);
			Assert.Equal("+125 EXP", Play.Text("PROFILE_INFO/EXP"));
			// After six seconds the "+125" gain has rolled into the displayed total.
			Engine.Run(6f);
			Assert.Equal("375 EXP", Play.Text("PROFILE_INFO/PTS"));
		}

		[Fact]
		public void TutorialYesStartsTheTutorialAndNoOnlyLogs()
		{
			Play.Open(Host.TRACK_SELECTION);
			// Choosing No only logs the choice and sets the tip flag, so the offer will not come
			// back. No game is queued.
			Play.Tap("POPUP/BTN_NO");
			Assert.True(Play.Said("TrackSelectionGoToTutorial=No"));
			Assert.Null(RRWorldInfo.Instance.PendingGame);
			Assert.True(Play.Profile.GetHasShownTrackSelectionHandlerTip());

			Play.Open(Host.TRACK_SELECTION);
			Play.Tap("POPUP/BTN_YES");
			// The tutorial load happens on the next frame, so loadedLevelName is read after
			// RunFrame.
			Engine.RunFrame();
			Assert.Equal("tutorial", Application.loadedLevelName);
			Assert.Equal("SnowboardTutorialGame", RRWorldInfo.Instance.PendingGame.GameModePrefab);
			Assert.Equal(eSnowboardGameMode.Tutorial, SnowboardConst.GAME_MODE);
		}

		[Fact]
		public void ATrackUnlockedByProgressBecomesCurrentOnce()
		{
			Open(p => Play.CompleteObjectives(p, "track_01"));
			Assert.Equal("Frozen Lake", Play.Text("UI_COMPO/TITLE_TEXT"));
			Assert.True(Play.Shown("BUTTONS/BTN_CONTINUE"));
			// The helper clears the new-track flag once the unlocked track has become current, so
			// the jump to it happens once per session.
			Assert.False(SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.SESSION_HAS_NEW_TRACK);
		}

		[Fact]
		public void ALockedTrackShowsItsCostLockAndHowToUnlock()
		{
			Open(p => p.SetCurrentTrack("track_04"));
			Assert.Equal("Cost: 3,000 EXP", Play.Text("UI_COMPO/COST_TEXT"));
			Assert.Equal("Buy it with EXP.", Play.Text("ACHIEVEMENT_GROUP/INFO_TEXT"));
			Assert.True(Play.Shown("BUTTONS/BTN_PURCHASE"));
			Assert.True(Play.Shown("BG_LAYER/LOCK_PAD"));
			Assert.False(Play.Shown("BUTTONS/BTN_CONTINUE"));
			Assert.False(Play.Shown("UI_COMPO/AVAILABLE_TEXT"));
		}

		[Fact]
		public void ArrowsAndLongSwipesStepThroughTheTracksAndWrap()
		{
			Open();
			// The left arrow from the first track wraps to the last one. Afterwards track_01's
			// location object is gone and track_04's is present.
			Play.Tap("BUTTONS/BTN_LEFT_ARROW");
			Assert.Equal("Night Park", Play.Text("UI_COMPO/TITLE_TEXT"));
			Assert.Null(Play.Text("LOCATIONS/track_01"));
			Assert.NotNull(Play.Text("LOCATIONS/track_04"));
			Play.Tap("BUTTONS/BTN_RIGHT_ARROW");
			Assert.Equal("Pine Valley", Play.Text("UI_COMPO/TITLE_TEXT"));
			// A 50 px swipe leaves the track unchanged, while 150 px moves to the next track and
			// -150 px moves back. The step threshold lies between 50 and 150.
			Host.Swipe("LOCATIONS/track_01", 50f, 0f);
			Assert.Equal("Pine Valley", Play.Text("UI_COMPO/TITLE_TEXT"));
			Host.Swipe("LOCATIONS/track_01", 150f, 0f);
			Assert.Equal("Frozen Lake", Play.Text("UI_COMPO/TITLE_TEXT"));
			Host.Swipe("LOCATIONS/track_02", -150f, 0f);
			Assert.Equal("Pine Valley", Play.Text("UI_COMPO/TITLE_TEXT"));
			Assert.True(Play.Played(UISound.CHANGE_SELECTION_SOUND));
		}

		[Fact]
		public void BuyingALockedTrackWithEnoughExpTakesThePriceAndUnlocksIt()
		{
			// Pre-adding ach_two_tracks keeps that reward out of the total. 800 added, plus the
			// 250 an unprepared profile reaches, minus the 500 price, gives the 550 asserted
			// below.
			Open(p => { p.AddEXP(800); p.SetCurrentTrack("track_02"); p.unlockedAchievements.Add("ach_two_tracks"); });
			// A double tap at (480, 360) opens the purchase prompt for the locked current track.
			Host.DoubleTap(480f, 360f);
			Assert.Equal("Speed pass", Play.Text("POPUP/TITLE_TEXT"));
			Assert.Equal("500 EXP", Play.Text("POPUP/PRICE_TEXT"));
			Play.Tap("POPUP/BTN_YES");
			Assert.Equal(550, Play.Profile.profileEXP);
			Assert.Equal("-500 EXP", Play.Text("PROFILE_INFO/EXP"));
			Assert.Contains("track_02", Play.Profile.purchasedLevels);
			Assert.True(Play.Shown("BUTTONS/BTN_CONTINUE"));
			Assert.True(Play.Said("TrackSelectionTrackPurchased=FrozenLake"));
			// A spend rolls in faster than a gain. After 1.6 seconds the "-500" label is gone and
			// the total shows 550.
			Engine.Run(1.6f);
			Assert.Null(Play.Text("PROFILE_INFO/EXP"));
			Assert.Equal("550 EXP", Play.Text("PROFILE_INFO/PTS"));
		}

		[Fact]
		public void ABoughtOnlyTrackAsksWithTheBuyText()
		{
			Open(p => { p.AddEXP(3000); p.SetCurrentTrack("track_04"); });
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Assert.Equal("Buy this track with EXP?", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_NO");
			// A double tap at (100, 100) with the prompt closed opens nothing.
			Host.DoubleTap(100f, 100f);
			Assert.False(Play.Shown("POPUP"));
			Host.DoubleTap(480f, 360f);
			Play.Tap("POPUP/BTN_YES");
			Assert.Contains("ach_two_tracks", Play.Profile.unlockedAchievements);
			// 3000 added plus the 250 reached on opening makes 3250. Taking the 3000 price leaves
			// 250, and the 500 that comes with ach_two_tracks makes 750.
			Assert.Equal(3250 - 3000 + 500, Play.Profile.profileEXP);
		}

		[Fact]
		public void WithoutEnoughExpTheShopOrAVideoIsOffered()
		{
			Open(p => p.SetCurrentTrack("track_02"));
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Assert.Equal("Not enough EXP", Play.Text("POPUP/TITLE_TEXT"));
			// Declining the shop prompt while online turns it into an offer to watch a video.
			Play.Tap("POPUP/BTN_NO");
			Assert.Equal("Watch a video and earn 125 EXP?", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_NO");
			// While offline, declining the shop prompt just closes it and no video is offered.
			// Accepting the prompt still loads the shop.
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Play.Tap("POPUP/BTN_NO");
			Assert.False(Play.Shown("POPUP"));
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Play.Tap("POPUP/BTN_YES");
			Engine.RunFrame();
			Assert.Equal(SnowboardConst.SKATE_SHOP, Application.loadedLevelName);
		}

		[Fact]
		public void ContinueStartsTheCurrentTrack()
		{
			Open();
			// With the low-res flag set, LevelToLoad stays the bare track id and the loaded level
			// gets the _LOWRES suffix.
			RRQualitySettings.UseLowResScene = true;
			Play.Tap("BUTTONS/BTN_CONTINUE");
			Assert.Equal("track_01", LoadingScreenHandler.LevelToLoad);
			Assert.Equal("SnowboardFreerideGame", RRWorldInfo.Instance.PendingGame.GameModePrefab);
			Assert.Equal("session_results", RRWorldInfo.Instance.PendingGame.GameOverScene);
			Assert.Equal(Host.TRACK_SELECTION, RRWorldInfo.Instance.PendingGame.GameQuitScene);
			// A full build counts the session before in-app purchase, and the later Lite test with
			// HasPurchasedFirstBundle leaves it at 0.
			Assert.Equal(1, Play.Profile.TotalSessionsBeforeIAP);
			Assert.True(Play.Said("Tracks_UserSelections_PineValley CharacterUsed=Kai, OutfitUsed=KaiClassic, BoardUsed=Starter"));
			Assert.True(Play.Said("MainMenu_FavoriteGameMode FavoriteGameMode=Freeride"));
			Assert.True(Play.Played(UISound.CONTINUE_SOUND));
			Engine.RunFrame();
			Assert.Equal("track_01_LOWRES", Application.loadedLevelName);
			Assert.Equal(Host.TRACK_SELECTION, SnowboardMenuHelper.Instance.KEY_PREV_SCENE);
		}

		[Fact]
		public void ALiteBuildEndsTheRunOnTheUpgradeScene()
		{
			Open(p => p.HasPurchasedFirstBundle = true);
			SnowboardConst.APP_TYPE = eAppType.Lite;
			Play.Tap("BUTTONS/BTN_CONTINUE");
			Assert.Equal("upgrade", RRWorldInfo.Instance.PendingGame.GameOverScene);
			Assert.Equal("upgrade", RRWorldInfo.Instance.PendingGame.GameQuitScene);
			Assert.Equal(0, Play.Profile.TotalSessionsBeforeIAP);
			// APP_TYPE is static, so it is put back to Full for the tests that follow.
			SnowboardConst.APP_TYPE = eAppType.Full;
		}

		[Fact]
		public void ContinueOnALockedTrackShowsTheLock()
		{
			Open(p => p.SetCurrentTrack("track_03"));
			// BTN_CONTINUE is hidden on a locked track, so the handler's OnContinue message is
			// sent directly.
			GameObject.Find("TrackSelectionHandler").SendMessage("OnContinue");
			Assert.Equal("Locked", Play.Text("POPUP/TITLE_TEXT"));
			Assert.True(Play.Played(UISound.LOCKED_SOUND));
			Assert.Null(RRWorldInfo.Instance.PendingGame);
		}

		[Fact]
		public void BackGoesToTheRiderScreenAndBuyPointsToTheShop()
		{
			Open();
			Play.Tap("BUTTONS/BTN_BACK");
			Engine.RunFrame();
			Assert.Equal(SnowboardConst.CHARA_MOD, Application.loadedLevelName);

			Open(p => p.SetCurrentTrack("track_03"));
			Play.Tap("BUTTONS/BTN_BUY_PTS");
			Engine.RunFrame();
			Assert.Equal(SnowboardConst.SKATE_SHOP, Application.loadedLevelName);
			// Leaving for the shop records the current track id and a selection flag in the
			// helper.
			Assert.Equal("track_03", SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.lastTrackID);
			Assert.True(SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.HasSelection);
		}

		[Fact]
		public void TheObjectivesListShowsTheDoneMarksAndCloses()
		{
			// Completing track_01/1 turns on the mark of LIST/2 and leaves LIST/1 off, and the
			// track counter reads 1/5.
			Open(p => p.completedObjectives.Add("track_01/1"));
			Play.Tap("BUTTONS/BTN_VIEW_LIST");
			Assert.Equal("Objectives", Play.Text("ACHIEVEMENT_INFO/TITLE_TEXT"));
			Assert.Equal("Land a 360", Play.Text("LIST/2/TEXT"));
			Assert.Equal("ON", GameObject.Find("LIST/2/MARK").GetComponent<UIStateToggleBtn>().StateName);
			Assert.Equal("OFF", GameObject.Find("LIST/1/MARK").GetComponent<UIStateToggleBtn>().StateName);
			Assert.Equal("1/5", Play.Text("TRACK_INFO/COMPLETED_TEXT"));
			Play.Tap("ACHIEVEMENT_INFO/BTN_CLOSE");
			Assert.False(Play.Shown("ACHIEVEMENT_INFO"));
			Play.Tap("BUTTONS/BTN_OBJECTIVE_INFO");
			// Tapping PANEL_BIG closes the panel just as BTN_CLOSE does.
			Play.Tap("ACHIEVEMENT_INFO/PANEL_BIG");
			Assert.False(Play.Shown("ACHIEVEMENT_INFO"));
			Play.Tap("BUTTONS/BTN_VIEW_LIST");
			// Escape closes the open panel and does not leave the scene.
			Host.Key(KeyCode.Escape);
			Assert.False(Play.Shown("ACHIEVEMENT_INFO"));
			Assert.Equal(Host.TRACK_SELECTION, Application.loadedLevelName);
		}

		[Fact]
		public void TheLeaderboardSignsThePlayerInFirstOrAlertsOnAnIPhone()
		{
			Open();
			Play.Tap("BUTTONS/BTN_HIGH_SCORE");
			Assert.True(Play.Said("[game network] signed in as LocalPlayer"));
			Assert.True(Play.Said("[game network] leaderboard lb_track_01"));
			Assert.Equal("LocalPlayer", Play.Text("PROFILE_INFO/NAME"));
			Play.Tap("BUTTONS/BTN_GAME_CENTER");
			Assert.True(Play.Said("[game network] achievements"));

			// With the "iPhone6,1" model and no signed-in player, the leaderboard button raises a
			// Game Center alert and the network stays unauthenticated.
			Open(null, "iPhone6,1");
			Play.Tap("BUTTONS/BTN_HIGH_SCORE");
			Assert.True(Play.Said("[alert] Game Center"));
			Assert.False(RRPlugins.GetInstance().GameNetwork.IsAuthenticated());
		}

		/// <summary>
		/// Taps purchase, declines the shop prompt and accepts the video offer that replaces it.
		/// This needs a locked current track and too little EXP for it.
		/// </summary>
		static void AskForAVideo()
		{
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Play.Tap("POPUP/BTN_NO");
			Play.Tap("POPUP/BTN_YES");
		}

		[Fact]
		public void AWatchedVideoAddsTheRewardTimesTheGenerator()
		{
			// With _bool_prof_p1 set on the profile, the video reward comes to 250 instead of the
			// 125 seen in the other tests.
			Open(p => { p.SetCurrentTrack("track_04"); p._bool_prof_p1 = true; });
			long before = Play.Profile.profileEXP;
			AskForAVideo();
			Assert.Equal(before + 250, Play.Profile.profileEXP);
			Assert.Equal("You earned 250 EXP!", Play.Text("POPUP/BODY_TEXT"));
			Assert.Equal("+250 EXP", Play.Text("PROFILE_INFO/EXP"));
			Assert.True(Play.Said("[ads] banner BANNER"));
			// A further rich media request does not add EXP again.
			RRMediationController.INSTANCE.RequestRichMedia(true);
			Assert.Equal(before + 250, Play.Profile.profileEXP);
			// Host.Tap returns false while the OK button cannot take a tap. After five seconds of
			// engine time the tap goes through.
			Assert.False(Host.Tap("POPUP/BTN_OK"));
			Engine.Run(5f);
			Play.Tap("POPUP/BTN_OK");
		}

		[Fact]
		public void ACancelledVideoBringsBackMusicInputAndBanner()
		{
			Open(p => p.SetCurrentTrack("track_02"));
			// The next video is cancelled. The assertions check that input is unlocked, the music
			// plays, the banner returns and no popup stays open.
			RRMediationController.INSTANCE.CancelNextVideo = true;
			AskForAVideo();
			Assert.False(UIManager.instance.IsInputLocked());
			Assert.True(UISoundController.GetInstance().music.isPlaying);
			Assert.True(Play.Said("[ads] banner"));
			Assert.False(Play.Shown("POPUP"));
		}

		[Fact]
		public void AVideoOfflineFreesTheInputAndSaysNoVideo()
		{
			Open(p => p.SetCurrentTrack("track_02"));
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Play.Tap("POPUP/BTN_NO");
			Assert.False(Play.Shown("POPUP"));
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Play.Tap("BUTTONS/BTN_PURCHASE");
			Play.Tap("POPUP/BTN_NO");
			// Going offline between the offer and the answer gives the no-video message, frees the
			// input and leaves the 250 EXP unchanged.
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Tap("POPUP/BTN_YES");
			Assert.Equal("No video is available right now. Please try again later.", Play.Text("POPUP/BODY_TEXT"));
			Assert.False(UIManager.instance.IsInputLocked());
			Assert.Equal(250, Play.Profile.profileEXP);
		}

		[Fact]
		public void OfferWallEventsCheckThePendingRewardOrShowTheError()
		{
			Open();
			// Six seconds let the opening gain roll in, so the offer's 125 lands on a settled 250.
			Engine.Run(6f);
			RRMediationController.INSTANCE.ShowOffer();
			Assert.Equal(375, Play.Profile.profileEXP);
			Assert.Equal("You earned 125 EXP!", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_OK");
			Application.internetReachability = NetworkReachability.NotReachable;
			// While offline, the offer wall event shows a "Failed" popup instead of granting a
			// reward.
			RRMediationController.INSTANCE.ShowOffer();
			Assert.Equal("Failed", Play.Text("POPUP/TITLE_TEXT"));
		}

		[Fact]
		public void AGainShowsForThreeSecondsThenRollsIntoTheTotal()
		{
			Open();
			Assert.Equal("0 EXP", Play.Text("PROFILE_INFO/PTS"));
			// The "+250" gain stays apart from the total for about three seconds. It rolls in over
			// the next two, with values in between, until the total reads 250 and the gain label
			// is gone.
			Engine.Run(2.9f);
			Assert.Equal("+250 EXP", Play.Text("PROFILE_INFO/EXP"));
			Assert.Equal("0 EXP", Play.Text("PROFILE_INFO/PTS"));
			Engine.Run(1.1f);
			Assert.NotEqual("0 EXP", Play.Text("PROFILE_INFO/PTS"));
			Assert.NotEqual("250 EXP", Play.Text("PROFILE_INFO/PTS"));
			Engine.Run(1.1f);
			Assert.Equal("250 EXP", Play.Text("PROFILE_INFO/PTS"));
			Assert.Null(Play.Text("PROFILE_INFO/EXP"));
		}

		[Fact]
		public void TheControllerMovesTheFocusAndRunsTheFocusedControl()
		{
			Play.Open(Host.TRACK_SELECTION);
			// In controller mode JoystickButton0 runs the focused control and the arrow keys move
			// the focus. JoystickButton1 first sets the focus on BTN_CONTINUE, then steps back
			// through the popups and finally leaves for the rider screen.
			Host.Pad();
			Host.Key(KeyCode.JoystickButton1);
			Assert.Equal("BTN_CONTINUE", Play.Focused());
			Host.Key(KeyCode.LeftArrow);
			Assert.Equal("BTN_BUY_PTS", Play.Focused());
			Host.Key(KeyCode.UpArrow);
			Assert.Equal("BTN_RIGHT_ARROW", Play.Focused());
			Host.Key(KeyCode.JoystickButton0);
			Assert.Equal("Frozen Lake", Play.Text("UI_COMPO/TITLE_TEXT"));
			Host.Key(KeyCode.DownArrow);
			Assert.Equal("BTN_BUY_PTS", Play.Focused());
			Host.Key(KeyCode.RightArrow);
			Assert.Equal("BTN_PURCHASE", Play.Focused());
			Host.Key(KeyCode.JoystickButton0);
			Assert.True(Play.Shown("POPUP"));
			Host.Key(KeyCode.JoystickButton1);
			Assert.Equal("Free EXP", Play.Text("POPUP/TITLE_TEXT"));
			Host.Key(KeyCode.JoystickButton1);
			Assert.Equal("BTN_PURCHASE", Play.Focused());
			Host.Key(KeyCode.JoystickButton1);
			Engine.RunFrame();
			Assert.Equal(SnowboardConst.CHARA_MOD, Application.loadedLevelName);
		}

		[Fact]
		public void OnATvTheEdgesMoveInsideTheOverscanArea()
		{
			// With the "AFTB" model the edge controls sit at the exact positions below, inside the
			// overscan area.
			Open(null, "AFTB");
			Assert.Equal(268f, GameObject.Find("TRACK_SELECTION_960/TITLE_TEXT").transform.position.y);
			Assert.Equal(-412f, GameObject.Find("BUTTONS/BTN_LEFT_ARROW").transform.position.x);
			Assert.Equal(-372f, GameObject.Find("BUTTONS/BTN_BACK").transform.position.x);
			Assert.Equal(402f, GameObject.Find("BUTTONS/BTN_GAME_CENTER").transform.position.x);
			Assert.Equal(262f, GameObject.Find("BUTTONS/BTN_VIEW_LIST").transform.position.x);
		}
	}
}
