/*
 * Drives the skate shop scene as a player would, by taps on GameObject.Find paths and controller
 * keys through Host, and checks popups, texts, greyed buttons, toggle states, sounds, profile EXP
 * and the lines the plugin stubs write to their log. Open sets HasPurchasedFirstBundle before the
 * caller's own preparation; tests that need the flag unset, or that start in another scene, call
 * Play.Open directly.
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
	public class SkateShopTests
	{
		static void Open(System.Action<SnowboardPlayerProfile> prepare = null, string deviceModel = "PC")
		{
			Play.Open(SnowboardConst.SKATE_SHOP, p => { p.HasPurchasedFirstBundle = true; prepare?.Invoke(p); }, deviceModel);
		}

		static RRStore Store { get { return RRPlugins.GetInstance().IAP; } }

		static string State(string tab)
		{
			return GameObject.Find("BUTTONS/" + tab).GetComponent<UIStateToggleBtn>().StateName;
		}

		static bool Grey(string button)
		{
			// Owned items show grey: the renderer's material colour must equal Color.gray exactly,
			// since the stub's == compares each channel.
			return GameObject.Find(button).GetComponent<Renderer>().material.color == Color.gray;
		}

		[Fact]
		public void OpeningGreysOwnedItemsAndShowsTheTipThenThePendingReward()
		{
			// The video ad shown during preparation, before the shop loads, is expected to be
			// reported only after the tip popup: first Tips, then the 250 EXP reward.
			Play.Open(SnowboardConst.SKATE_SHOP, p => { p._bool_prof_p1 = true; p._bool_prof_q1 = true; RRMediationController.INSTANCE.ShowVideoAd(); });
			Assert.Equal("Tips", Play.Text("POPUP/TITLE_TEXT"));
			Assert.Equal(0f, GameObject.Find("BUTTONS/TAB_ITEMS").transform.localPosition.y);
			Play.Tap("POPUP/BTN_OK");
			Assert.Equal("You earned 250 EXP!", Play.Text("POPUP/BODY_TEXT"));
			Assert.True(Play.Shown("PAGE_EXP/PANEL_TEXT_OFFER"));
			Play.Tap("BUTTONS/TAB_ITEMS");
			// With _bool_prof_p1 and _bool_prof_q1 set, items 1 and 4 must be grey and item 2 must
			// not.
			Assert.True(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_1"));
			Assert.Equal("Owned: every EXP reward is doubled", Play.Text("BTN_PACK_ITEMS_1/NORMAL"));
			Assert.True(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_4"));
			Assert.False(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_2"));

			Host.Open(SnowboardConst.MAIN_MENU);
			Application.LoadLevel(SnowboardConst.SKATE_SHOP);
			// The handler is moved off the origin before the first frame, so the scene's Start
			// runs with it there; the page and the tab must still keep local y 0.
			GameObject.Find("SkateShopHandler").transform.position = new Vector3(0f, 100f, 0f);
			Engine.RunFrame();
			Assert.Equal(0f, GameObject.Find("PAGE_EXP").transform.localPosition.y);
			Assert.Equal(0f, GameObject.Find("BUTTONS/TAB_ITEMS").transform.localPosition.y);
		}

		[Fact]
		public void TheOfferButtonIsHiddenWithoutRewardsOrOnATv()
		{
			Open(p => RRMediationController.INSTANCE.RewardSupport = false);
			Assert.False(Play.Shown("BUTTONS/BTN_OFFER"));
			Assert.True(Play.Shown("PAGE_EXP/PANEL_TEXT"));
			Assert.False(Play.Shown("PAGE_EXP/PANEL_TEXT_OFFER"));
			// The second run passes a device model to Host.Open; the offer button must be gone
			// there too, and the items page must show its plain text panel.
			Open(null, "Nexus Player");
			Assert.False(Play.Shown("BUTTONS/BTN_OFFER"));
			Play.Tap("BUTTONS/TAB_ITEMS");
			Assert.True(Play.Shown("PAGE_ITEMS/PANEL_TEXT"));
		}

		[Fact]
		public void TabsSwitchThePagesAndTheirToggleStates()
		{
			Open();
			Play.Tap("BUTTONS/TAB_ITEMS");
			Assert.False(Play.Shown("PAGE_EXP"));
			Assert.True(Play.Shown("PAGE_ITEMS"));
			Assert.Equal("ON", State("TAB_ITEMS"));
			Assert.Equal("OFF", State("TAB_EXP"));
			Play.Tap("BUTTONS/TAB_EXP");
			Assert.True(Play.Shown("PAGE_EXP"));
			Assert.Equal("OFF", State("TAB_ITEMS"));
			Host.Pad();
			Host.Key(KeyCode.RightArrow);
			Host.Key(KeyCode.UpArrow);
			Host.Key(KeyCode.UpArrow);
			Host.Key(KeyCode.UpArrow);
			// After a Right and three Ups the EXP tab reads HOVERON; the next Right returns it to
			// ON and gives the items tab HOVEROFF.
			Assert.Equal("HOVERON", State("TAB_EXP"));
			Host.Key(KeyCode.RightArrow);
			Assert.Equal("ON", State("TAB_EXP"));
			Assert.Equal("HOVEROFF", State("TAB_ITEMS"));
		}

		[Fact]
		public void ABundleWithNoPriceIsBoughtAtOnceAndTheUnpaidStoreFails()
		{
			Open();
			// No price or answer is set for exp_bundle_01, so the tap must reach the store at once
			// and be logged as unpaid.
			Play.Tap("PAGE_EXP/BTN_PACK_EXP_1");
			Assert.True(Play.Played(UISound.CLICK_SOUND));
			Assert.True(Play.Said("[store] purchase exp_bundle_01 x1: unpaid"));
			Assert.True(Play.Said("[spinner] on"));
			// The spinner was logged on and must be off again by the end, with a Failed popup and
			// no EXP.
			Assert.False(RRPlugins.GetInstance().ActivityView.IsEnabled);
			Assert.Equal("Failed", Play.Text("POPUP/TITLE_TEXT"));
			Assert.Equal(0, Play.Profile.profileEXP);
		}

		[Fact]
		public void APaidBundleAddsItsExpAndLogsTheFirstPurchaseOnce()
		{
			// Play.Open leaves HasPurchasedFirstBundle unset, so the first-purchase lines get
			// logged; the popup shown on arrival is closed first.
			Play.Open(SnowboardConst.SKATE_SHOP, p => p.TotalSessionsBeforeIAP = 3);
			Play.Tap("POPUP/BTN_OK");
			Store.NextAnswer = RRStore.Answer.Paid;
			// With a price set, the tap first shows a confirm popup quoting it.
			Store.Prices["exp_bundle_02"] = "$1.99";
			Play.Tap("PAGE_EXP/BTN_PACK_EXP_2");
			Assert.Equal("Buy the Amateur bundle (2,500 EXP) for $1.99?", Play.Text("POPUP/BODY_TEXT"));
			Play.Tap("POPUP/BTN_YES");
			Assert.Equal(2500, Play.Profile.profileEXP);
			Assert.True(Play.Said("Shop_FirstTimeEXPBundlePurchased FirstTimeEXPPurchase=02_Amateur"));
			Assert.True(Play.Said("Shop_SessionsBeforeFirstPurchase SessionsBeforePurchase=3"));
			Assert.True(Play.Said("Shop_EXPPurchased_NEW EXPBundlePurchased=02_Amateur"));
			Assert.Equal("+2,500 EXP", Play.Text("PROFILE_INFO/EXP"));
			Play.Tap("PAGE_EXP/BTN_PACK_EXP_8");
			Assert.Equal(1, RRPlugins.GetInstance().Log.Count(l => l.Contains("FirstTimeEXPPurchase")));
			Assert.True(Play.Said("EXPBundlePurchased=50_HallOfFame"));
			// Run(6f) plays 360 frames before the points text is read; 1,002,500 is the first
			// bundle's 2,500 plus the second bundle's 1,000,000.
			Engine.Run(6f);
			Assert.Equal("1,002,500 EXP", Play.Text("PROFILE_INFO/PTS"));
		}

		[Fact]
		public void AnOwnedItemPlaysTheLockSoundAndBuysNothing()
		{
			Open(p => p._bool_prof_p3 = true);
			Play.Tap("BUTTONS/TAB_ITEMS");
			// With _bool_prof_p3 set, both item 3 and EXP bundle 4 count as owned: the lock sound
			// plays, no [store] line is logged and bundle 4 is grey.
			Play.Tap("PAGE_ITEMS/BTN_PACK_ITEMS_3");
			Play.Tap("BUTTONS/TAB_EXP");
			Play.Tap("PAGE_EXP/BTN_PACK_EXP_4");
			Assert.True(Play.Played(UISound.LOCKED_SOUND));
			Assert.False(Play.Said("[store]"));
			Assert.True(Grey("PAGE_EXP/BTN_PACK_EXP_4"));
		}

		[Fact]
		public void APaidGeneratorSetsTheProfileAndGreysItsButtons()
		{
			Open();
			Store.NextAnswer = RRStore.Answer.Paid;
			Play.Tap("BUTTONS/TAB_ITEMS");
			Play.Tap("PAGE_ITEMS/BTN_PACK_ITEMS_2");
			Assert.True(Play.Profile._bool_prof_p2);
			Assert.True(Play.Said("Shop_ItemPurchased_NEW ItemPurchased=10_QuadEXPGen"));
			Assert.Equal("Quad EXP is yours: every EXP reward is now times four.", Play.Text("POPUP/BODY_TEXT"));
			Assert.True(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_2"));
			// Item 2 alone leaves item 1 open; buying item 3 next must grey item 1 too, and EXP
			// bundle 8 on the other page.
			Assert.False(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_1"));
			Play.Tap("POPUP/BTN_OK");
			Play.Tap("PAGE_ITEMS/BTN_PACK_ITEMS_3");
			Assert.True(Play.Profile._bool_prof_p3);
			Assert.Equal("Owned: EXP never runs out", Play.Text("BTN_PACK_ITEMS_3/NORMAL"));
			Assert.True(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_1"));
			Play.Tap("BUTTONS/TAB_EXP");
			Assert.True(Grey("PAGE_EXP/BTN_PACK_EXP_8"));
		}

		[Fact]
		public void AnUnlockPackChecksTheAchievementsOnceItsPopupCloses()
		{
			Open();
			Store.NextAnswer = RRStore.Answer.Paid;
			Play.Tap("BUTTONS/TAB_ITEMS");
			Play.Tap("PAGE_ITEMS/BTN_PACK_ITEMS_4");
			Assert.Equal("Every track is now unlocked.", Play.Text("POPUP/BODY_TEXT"));
			// The 1750 EXP arrives only once OK closes the purchase popup; before that the profile
			// still holds 0.
			Assert.Equal(0, Play.Profile.profileEXP);
			Play.Tap("POPUP/BTN_OK");
			Assert.Equal(1750, Play.Profile.profileEXP);
			Assert.Equal("+1,750 EXP", Play.Text("PROFILE_INFO/EXP"));
			Assert.True(SnowboardGameDatabase.Instance.GetLevelDefinition("track_04").IsUnlocked(Play.Profile));
			Assert.True(Grey("PAGE_ITEMS/BTN_PACK_ITEMS_4"));
		}

		[Fact]
		public void ACancelledPurchaseStopsTheSpinnerWithNoPopup()
		{
			Open();
			Store.NextAnswer = RRStore.Answer.Canceled;
			Play.Tap("PAGE_EXP/BTN_PACK_EXP_5");
			Assert.True(Play.Said("[spinner] off"));
			Assert.False(Play.Shown("POPUP"));
		}

		[Fact]
		public void MoreExpOffersAVideoOrTheOfferWall()
		{
			Open(p => RRMediationController.INSTANCE.RequestRichMedia(true));
			Play.Tap("BUTTONS/BTN_OFFER");
			Assert.Equal("More EXP", Play.Text("POPUP/TITLE_TEXT"));
			Play.Tap("POPUP/BTN_VIDEO");
			Assert.Equal(125, Play.Profile.profileEXP);
			Assert.Equal("You earned 125 EXP!", Play.Text("POPUP/BODY_TEXT"));
			Assert.True(Play.Said("[ads] banner"));
			Engine.Run(5f);
			Play.Tap("POPUP/BTN_OK");
			Play.Tap("BUTTONS/BTN_OFFER");
			Play.Tap("POPUP/BTN_OFFER");
			Assert.True(Play.Said("GetExpBy=OfferWall"));
			// 250 is the video's 125 plus 125 from the offer wall.
			Assert.Equal(250, Play.Profile.profileEXP);
			Play.Tap("POPUP/BTN_OK");
			// Without a connection the offer wall fails, and the music must be stopped while its
			// Failed popup is up.
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Tap("BUTTONS/BTN_OFFER");
			Play.Tap("POPUP/BTN_OFFER");
			Assert.Equal("Failed", Play.Text("POPUP/TITLE_TEXT"));
			Assert.False(UISoundController.GetInstance().music.isPlaying);
			Play.Tap("POPUP/BTN_OK");
			RRMediationController.INSTANCE.RequestRichMedia(true);
			Assert.False(Play.Shown("POPUP"));
			Play.Tap("BUTTONS/BTN_OFFER");
			Play.Tap("POPUP/BTN_VIDEO");
			Assert.Equal("No video is available right now. Please try again later.", Play.Text("POPUP/BODY_TEXT"));
			// The failed video must leave input unlocked and the music playing again.
			Assert.False(UIManager.instance.IsInputLocked());
			Assert.True(UISoundController.GetInstance().music.isPlaying);
			Play.Tap("POPUP/BTN_OK");
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			RRMediationController.INSTANCE.RequestRichMedia(true);
			// Once the connection is back, a new request must add no EXP: the total stays 250.
			Assert.Equal(250, Play.Profile.profileEXP);
		}

		[Fact]
		public void ACancelledVideoBringsBackMusicInputAndBanner()
		{
			Open(p => RRMediationController.INSTANCE.CancelNextVideo = true);
			Play.Tap("BUTTONS/BTN_OFFER");
			Play.Tap("POPUP/BTN_VIDEO");
			Assert.False(UIManager.instance.IsInputLocked());
			Assert.True(UISoundController.GetInstance().music.isPlaying);
			Assert.True(Play.Said("[ads] banner"));
			Assert.Equal(0, Play.Profile.profileEXP);
		}

		[Fact]
		public void BackReturnsToThePreviousSceneOrTheOneBeforeCongrats()
		{
			Open();
			Play.Tap("BUTTONS/BTN_BACK");
			// A frame is run after each back before the loaded level is read.
			Engine.RunFrame();
			Assert.Equal(SnowboardConst.MAIN_MENU, Application.loadedLevelName);
			Assert.True(Play.Played(UISound.BACK_SOUND));
			Assert.False(Play.Said("[ads] banner"));

			// When the previous scene is congrats, back must skip it and go to where congrats came
			// from, here session_results, with the banner log line ending in BANNER.
			Open(p => { SnowboardMenuHelper.Instance.KEY_PREV_SCENE = SnowboardConst.CONGRATS; SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE = "session_results"; });
			Host.Key(KeyCode.Escape);
			Engine.RunFrame();
			Assert.Equal("session_results", Application.loadedLevelName);
			Assert.True(Play.Said("[ads] banner BANNER"));

			Play.Open(Host.TRACK_SELECTION, p => p.SetHasShownTrackSelectionHandlerTip(true));
			Play.Tap("BUTTONS/BTN_BUY_PTS");
			Engine.RunFrame();
			// The popup shown after BTN_BUY_PTS is closed first; JoystickButton1 must then lead
			// back to track selection, as Escape did above.
			Play.Tap("POPUP/BTN_OK");
			Host.Key(KeyCode.JoystickButton1);
			Engine.RunFrame();
			Assert.Equal(Host.TRACK_SELECTION, Application.loadedLevelName);
		}

		[Fact]
		public void TheControllerMovesAcrossBothPagesAndUpFromTheOfferGoesToTheShownTab()
		{
			Open();
			Host.Pad();
			// Focus starts on BTN_BACK; one Up goes to bundle 5, two more reach the offer button,
			// and Down from there lands on bundle 4.
			Assert.Equal("BTN_BACK", Play.Focused());
			Host.Key(KeyCode.UpArrow);
			Assert.Equal("BTN_PACK_EXP_5", Play.Focused());
			Host.Key(KeyCode.UpArrow);
			Host.Key(KeyCode.UpArrow);
			Assert.Equal("BTN_OFFER", Play.Focused());
			Host.Key(KeyCode.DownArrow);
			Assert.Equal("BTN_PACK_EXP_4", Play.Focused());
			Host.Key(KeyCode.JoystickButton0);
			Host.Key(KeyCode.JoystickButton0);
			// Two presses of JoystickButton0 on bundle 4 must leave the focus where it was.
			Assert.Equal("BTN_PACK_EXP_4", Play.Focused());
			Host.Key(KeyCode.UpArrow);
			Host.Key(KeyCode.UpArrow);
			Assert.Equal("HOVERON", State("TAB_EXP"));
			Host.Key(KeyCode.RightArrow);
			Host.Key(KeyCode.JoystickButton0);
			Assert.True(Play.Shown("PAGE_ITEMS"));
			Host.Key(KeyCode.DownArrow);
			// After the switch to the items page, Down then Up lands on the items tab, the one now
			// shown, not on the EXP tab.
			Host.Key(KeyCode.UpArrow);
			Assert.Equal("HOVERON", State("TAB_ITEMS"));
			Host.Key(KeyCode.DownArrow);
			Host.Key(KeyCode.DownArrow);
			Assert.Equal("BTN_PACK_ITEMS_3", Play.Focused());
		}

		[Fact]
		public void TheBannerSizeFollowsTheScreen()
		{
			Open();
			foreach ((int width, string size) in new[] { (1136, "INTERSTITAL"), (1024, "SMART_BANNER"), (960, "BANNER") })
			{
				Screen.width = width;
				// The height is 768 for width 1024 and 640 otherwise; each ShowBannerAd must make
				// the expected size the newest log line.
				Screen.height = width == 1024 ? 768 : 640;
				RRMediationController.INSTANCE.ShowBannerAd();
				Assert.Equal("[ads] banner " + size, RRPlugins.GetInstance().Log.Last());
			}
		}

		[Fact]
		public void TheErrorCheatWorksOnlyWhileTheShopIsOpen()
		{
			Open();
			Assert.True(SnowboardCheat.RunCheat("ShowIAPErrorPopup"));
			Assert.Equal("Warning", Play.Text("POPUP/TITLE_TEXT"));
			Play.Tap("BUTTONS/BTN_BACK");
			Engine.RunFrame();
			Assert.False(SnowboardCheat.RunCheat("ShowIAPErrorPopup"));
		}

		[Fact]
		public void OnATvTheTitleAndBottomBarMoveInside()
		{
			Open(null, "AFTM");
			// These are world positions, which the Transform stub gets by adding each parent's
			// localPosition; they are read after the scene's first frame.
			Assert.Equal(268f, GameObject.Find("SKATE_SHOP_960/TITLE_TEXT").transform.position.y);
			Assert.Equal(-372f, GameObject.Find("BUTTONS/BTN_BACK").transform.position.x);
			Assert.Equal(-258f, GameObject.Find("BUTTONS/BTN_BACK").transform.position.y);
		}
	}
}
