/*
 * Runs the single-player track selection menu: it shows the current track, lets the player cycle
 * tracks by arrow, swipe or gamepad, and buys locked tracks with experience points. Awake clears
 * leftover network and pending-game state. Start looks up the prefab's child objects and wires
 * buttons by method-name strings. It then records default positions, shows the track and queues
 * start-up popups. ShowLevel is the one place that sets the shared isLocked flag, and IsLocked and
 * the double-tap purchase path read it. Experience gains from rewards and achievements are added
 * to the profile first, and Update then rolls the on-screen total up to the new value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using RR_FusionSockets;
using RR_GameplayFramework;
using RR_GameplayFramework.Support;
using RR_GameServerHooks.Const;
using RRPlugin;
using RRMediation;
using RR_SnowboardGame.LegacyInput;

namespace RR_SnowboardGame.UI
{
	/// <summary>
	/// Screen controller for choosing a track. Button callbacks and navigation callbacks are plain
	/// method names, so renaming any handler here breaks the string that refers to it.
	/// </summary>
	public class TrackSelectionHandler : UIController
	{
		#region Fields
		// Vars from old implementation
        float xOffSet = 20f;
        /// <summary>
        /// Duration in seconds of both intro tweens in ShowTrackInfo.
        /// </summary>
        float simulationTime = 0.5f;
		/// <summary>
		/// Resting local positions captured by SetDefaultPos before ShowTrackInfo displaces the
		/// groups; the tweens return to these values.
		/// </summary>
		Vector3 scoreBTNdefaultPos = new Vector3();
		Vector3 locationsGOdefaultPos = new Vector3();
		Vector3 trackUICompoGOdefaultPos = new Vector3();
		Vector3 gamecenterBTNdefaultPos = new Vector3();
        /// <summary>
        /// Lock state of the displayed track, written only by ShowLevel; OnContinue refuses to
        /// start a locked track through IsLocked.
        /// </summary>
        bool isLocked = false;
        /// <summary>
        /// True while the objectives overlay is open; back input then closes the overlay instead of
        /// leaving the screen, and the gamepad overlay is suppressed.
        /// </summary>
        bool isViewingAchievement = false;
        SnowboardPlayerProfile currentProfile;
        GameObject profileGO;
        GameObject buttonsGO;
        GameObject bgLayerGO;
        GameObject trackInfoGO;
        GameObject achievementGO;
        UIButton buyPtsBTN;
        SpriteText expSubTextExt;
        GameObject backBTN;
        GameObject continueBTN;
        GameObject purchaseBTN;
        GameObject scoreBTN;
        GameObject viewlistBTN;
        GameObject gamecenterBTN;
        GameObject availableGO;
        GameObject locationsGO;
        GameObject achievementGroupGo;
        GameObject trackUICompoGO;
        GameObject panelBig;
        SpriteText expText;
        SpriteText costText;
        SpriteText titleText;
        SpriteText descText;
        SpriteText achievText;
        GameObject btnCloseGO;
        GameObject achiListGO;
        SpriteText achiTitleText;
        int currentIndex = 0;
        GameObject titleGO;
        GameObject lockPadGO;
        bool showAchievementDialogAfterLogin = false;
        bool showLeaderboardDialogAfterLogin = false;
        /// <summary>
        /// Rolling-counter state for Update: amountToRoll is the gain still to be counted down,
        /// incrementEXP the per-frame step, and currentEXP how much has been counted up so far.
        /// </summary>
        float amountToRoll = 0;
        float incrementEXP = 0;
        float currentEXP = 0;
        /// <summary>
        /// Set by HideCashGain to start the roll animation in Update; cleared when amountToRoll
        /// reaches zero.
        /// </summary>
        bool isCalculatingEXP = false;
        /// <summary>
        /// Lock pad hit area and last touch position, used by the double-tap-to-purchase check in
        /// Update.
        /// </summary>
        Rect lockBox;
        Vector3 inputPos;
        bool isDoubleTapped = false;
        /// <summary>
        /// Marks that the player asked for a rewarded video, so ad-ready and ad-failed events that
        /// arrive without a request are ignored.
        /// </summary>
        bool m_wantedToWatch = false;
        /// <summary>
        /// Achievement experience waiting to be added; AddAchievementEXPToProfile resets it to zero
        /// after use.
        /// </summary>
        long expToAdd = 0;
		
		// Cached stuff	 
		TrackSelectionHandlerHelper CachedHelper {
			// Fetched from the menu helper singleton on every access. The object it returns
			// carries state that outlives this screen: the new-track flag read in Start and the
			// last track saved before going to the shop.
			get { return SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper; }
		}
		#endregion
		
		/// <summary>
		/// Sets the global UI state and prefab name before base.Awake, which may rely on them. It
		/// then forces single-player and drops any network interface, pending game and remote
		/// players left from earlier play.
		/// </summary>
		public override void Awake()
        {
			
            SnowboardConst.GAME_STATE = GameState.UI;
            prefabName = "TRACK_SELECTION_";            
            base.Awake();	
				
            SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
            RRWorldInfo.Instance.ClearNetworkInterface();
            RRWorldInfo.Instance.SetPendingGame(null);
            RRWorldInfo.Instance.RemoveRemotePlayers();
			
        }

        // Use this for initialization
        public override void Start()
        {      
			base.Start();
            // The main player's saved profile is the source for the current track, experience and
            // purchases for the rest of this screen.
            currentProfile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            SnowboardConst.NextLevelUnlock(currentProfile, SnowboardConst.GAME_MODE);

			// A newly unlocked track is selected once and the flag is cleared, so returning to
			// this screen later keeps the player's own choice.
			if (CachedHelper.SESSION_HAS_NEW_TRACK) {
				CachedHelper.SESSION_HAS_NEW_TRACK = false;
				currentProfile.SetCurrentTrack(CachedHelper.NEW_UNLOCKED_TRACK);
			}

            // All later Config methods search under these groups. This lookup must therefore run
            // first, and PANEL_BIG is looked up under UI_COMPO, which in turn sits under
            // TRACK_INFO.
            profileGO       = Utils.FindChildByName(prefabGO, "PROFILE_INFO", false);
            buttonsGO       = Utils.FindChildByName(prefabGO, "BUTTONS", false);
            bgLayerGO       = Utils.FindChildByName(prefabGO, "BG_LAYER", false);
            trackInfoGO     = Utils.FindChildByName(prefabGO, "TRACK_INFO", false);
            achievementGO   = Utils.FindChildByName(prefabGO, "ACHIEVEMENT_INFO", false);
            locationsGO     = Utils.FindChildByName(trackInfoGO, "LOCATIONS", false);
            trackUICompoGO  = Utils.FindChildByName(trackInfoGO, "UI_COMPO", false);
            panelBig        = Utils.FindChildByName(trackUICompoGO, "PANEL_BIG", false);

            // Devices that report overscan get their arrows, title and bottom bar pulled inside
            // the visible area before anything else is configured.
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()) {        
                AdaptElementsForTV();
                AdaptTitleForTV();
                AdaptBottomBarForTV();
            }
            
            // Order matters here. ConfigButtons assigns scoreBTN and ConfigTrack assigns the text
            // fields that ShowLevel writes. SetDefaultPos must record resting positions before
            // ShowTrackInfo moves the groups to their offset start.
            ConfigCommon();
            ConfigProfile();
            ConfigButtons();
            ConfigTrack();
            ConfigAchievement();
            SetDefaultPos();
            ShowTrackInfo();
            CheckAchievementUnlock();

            RRQualitySettings.ResetQualityBias();
            SnowboardMenuHelper.Instance.SessionResultHandlerHelper.didUploadSessionVideo = false;
            
            // Start-up popups are shown one at a time: the tutorial prompt first, then any pending
            // reward. NextPopup starts the queue.
            m_popupQueue.Enqueue(CheckTrackSelectPopup);
            m_popupQueue.Enqueue(CheckPendingReward);
            NextPopup();
        }
        
        /// <summary>
        /// Offers the tutorial only on the first visit and marks it shown at once, so declining
        /// still counts. When the tip was already shown, it advances straight to the next queued
        /// popup.
        /// </summary>
        void CheckTrackSelectPopup()
        {
            if (!currentProfile.GetHasShownTrackSelectionHandlerTip()) {
                currentProfile.SetHasShownTrackSelectionHandlerTip(true);
                PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("popup_tutorial_start_text"),
                                                                  Language.Get("popup_tutorial_title"),
                                                                  this,
                                                                  "OnTutorialYes",
                                                                  "OnTutorialNo",
                                                                  false);
            }
            else {
                NextPopup();
            }
        }

        /// <summary>
        /// Once every queued popup has been handled, a connected controller gets an initial focused
        /// button.
        /// </summary>
        protected override void OnQueueComplete()
        {
            if (RRInput_Old.AnyActiveController()) {
                FindNextNav();
            }
        }

        // Adapts needed UI elements for TV
        void AdaptElementsForTV()
        {
            // Overscan moves are computed against the UI camera. The left arrow is adjusted on X
            // only, while the listed bottom buttons are moved as a group on both axes.
            Camera UICamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

            // x offset for arrows
            GameObject arrowLeftGO = GameObject.Find("BUTTONS/BTN_LEFT_ARROW");
            if (arrowLeftGO != null) {
                RROverscanHelper.MoveRendererInsideOverscan(UICamera, arrowLeftGO.GetComponent<Renderer>(), eOverscanAxis.X);
            }

            // y offset for overscan button group
            RROverscanHelper.MoveRendererGroupInsideOverscan(
                UICamera,
                new string[] {
                    "BUTTONS/BTN_GAME_CENTER",
                    "BUTTONS/BTN_HIGH_SCORE",
                    "BUTTONS/BTN_VIEW_LIST",
                    "BUTTONS/BTN_GAME_CENTER_AMAZON"
                },
                new string[] {
                    "BUTTONS/BTN_GAME_CENTER"
                },
                eOverscanAxis.XY
            );
        }

        /// <summary>
        /// The lock pad is under the background layer, not under the buttons group; Update and
        /// ShowLevel both toggle and read it.
        /// </summary>
        void ConfigCommon()
        {
            lockPadGO = Utils.FindChildByName(bgLayerGO, "LOCK_PAD", false);
            titleGO = Utils.FindChildByName(prefabGO, "TITLE_TEXT", false);
        }
        
        /// <summary>
        /// Saves the current game mode so it can be restored after the tutorial, then switches to
        /// the tutorial mode. It queues a single-player start whose game-over and quit both return
        /// to the main menu, and loads the low-res tutorial scene when the quality settings ask for
        /// it.
        /// </summary>
        void OnTutorialYes()
        {
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionGoToTutorial", "Yes");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GoToTutorial.ToString(), analyticsDict);
            
            PlaySoundById(UISound.CLICK_SOUND);
            SnowboardConst.PRE_TUTORIAL_GAME_MODE = SnowboardConst.GAME_MODE;
            SnowboardConst.GAME_MODE = eSnowboardGameMode.Tutorial;
            SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
            
            RRGameStartInfo startInfo = new RRGameStartInfo();
            startInfo.GameModePrefab = "SnowboardTutorialGame";
            startInfo.GameOverScene = "main_menu";
            startInfo.GameQuitScene = "main_menu";
            RRWorldInfo.Instance.SetPendingGame(startInfo);

            if (RRQualitySettings.UseLowResScene) {
                StartCoroutine(LoadLevelByName("tutorial_LOWRES", true));
            }
            else {
                StartCoroutine(LoadLevelByName("tutorial", true));
            }
        }
        
        /// <summary>
        /// Declining the tutorial only records the choice for analytics.
        /// </summary>
        void OnTutorialNo()
        {
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionGoToTutorial", "No");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GoToTutorial.ToString(), analyticsDict);
        }
        
        #region Profile
        /// <summary>
        /// Rewrites the name and experience texts from the profile and hides the floating delta
        /// text. OnPurchaseConfirm calls it again after a delay, and Update calls it when a roll
        /// ends, to show the exact final total.
        /// </summary>
        void ConfigProfile()
        {
            GameObject go               = null;
            SpriteText textMesh         = null;
            
            go                          = Utils.FindChildByName(profileGO, "NAME", false);
            textMesh                    = go.GetComponent<SpriteText>();
            textMesh.Text               = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());
            
            go                          = Utils.FindChildByName(profileGO, "PTS", false);
            expText                     = go.GetComponent<SpriteText>();
			// Experience is formatted with group separators in the current language's culture, for
			// example 12,500 in English.
			expText.Text                = string.Format(Language.Get("profile_exp_text"),
			                                                currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            
            go                          = Utils.FindChildByName(profileGO, "EXP", false);
            expSubTextExt               = go.GetComponent<SpriteText>();
            expSubTextExt.SendMessage("Hide", true);
        }

        /// <summary>
        /// Same name formatting as ConfigProfile, but with the given text instead of the profile
        /// name.
        /// </summary>
        protected override void ChangeNameText(string nameText) {
            GameObject go               = null;
            SpriteText textMesh         = null;
            
            go                          = Utils.FindChildByName(profileGO, "NAME", false);
            textMesh                    = go.GetComponent<SpriteText>();
            textMesh.Text               = string.Format(Language.Get("profile_name_text"), nameText);
        }
        
        /// <summary>
        /// Shows the gain as a rolling "+N" counter and also confirms it in a small popup.
        /// HandleUserReward calls this after the profile already holds the reward.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp) {
            Debug.Log("Type: "+this.GetType().Name+" Scene: "+ Application.loadedLevelName);
			UpdateCashGain(exp);
            PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())),
                                                             Language.Get("popup_sucessful_title"), this, string.Empty);
        }
        #endregion
        
        #region Buttons
        /// <summary>
        /// Binds each button to a handler by method name and sets touch scale factors to enlarge
        /// hit areas. It then builds the gamepad navigation graph. Each AddNavButton call takes the
        /// owner, four neighbour lists and the method name that OnItemSelect sends when that button
        /// is selected.
        /// </summary>
        void ConfigButtons()
        {
            GameObject go   = null;
            UIButton button = null;
			
			go 				= Utils.FindChildByName(buttonsGO, "BTN_BACK", false);
            backBTN         = go;
            button          = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke         = this;
            button.methodToInvoke                   = "OnBack";
			button.touchScaleFactor					= SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            
            go              = Utils.FindChildByName(buttonsGO, "BTN_PURCHASE", false);
            purchaseBTN     = go;
            button          = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "OnPurchase";
			button.touchScaleFactor					= SnowboardConst.PURCHASE_BUTTON_SCALE;
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE", false);
            continueBTN     = go;
			button          = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
            button.methodToInvoke                   = "OnContinue";
			button.touchScaleFactor					= SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;

			go              = Utils.FindChildByName(buttonsGO, "BTN_OFFER", false);
            button          = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "OnMoreExp";
			GameObject moreExpInfoBtn = go;
			
            // The offer button starts inactive. The mediation checks and the TV check that follow
            // also set it inactive.
            moreExpInfoBtn.SetActive(false);
            if (RRMediationController.IsVaild()) {
        		if (!RRMediationController.INSTANCE.HasRewardSupport()) {
					moreExpInfoBtn.SetActive(false);
				}
			}
			else {
				moreExpInfoBtn.SetActive(false);
			}
            
            if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
            {
                moreExpInfoBtn.SetActive(false);
            }
			
			go				= Utils.FindChildByName(buttonsGO, "BTN_HIGH_SCORE", false);
			scoreBTN		= go;
			button			= go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "OnHighScore";
	
            // The Amazon variant of the game network button is always hidden on this screen.
            go              = Utils.FindChildByName(buttonsGO, "BTN_GAME_CENTER_AMAZON", false);
			go.SetActive(false);
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_GAME_CENTER", false);
            gamecenterBTN     = go;
            button          = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke         = this;
            button.methodToInvoke                   = "OnGameCenter";
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS", false);
            buyPtsBTN       = go.GetComponent<UIButton>();
			buyPtsBTN.scriptWithMethodToInvoke         = this;
			buyPtsBTN.methodToInvoke                   = "OnBuyPts";
			// Enlarges the buy-points hit area to twice its width and height.
			buyPtsBTN.touchScaleFactor = new Vector3(2f,2f,1f);
			GameObject buyPtsGO = go;
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW", false);
            GameObject trackLBTN     = go;

			go              = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW", false);
            GameObject trackRBTN     = go;

			go              = Utils.FindChildByName(buttonsGO, "BTN_VIEW_LIST", false);
			GameObject trackListBTN     = go;
			
			go				= Utils.FindChildByName(buttonsGO, "BTN_OBJECTIVE_INFO", false);
            // The objective info button reuses the buyPtsBTN field for its UIButton, and pressing
            // it opens the objectives list. The buy-points GameObject is still kept in buyPtsGO
            // for navigation.
            buyPtsBTN       = go.GetComponent<UIButton>();
			buyPtsBTN.scriptWithMethodToInvoke         = this;
			buyPtsBTN.methodToInvoke                   = "OnViewList";
			GameObject achiBTN = go;
			
	        // Several neighbour lists hold more than one candidate, which lets navigation fall
	        // through to another button when one of them is hidden, for example continue and
	        // purchase, which ShowLevel never shows together.
	        AddNavButton(continueBTN,    new GameObject[]{buyPtsGO, backBTN}, null,                                new GameObject[]{moreExpInfoBtn, trackRBTN}, null,                         "OnContinue");
	        AddNavButton(purchaseBTN,    new GameObject[]{buyPtsGO, backBTN}, null,                                new GameObject[]{trackRBTN},                 null,                         "OnPurchase");
	        AddNavButton(buyPtsGO,       new GameObject[]{backBTN},            new GameObject[]{continueBTN, purchaseBTN}, new GameObject[]{moreExpInfoBtn, trackRBTN}, null,                         "OnBuyPts");
	        AddNavButton(backBTN,        null,                                 new GameObject[]{buyPtsGO, purchaseBTN, continueBTN}, new GameObject[]{achiBTN},        null,                         "OnBack");
	        AddNavButton(trackLBTN,      null,                                 new GameObject[]{trackRBTN},                               new GameObject[]{trackListBTN}, new GameObject[]{achiBTN},                  "PrevLevel");
	        AddNavButton(trackRBTN,      new GameObject[]{trackLBTN},          null,                                      new GameObject[]{trackListBTN}, new GameObject[]{moreExpInfoBtn, buyPtsGO, purchaseBTN, continueBTN},                   "NextLevel");
	        AddNavButton(trackListBTN,   null,                                 new GameObject[]{scoreBTN},                 null,                            new GameObject[]{trackRBTN, purchaseBTN},   "OnViewList");
	        AddNavButton(scoreBTN,       new GameObject[]{trackListBTN},       new GameObject[]{gamecenterBTN},           null,                            new GameObject[]{trackRBTN, purchaseBTN},   "OnHighScore");
	        AddNavButton(gamecenterBTN,  new GameObject[]{scoreBTN},           null,                                      null,                            new GameObject[]{trackRBTN, purchaseBTN},   "OnGameCenter");
	        AddNavButton(achiBTN,        new GameObject[]{backBTN},            new GameObject[]{moreExpInfoBtn, buyPtsGO, purchaseBTN, continueBTN},                   new GameObject[]{trackLBTN}, new GameObject[]{backBTN},                  "OnViewList");
			AddNavButton(moreExpInfoBtn, new GameObject[]{achiBTN, backBTN},      new GameObject[]{buyPtsGO},               new GameObject[]{trackRBTN},                 new GameObject[]{buyPtsGO}, "OnMoreExp");
    	}
    	
    	/// <summary>
    	/// Besides returning the lock state, this has side effects: when the track is locked it
    	/// plays the locked sound and shows the locked-info popup.
    	/// </summary>
    	bool IsLocked()
    	{
    		if (isLocked) {
                PlaySoundById(UISound.LOCKED_SOUND);
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.LOCKED_INFO), Language.Get(EN_LANG.LOCK_TEXT), this);
                return true;
            }				
            else {
				return false;	
			}			
    	}
    	
    	/// <summary>
    	/// Shows "-N" under the experience total for 1.5 seconds. Cancelling the pending hide first
    	/// means a second deduction restarts the timer instead of being hidden early by the first
    	/// one.
    	/// </summary>
    	void ShowPTSDeduction(int pts)
        {
            expSubTextExt.SendMessage("Hide", false);
            expSubTextExt.Text = string.Format(Language.Get("profile_exp_text"), "-" +pts.ToString("N0", Language.GetCultureForCurrentLanguage()));
            this.CancelInvoke("HidePTSDeduction");
            this.Invoke("HidePTSDeduction", 1.5f);
        }
        
        void HidePTSDeduction()
        {
            Debug.Log("HidePTSDeduction");
            expSubTextExt.SendMessage("Hide", true);
        }
        
        /// <summary>
        /// Leaves for the character selection scene named by SnowboardConst.CHARA_MOD.
        /// </summary>
        void OnBack()
        {
            PlaySoundById(UISound.BACK_SOUND);
            StartCoroutine(LoadLevelByName(SnowboardConst.CHARA_MOD, true));
        }
        
        /// <summary>
        /// Starting is blocked when the displayed track is locked. Otherwise it logs the rider,
        /// outfit, board, track and game mode as several analytics events. Next it counts one more
        /// session when the first bundle is not yet bought, queues the game start and loads the
        /// track scene.
        /// </summary>
        void OnContinue()
        {
            if (IsLocked()) {
				return;
			}
       
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            
            analyticsDict.Add("CharacterUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            // The outfit is looked up through the current character's saved outfitIndex, so that
            // index must be valid for the character's Outfits list.
            analyticsDict.Add("OutfitUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            analyticsDict.Add("BoardUsed", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_UserSelections.ToString()+"_"+currentProfile.GetCurrentLevelDefinition().LocalyticName, analyticsDict);

            Dictionary<string, string> analyticsDict1 = new Dictionary<string, string>();

            analyticsDict1.Add("CharacterUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            analyticsDict1.Add("OutfitUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            analyticsDict1.Add("BoardUsed", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_UserSelections.ToString() + "_AllTracks", analyticsDict1);


            Dictionary<string, string> analyticsDict2 = new Dictionary<string, string>();
            
            analyticsDict2.Add("FavouriteTrack", currentProfile.GetCurrentLevelDefinition().LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_FavouriteTrack.ToString(), analyticsDict2);
            
            Dictionary<string, string> analyticsDict3 = new Dictionary<string, string>();
            
            analyticsDict3.Add("FavoriteRiders", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteRiders.ToString(), analyticsDict3);
            
            Dictionary<string, string> analyticsDict4 = new Dictionary<string, string>();
            
    		analyticsDict4.Add("FavoriteBoards", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
    		RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteBoards.ToString(), analyticsDict4);
	
            Dictionary<string, string> analyticsDict5 = new Dictionary<string, string>();
            
            analyticsDict5.Add("FavoriteOutfits", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteOutfits.ToString(), analyticsDict5);
				
            Dictionary<string, string> analyticsDict6 = new Dictionary<string, string>();
            
            analyticsDict6.Add("FavoriteGameMode", SnowboardConst.GAME_MODE.ToString());
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_FavoriteGameMode.ToString(), analyticsDict6);

            // TotalSessionsBeforeIAP only grows until the first bundle is purchased.
            if (!currentProfile.HasPurchasedFirstBundle)
            {
                currentProfile.TotalSessionsBeforeIAP++;
            }
			
            PlaySoundById(UISound.CONTINUE_SOUND);
            RRGameStartInfo startInfo = new RRGameStartInfo();
            startInfo.GameModePrefab = currentProfile.GetCurrentLevelDefinition().GameModePrefab;
            // Lite builds send both game over and quit to the upgrade scene. Full builds show
            // session results on game over and return to this scene on quit.
            if (SnowboardConst.APP_TYPE == eAppType.Lite)
            {
                startInfo.GameOverScene = "upgrade";
                startInfo.GameQuitScene = "upgrade";
            }
            else
            {
                startInfo.GameOverScene = "session_results";
                startInfo.GameQuitScene = Application.loadedLevelName;
            }		
            RRWorldInfo.Instance.SetPendingGame(startInfo);
            
            // The loading screen is given the base scene name, while the scene actually loaded
            // gets the "_LOWRES" suffix when low-res scenes are in use.
            LoadingScreenHandler.LevelToLoad = currentProfile.GetCurrentLevelDefinition().SceneName;

            if (RRQualitySettings.UseLowResScene) {
                StartCoroutine(LoadLevelByName(currentProfile.GetCurrentLevelDefinition().SceneName + "_LOWRES", true));
            }
            else {
                StartCoroutine(LoadLevelByName(currentProfile.GetCurrentLevelDefinition().SceneName, true));
            }
            
            SnowboardPluginHandler.GetInstance.IAPPopupEnabled = false;
        }
        
        /// <summary>
        /// Opens the current track's leaderboard when signed in to the game network. Otherwise it
        /// remembers the request and either asks the player to enable the service, on iPhone, or
        /// starts a login. playerAuthenticated then shows the leaderboard once the login succeeds.
        /// </summary>
        void OnHighScore()
        {
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionButtonsClicked", "Leaderboard");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_ButtonClicked.ToString(), analyticsDict);

            PlaySoundById(UISound.CLICK_SOUND);

            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated()) {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
            }
            else {
                showLeaderboardDialogAfterLogin = true;
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton(Language.Get("text_enable_gc"), Language.Get("text_enable_gc_body"), Language.Get("popup_btn_ok"));
                }
                else {
                    RRPlugins.GetInstance().GameNetwork.Login();
                }
            }
        }
        
        /// <summary>
        /// Callback after game network login. Each pending request flag is cleared before its
        /// dialog is shown, and only one dialog opens per authentication, with the leaderboard
        /// checked first.
        /// </summary>
        void playerAuthenticated()
        {
            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated()) {
                if (showLeaderboardDialogAfterLogin) {
                    showLeaderboardDialogAfterLogin = false;
                    RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
                }
                else if (showAchievementDialogAfterLogin) {
                    showAchievementDialogAfterLogin = false;
                    RRPlugins.GetInstance().GameNetwork.ShowAchievements();
                }
            }
        }

        #endregion
        
        #region Track
        /// <summary>
        /// Binds the view-list button and the arrow buttons, then caches the track text fields and
        /// the lock-related groups that ShowLevel writes. The arrows get a 2.5 by 2 touch scale for
        /// a wider hit area.
        /// </summary>
        void ConfigTrack()
        {
            GameObject go   = null;
            UIButton button = null;

            go            	= Utils.FindChildByName(buttonsGO, "BTN_VIEW_LIST", false);
			viewlistBTN  	= go;
			button          = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "OnViewList";
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW", false);
			button          = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "PrevLevel";
			button.touchScaleFactor = new Vector3(2.5f,2f,1f);
			
			go              = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW", false);
			button          = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke         = this;
			button.methodToInvoke                   = "NextLevel";
			button.touchScaleFactor = new Vector3(2.5f,2f,1f);
			
			availableGO     = Utils.FindChildByName(trackUICompoGO, "AVAILABLE_TEXT", false);
			
			go              = Utils.FindChildByName(trackUICompoGO, "DESC_TEXT", false);
            descText        = go.GetComponent<SpriteText>();
               
            go              = Utils.FindChildByName(trackUICompoGO, "TITLE_TEXT", false);
			titleText       = go.GetComponent<SpriteText>();

            go	            = Utils.FindChildByName(trackUICompoGO, "COST_TEXT", false);
            costText        = go.GetComponent<SpriteText>();

            // The completed-objectives counter sits under TRACK_INFO, not under UI_COMPO like the
            // other track texts.
            go              = Utils.FindChildByName(trackInfoGO, "COMPLETED_TEXT", false);
            achievText        = go.GetComponent<SpriteText>();
			
			achievementGroupGo = Utils.FindChildByName(trackUICompoGO, "ACHIEVEMENT_GROUP", false);
        }
        
        void OnHowUnlock()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().ShowLargeInfoPopup(currentProfile.GetCurrentLevelDefinition().HowToUnlock, Language.Get(EN_LANG.TIPS_TITLE));			
        }
        
        /// <summary>
        /// Buys the track only if experience covers the price. For example, 1200 EXP with a 1000
        /// price leaves 200, which is at least 0, so a confirmation popup opens. The wording
        /// depends on whether the track can also be unlocked by progress. Other unlock types show
        /// no popup. When experience falls short, the shop offer opens instead.
        /// </summary>
        void OnPurchase()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            if ((currentProfile.profileEXP - currentProfile.GetCurrentLevelDefinition().Price) >= 0) {
                switch (currentProfile.GetCurrentLevelDefinition().UnlockType) {
                    case SnowboardLevelDefinition.eUnlockType.progress_or_purchased:
                        PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("text_speed_pass_body"),
                                                                          Language.Get("text_speed_pass"),
                                                                          this,
                                                                          "OnPurchaseConfirm",
                                                                          null,
                                                                          true,
                                                                          currentProfile.GetCurrentLevelDefinition().Price);
                        break;
                    
                    case SnowboardLevelDefinition.eUnlockType.purchased:
                        PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("text_buy_circuit"),
                                                                          Language.Get("popup_confirm_title"),
                                                                          this,
                                                                          "OnPurchaseConfirm",
                                                                          null,
                                                                          true,
                                                                          currentProfile.GetCurrentLevelDefinition().Price);
                        break;
                }
            }
            else {
                PopUpController.GetInstance().ShowPurchaseMoney(this, "OnGoToShopYes", "OnGoToShopNo", currentProfile.GetCurrentLevelDefinition().Price);
            }
        }
        
        /// <summary>
        /// Accepting the shop offer goes through the same path as the buy-points button.
        /// </summary>
        void OnGoToShopYes()
        {       
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionGoToShopWhenOutOfMoney", "Yes");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GotToShopWhenOutOfMoney.ToString(), analyticsDict);
            
            OnBuyPts();
        }
        
        /// <summary>
        /// After the shop is declined, a rewarded video is offered as another way to earn
        /// experience. This only happens with network access, a mediation controller and a non-TV
        /// device.
        /// </summary>
        void OnGoToShopNo()
        {     
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionGoToShopWhenOutOfMoney", "No");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GotToShopWhenOutOfMoney.ToString(), analyticsDict);
            
            if ((RRApplication.internetReachability != NetworkReachability.NotReachable) &&
                (RRMediationController.INSTANCE != null) &&
                !isTV) {
                PopUpController.GetInstance().ShowLargeYesNoPopup(string.Format(Language.Get("reward_popup_sessionresults_desc"), RRMediationController.INSTANCE.RewardAmount),
                                                                  Language.Get("reward_popup_sessionresults_title"),
                                                                  this,
                                                                  "OnWatchVideo");
            }
        }
        #endregion
        
        #region Update
		/// <summary>
		/// Holds the last gain being shown, stored as a SecuredInt; the long amount is cast to int
		/// when stored.
		/// </summary>
		SecuredInt m_cashGainAmount    = new SecuredInt();
		/// <summary>
		/// Shows the full gain as "+N" for 3 seconds and then starts the roll. A new gain within
		/// that window cancels the earlier pending start, so only the latest amount rolls.
		/// </summary>
		void UpdateCashGain(long amount)
        {
            m_cashGainAmount.Data = (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            CancelInvoke("HideCashGain");
            Invoke("HideCashGain", 3f);
        }
        
        /// <summary>
        /// Starts the per-frame countdown in Update from the full gain amount.
        /// </summary>
        void HideCashGain()
        {
            isCalculatingEXP = true;
            amountToRoll = m_cashGainAmount.Data;
        }
        
        /// <summary>
        /// Each frame, the last touch in the list sets inputPos and whether it is a double tap. A
        /// double tap inside the lock pad's enlarged area triggers a purchase. While a roll is
        /// active, the counter advances one step.
        /// </summary>
        void Update()
        {
            if (Input.touchCount > 0) {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    inputPos = touch.position;
                    if(touch.tapCount == 2)
                    {
                        isDoubleTapped = true;
                    }
                    else{
                        isDoubleTapped = false;
                    }
                }
            }
            else{
                isDoubleTapped = false;
            }

            if(isDoubleTapped)
            {
                if(lockPadGO.activeSelf)
                {
                    UIButton tempButton = lockPadGO.GetComponent<UIButton>();
                    // The hit box is built around the lock pad's centre at twice its width and
                    // height, in the space of the first UI camera.
                    lockBox = GameUtil.CreateRectAroundUIShape(tempButton.GetCenterPoint(), tempButton.width, tempButton.height, 2f, 2f, UIManager.instance.uiCameras[0].camera);

                    if(lockBox.Contains(inputPos))
                    {
                        OnPurchase();
                    }
                }
            }

            if (isCalculatingEXP)
            {
                // The gain is split into SESSION_TIME_ROLLING_TIME × 60 equal steps, one per
                // Update call. The total shown is profileEXP minus the gain plus the counted part,
                // because the profile already holds the gain. For example, with a 600 gain, a
                // profile now at 5000 and 300 counted, the display shows 4700.
                incrementEXP = m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60f);
                amountToRoll -= incrementEXP;
                currentEXP += incrementEXP;
                expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.profileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
                PlaySoundById(UISound.GAIN_EXP);

                // Float steps can take the remainder just below zero, hence the <= test. State is
                // reset and ConfigProfile rewrites the exact profile total.
                if (amountToRoll <= 0)
                {
                    amountToRoll           = 0;
                    currentEXP             = 0;
                    incrementEXP           = 0;
                    isCalculatingEXP       = false;
                    expSubTextExt.SendMessage("Hide", true);
                    ConfigProfile();
                }
            }
        }
        #endregion
        
        #region Purchase
        /// <summary>
        /// Deducts the price, records the track as purchased and shows the deduction. It refreshes
        /// the totals after 1.5 seconds, when the deduction text hides, and redraws the track so
        /// its lock state updates. Achievements are checked again, since a purchase can satisfy
        /// one.
        /// </summary>
        void OnPurchaseConfirm()
        {
            PlaySoundById(UISound.PURCHASE_CONFIRM);
            currentProfile.RemoveEXP(currentProfile.GetCurrentLevelDefinition().Price);
            currentProfile.AddNewLevelPurchase(currentProfile.GetCurrentTrack());
            
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionTrackPurchased", SnowboardGameDatabase.Instance.GetLevelDefinition(currentProfile.GetCurrentTrack()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_TrackPurchased.ToString(), analyticsDict);
            
            ShowPTSDeduction(currentProfile.GetCurrentLevelDefinition().Price);
            Invoke("ConfigProfile",1.5f);
            ShowLevel(currentProfile.GetCurrentTrack());            
            CheckAchievementUnlock();
        }
        #endregion
        
        #region Unlock Requirements
        /// <summary>
        /// Asks every achievement definition to evaluate itself against the profile, then has the
        /// achievement controller process the results. Any experience from that comes back through
        /// AchievementUnlocked.
        /// </summary>
        void CheckAchievementUnlock()
        {
            foreach (GameObject go in SnowboardGameDatabase.Instance.AchievementDefinitions) {
                go.GetComponent<RRAchievement>().IsUnlocked(currentProfile);
            }
			
			SnowboardAchievementController.instance.GetAchievement();
        }    
        
        #endregion
        
        #region Achievement
        /// <summary>
        /// Opens the objectives overlay for the current track. The list slots are children named
        /// "1" to "5", filled from objective indices 0 to 4. Each mark shows ON or OFF and is
        /// disabled so it is display-only. With a controller active, focus is pushed onto the close
        /// button.
        /// </summary>
        void OnViewList()
        {
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionButtonsClicked", "Objectives");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_ButtonClicked.ToString(), analyticsDict);
            
            GameObject tempGO       = null;
            SpriteText tempText     = null;
            UIStateToggleBtn tempBtn = null;
            
            achievementGO.SetActive(true); 
            
            for (int i = 0; i < 5; i++) {    
                tempGO              = Utils.FindChildByName(achiListGO, (i + 1).ToString(), false);
                tempText            = Utils.FindChildByName(tempGO, "TEXT", false).GetComponent<SpriteText>();
                tempText.Text       = currentProfile.GetCurrentLevelDefinition().GetAchievementDescription(i);
                tempBtn             = Utils.FindChildByName(tempGO, "MARK", false).GetComponent<UIStateToggleBtn>();
                
                if (currentProfile.GetCurrentLevelDefinition().IsAchievementUnlocked(i, currentProfile)) {
                    tempBtn.SetToggleState("ON");
                }
                else {
                    tempBtn.SetToggleState("OFF");
                }
                
                tempBtn.controlIsEnabled = false;
            }
            
            achiTitleText.Text          = Language.Get("popup_objectives_title");
            PlaySoundById(UISound.CLICK_SOUND);
            
            isViewingAchievement = true;
        
            if (RRInput_Old.AnyActiveController()) {
                PushNavBy(btnCloseGO.gameObject);
            }
        }
        
        /// <summary>
        /// Both the close button and the large background panel close the overlay. The close button
        /// is also a navigation target with no neighbours.
        /// </summary>
        void ConfigAchievement()
        {
            GameObject go   = null;
            UIButton button = null;
            
            go                      = Utils.FindChildByName(achievementGO, "TITLE_TEXT", false);
            achiTitleText           = go.GetComponent<SpriteText>();
            
            achiListGO              = Utils.FindChildByName(achievementGO, "LIST", false);
            
            btnCloseGO              = Utils.FindChildByName(achievementGO, "BTN_CLOSE", false);
            button                  = btnCloseGO.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke     = this;
            button.methodToInvoke               = "OnAchievementClose";
            
            go                      = Utils.FindChildByName(achievementGO, "PANEL_BIG", false);
            button                  = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke     = this;
            button.methodToInvoke               = "OnAchievementClose";

            AddNavButton(btnCloseGO.gameObject, null, null, null, null, "OnAchievementClose");
        }
        
        /// <summary>
        /// Reverses OnViewList: clears the viewing flag, hides the overlay and pops the navigation
        /// focus pushed when it opened.
        /// </summary>
        void OnAchievementClose()
        {
            isViewingAchievement = false;
            PlaySoundById(UISound.CLICK_SOUND);
            achievementGO.SetActive(false);
            
            if (RRInput_Old.AnyActiveController()) {
                PopNav();
            }
        }
        #endregion
        
        #region Show Track Info
        /// <summary>
        /// Hides the objectives overlay and places the locations group at y = 20 and the track
        /// panel at x = 20. It then tweens them back to their recorded defaults over 0.5 seconds,
        /// with a spring ease for locations and a linear one for the panel.
        /// </summary>
        void ShowTrackInfo()
        {
            achievementGO.SetActive(false);
            locationsGO.transform.localPosition = new Vector3(locationsGO.transform.localPosition.x, xOffSet, locationsGO.transform.localPosition.z);
            iTween.MoveTo(locationsGO, iTween.Hash("y", locationsGOdefaultPos.y, "islocal", true, "time", simulationTime, "easeType", "spring"));
            trackUICompoGO.transform.localPosition = new Vector3(xOffSet, trackUICompoGO.transform.localPosition.y, trackUICompoGO.transform.localPosition.z);
            iTween.MoveTo(trackUICompoGO, iTween.Hash("x", trackUICompoGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear"));
            ShowLevel(currentProfile.GetCurrentLevelDefinition().ID);
        }

        /// <summary>
        /// Advances to the next track in this game mode's order, wrapping to the first. For
        /// example, with 5 tracks, order 4 gives 4 + 1 = 5, which is at least 5, so it wraps to 0.
        /// Lite builds use LiteOrder instead of Order. The new track is stored in the profile
        /// before ShowLevel redraws.
        /// </summary>
        void NextLevel()
		{
			PlaySoundById(UISound.CHANGE_SELECTION_SOUND);

			int currentOrder = 0;
			if (SnowboardConst.APP_TYPE == eAppType.Lite)
			{
				currentOrder = currentProfile.GetCurrentLevelDefinition().LiteOrder;
			}
			else
			{
				currentOrder = currentProfile.GetCurrentLevelDefinition().Order;
			}
			int modeLevelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(SnowboardConst.GAME_MODE);
			currentOrder       = (currentOrder + 1 >= modeLevelCount) ? 0 : (currentOrder + 1);
			currentProfile.SetCurrentTrack(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(currentOrder, SnowboardConst.GAME_MODE, false).ID);
			ShowLevel(currentProfile.GetCurrentTrack());
			currentIndex = currentOrder;
		}

        /// <summary>
        /// Mirror of NextLevel: order 0 wraps to the last index, so with 5 tracks it goes to 4.
        /// </summary>
        void PrevLevel()
		{
			PlaySoundById(UISound.CHANGE_SELECTION_SOUND);

			int currentOrder = 0;
			if (SnowboardConst.APP_TYPE == eAppType.Lite)
			{
				currentOrder = currentProfile.GetCurrentLevelDefinition().LiteOrder;
			}
			else
			{
				currentOrder = currentProfile.GetCurrentLevelDefinition().Order;
			}
			int modeLevelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(SnowboardConst.GAME_MODE);
			currentOrder       = (currentOrder - 1 < 0) ? modeLevelCount - 1 : (currentOrder - 1);
			currentProfile.SetCurrentTrack(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(currentOrder, SnowboardConst.GAME_MODE, false).ID);
			ShowLevel(currentProfile.GetCurrentTrack());
			currentIndex = currentOrder;
        }
        
        /// <summary>
        /// Remembers the current track in the shared helper before switching to the shop scene.
        /// </summary>
        void OnBuyPts()
        {
            Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
            analyticsDict.Add("TrackSelectionButtonsClicked", "BuyPoints");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_ButtonClicked.ToString(), analyticsDict);
            
            PlaySoundById(UISound.CLICK_SOUND);
            
            CachedHelper.lastTrackID = currentProfile.GetCurrentTrack();
            CachedHelper.HasSelection = true;

            StartCoroutine(LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
        }
        
        /// <summary>
        /// Redraws the current track. It hides every location child, shows the one named after the
        /// profile's current track and attaches the swipe handler to it. It then fills in the texts
        /// and sets isLocked. Locked tracks show cost, purchase, lock pad and unlock hint. Unlocked
        /// tracks show continue and availability and store trackID as the current track.
        /// </summary>
        void ShowLevel(string trackID)
        {
            GameObject go   = null;
            UIButton button = null;
            
            // DontRequireReceiver lets the broadcast pass children that have no Hide method.
            locationsGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
            
            go                      = Utils.FindChildByName(locationsGO, currentProfile.GetCurrentTrack(), false);
            go.SendMessage("Hide", false);
            button                  = go.GetComponent<UIButton>();
			button.SetInputDelegate(OnInputChange);
            titleText.Text          = currentProfile.GetCurrentLevelDefinition().Name;
            descText.Text           = currentProfile.GetCurrentLevelDefinition().Description(currentProfile);
            achievText.Text       = currentProfile.GetCurrentLevelDefinition().GetAchievementUnlockedCount(currentProfile).ToString() + "/" + currentProfile.GetCurrentLevelDefinition().GetAchievementCount().ToString();

            isLocked                = !currentProfile.GetCurrentLevelDefinition().IsUnlocked(currentProfile);
            
            if(isLocked) {
                costText.Text       = Language.Get("char_selection_cost_text") + " " + string.Format(Language.Get("char_selection_btn_cost_exp"), currentProfile.GetCurrentLevelDefinition().Price.ToString("N0", Language.GetCultureForCurrentLanguage()));
                continueBTN.SetActive(false);
				purchaseBTN.SetActive(true);
                lockPadGO.SetActive(true);
				achievementGroupGo.SetActive(true);

				// The unlock hint is read from an INFO_TEXT child directly under the achievement
				// group.
				SpriteText temp = achievementGroupGo.transform.Find("INFO_TEXT").GetComponent<SpriteText>();
				temp.Text = currentProfile.GetCurrentLevelDefinition().HowToUnlock;

				availableGO.SetActive(false);
            }
            else {
                costText.Text       = string.Empty;
                continueBTN.SetActive(true);
				purchaseBTN.SetActive(false);
                lockPadGO.SetActive(false);
				availableGO.SetActive(true);
                currentProfile.SetCurrentTrack(trackID);
				
				achievementGroupGo.SetActive(false);
            }    
        }
		#endregion
        
        #region Set Default Position
		/// <summary>
		/// Must run before ShowTrackInfo, which moves these groups away from their resting
		/// positions and tweens back to the values captured here.
		/// </summary>
		void SetDefaultPos()
		{
			scoreBTNdefaultPos = scoreBTN.transform.localPosition;
			locationsGOdefaultPos = locationsGO.transform.localPosition;
			trackUICompoGOdefaultPos = trackUICompoGO.transform.localPosition;
		}
		#endregion
		
		void OnGameCenter()
		{
			RRPlugins.GetInstance().GameNetwork.ShowAchievements();
		}

        #region Control Input
		
		/// <summary>
		/// Swipe detection on the shown location. On release or tap, the drag from the start point
		/// is measured. If its length exceeds LONG_SWIPE_DX, a non-negative x goes to the next
		/// track and a negative x to the previous one. For example, a drag of (120, 10) has length
		/// about 120.4, and its positive x selects the next track.
		/// </summary>
		void OnInputChange(ref POINTER_INFO ptr)
		{
			if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)) {
				Vector3 diff = ptr.devicePos - ptr.origPos;
				
				Debug.Log(diff + " mag: " + diff.magnitude);
				
				if(diff.magnitude > SnowboardConst.LONG_SWIPE_DX)
				{
					if(diff.x >= 0.0f)
					{
						NextLevel();
					}
					else
					{
						PrevLevel();
					}
				}
			}
		}

		/// <summary>
		/// The base gamepad overlay is skipped while the objectives overlay is open.
		/// </summary>
		protected override void OnGamePadOpen()
		{
			if (!isViewingAchievement) {
				base.OnGamePadOpen();
			}
		}
		#endregion
		
        #region Gamepad Navigation

        /// <summary>
        /// Handles cancel and device-back input, but only for events not already consumed and while
        /// the app has focus. An open objectives overlay is closed first; otherwise it leaves the
        /// screen.
        /// </summary>
        private void OnControllerBack(ref eInputEvent evt)
        {
            if (!evt.isDirty && IsApplicationFocused) {
                if (isViewingAchievement) {
                    OnAchievementClose();
                }
                else {
                    OnBack();
                }
            }
        }
        
        UIButtonNavigation m_lastNav = null;
        /// <summary>
        /// Remembers the focused navigation item and deselects it, so input does not reach the
        /// screen behind a popup or tutorial.
        /// </summary>
        private void OnPopupOpen()
        {
            m_lastNav = currentNav;
            ItemDeselect();
        }
        
        /// <summary>
        /// Restores focus to the remembered button if it still exists and is active in the
        /// hierarchy; otherwise it picks the next available item.
        /// </summary>
        private void OnPopupDone()
        {
            if (RRInput_Old.AnyActiveController()) {
                if (m_lastNav != null && m_lastNav.owner != null && m_lastNav.owner.activeInHierarchy) {
                    SetNavBy(m_lastNav.owner);
                }
                else {
                    FindNextNav();
                }
            }
        }

        /// <summary>
        /// Selecting calls the focused item's callback by name on this component, using the method
        /// names registered through AddNavButton.
        /// </summary>
        private void OnItemSelect(ref eInputEvent evt)
        {        
            if (!evt.isDirty && CanUseCaurrentNav && CanBeActiveNav() && IsApplicationFocused) {
                SendMessage(currentNav.CallBack);
            }
        }
        
        /// <summary>
        /// Moves focus to the neighbour in the given direction. Ordinary buttons lose their
        /// highlight and the new one gains it. Toggle buttons keep their own state: moving from one
        /// toggle to another selects the new toggle at once.
        /// </summary>
        private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {        
            if (CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0 && IsApplicationFocused) {
                UIButtonNavigation nextNav = GetNavigationObject(currentNav.owner, direction);
                if (nextNav != null) {
                    UIStateToggleBtn toggleBtn = currentNav.owner.GetComponent<UIStateToggleBtn>();                                
                    if (toggleBtn) {
                    }
                    else {
                        SetUIControlState(currentNav.owner, false);
                    }

                    currentNav = nextNav;
                    UIStateToggleBtn nextToggleBtn = currentNav.owner.GetComponent<UIStateToggleBtn>();                
                    if (nextToggleBtn) {
                        if (toggleBtn) {
                            OnItemSelect(ref evt);
                        }
                    }
                    else { 
                        SetUIControlState(currentNav.owner, true);
                    }
                }
                else {
                    print("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
                }
            }
        }
		#endregion

        #region RewardedCurrency

        /// <summary>
        /// Binds controller, popup, tutorial, achievement and mediation events. OnDisableImpl
        /// unbinds the same set, so any handler added here needs a matching removal there.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            RRInput_Old.Instance.BindOkEvent(OnItemSelect);
            RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
            RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);
		
        	PopUpController.onPopupOpen += this.OnPopupOpen;
			PopUpController.onPopupDone += this.OnPopupDone;
			TutorialHandler.onTutorialDone += this.OnPopupDone;
			TutorialHandler.onTutorialOpen += this.OnPopupOpen;
			SnowboardAchievementController.OnAchievementQueueComplete += AchievementUnlocked;
 
			if (RRPlugins.GetInstance().MediationController != null)
			{
				RRMediationController.INSTANCE.videoAdReadyEevent 		        += HandleVideoAdReady;
				RRMediationController.INSTANCE.videoAdRequestFailedEevent       += HandleVideoAdFailed;
				RRMediationController.INSTANCE.offerRequestFailedEevent 		+= HandleOfferWallFailed;
				RRMediationController.INSTANCE.offerRequestFinishedEevent       += HandleOfferWallFinished;
				RRMediationController.INSTANCE.videoAdRequestCancelledEvent		+= MediationController_videoAdRequestCancelledEvent;
                RRMediationController.INSTANCE.pendingRewardReceivedEvent       += CheckPendingReward;
			}
		}

        protected override void OnDisableImpl()
        {
            // Input unbinding is skipped while the application is quitting.
            if (!RRWorldInfo.ApplicationQuitting) {
                RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
                RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
                RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
                RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);
            }
			
            PopUpController.onPopupOpen -= this.OnPopupOpen;
			PopUpController.onPopupDone -= this.OnPopupDone;
			TutorialHandler.onTutorialDone -= this.OnPopupDone;
			TutorialHandler.onTutorialOpen -= this.OnPopupOpen;
			SnowboardAchievementController.OnAchievementQueueComplete -= AchievementUnlocked;
 
			if (RRPlugins.GetInstance().MediationController != null)
			{
				RRMediationController.INSTANCE.videoAdReadyEevent 		        -= HandleVideoAdReady;
				RRMediationController.INSTANCE.videoAdRequestFailedEevent       -= HandleVideoAdFailed;
				RRMediationController.INSTANCE.offerRequestFailedEevent 		-= HandleOfferWallFailed;
				RRMediationController.INSTANCE.offerRequestFinishedEevent       -= HandleOfferWallFinished;
				RRMediationController.INSTANCE.videoAdRequestCancelledEvent		-= MediationController_videoAdRequestCancelledEvent;
                RRMediationController.INSTANCE.pendingRewardReceivedEvent       -= CheckPendingReward;
			}
			
			// Also hides the activity indicator in case a video request left it showing.
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
        }

        /// <summary>
        /// Converts the raw reward through the EXP generator, adds it to the profile, then shows
        /// the rolling gain and a confirmation popup. UI music resumes, and the banner ad returns
        /// when mediation is valid.
        /// </summary>
        protected override void HandleUserReward(int reward)
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            SnowboardPlayerProfile profile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            reward = (int)SnowboardEXPGenerator.GetEXPReward(profile, reward);
            Debug.Log("Received reward of " + reward);
            profile.AddEXP(reward);
            UpdateProfileExpInfo(reward);
            if (RRMediationController.IsVaild()) {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
        }
        
        /// <summary>
        /// After the offer wall closes, music resumes and any pending reward is checked.
        /// </summary>
        public void HandleOfferWallFinished()
		{
            UISoundController.GetInstance().PlayUIMusic(false);
			CheckPendingReward();
            if (RRMediationController.IsVaild()) {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
		}
		
		void MediationController_videoAdRequestCancelledEvent()
		{
            UISoundController.GetInstance().PlayUIMusic(false);
			ClearVideoInputLock();
            if (RRMediationController.IsVaild()) {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
		}
		
		/// <summary>
		/// Releases the input lock set by OnWatchVideo and hides the activity indicator. It runs on
		/// cancel, on failure and from the 5-second timer started in OnWatchVideo.
		/// </summary>
		void ClearVideoInputLock()
		{
            UIManager.instance.UnlockInput(false);
            UIManager.instance.ClearInputLock();
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
		}
		
		public void HandleOfferWallFailed()
		{
			PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"));
		}
		
		/// <summary>
		/// Checks location permission, asks mediation for an offer when it exists, and opens the
		/// reward popup with the watch-video and offer-wall choices.
		/// </summary>
		void OnMoreExp()
		{
            PlaySoundById(UISound.CLICK_SOUND);
			CheckLocationPermission();
			
            if(RRMediationController.INSTANCE != null)
            {
            	RRMediationController.INSTANCE.RequestOffer();
            }
			
			PopUpController.GetInstance().ShowRewardPopup(this, "OnWatchVideo", "OnShowOfferWall");
		}
		
		/// <summary>
		/// Marks that a video was requested, locks input and shows the activity indicator. A
		/// 5-second timer clears the lock regardless of the outcome. A loaded ad plays at once;
		/// otherwise one is requested and HandleVideoAdReady plays it when ready.
		/// </summary>
		void OnWatchVideo()
		{
			Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
			analyticsDict.Add("GetExpBy", "WatchVideo");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), analyticsDict);
			
            if (RRMediationController.INSTANCE != null) {
            	m_wantedToWatch = true;    				
                UIManager.instance.LockInput();
                
                Invoke("ClearVideoInputLock", 5);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10);
                if (RRMediationController.INSTANCE.IsVideoAdLoaded()) {
                    HandleVideoAdReady();
                }
                else {
                    RRPlugins.GetInstance().MediationController.RequestRichMedia(true);
                }
            }
		}
		
		/// <summary>
		/// Named as the offer-wall callback in OnMoreExp; its body is empty, so that choice takes
		/// no action here.
		/// </summary>
		void OnShowOfferWall()
		{
		}
		
		/// <summary>
		/// Plays the ad only if the player asked for one, clearing the request first so one request
		/// shows one ad, and stops UI music for playback.
		/// </summary>
		void HandleVideoAdReady()
		{
			if (m_wantedToWatch && (RRPlugins.GetInstance().MediationController != null)) {
				m_wantedToWatch = false;
	    		UISoundController.GetInstance().StopUIMusic(false);
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
				RRPlugins.GetInstance().MediationController.ShowVideoAd();
			}
		}
		
		/// <summary>
		/// Acts only on failures of a request the player made: it clears the request and input
		/// lock, resumes music, restores the banner and reports that no video is available.
		/// </summary>
		void HandleVideoAdFailed()
		{
			if (m_wantedToWatch) {
				m_wantedToWatch = false;
                ClearVideoInputLock();
	    		UISoundController.GetInstance().PlayUIMusic(false);
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
				
				if (RRMediationController.IsVaild()) {
    				RRMediationController.INSTANCE.ShowBannerAd();
				}
				
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("reward_video_player_novideo"), Language.Get("reward_popup_sessionresults_title"));
			}
		}
		
		/// <summary>
		/// Called when the achievement controller finishes its queue. The reported value goes
		/// through the EXP generator before it is added.
		/// </summary>
		void AchievementUnlocked(int aExpValue)
		{
			expToAdd = aExpValue;
			expToAdd = SnowboardEXPGenerator.GetEXPReward(currentProfile, expToAdd);
            AddAchievementEXPToProfile();
		}
		
		/// <summary>
		/// Adds the pending achievement experience to the profile before starting the rolling
		/// display, which assumes the profile already holds the gain.
		/// </summary>
		void AddAchievementEXPToProfile()
		{		    
		    currentProfile.AddEXP(expToAdd);
			UpdateCashGain(expToAdd);
            expToAdd = 0;
		}

		void ResetNativepopup()
        {
        }
        
        void playerFailedToAuthenticate(string error)
        {
        }
        
		#endregion
    }
}
