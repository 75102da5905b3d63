/*
 * Runs the in-game shop screen, where the player buys EXP bundles and item packs, watches reward
 * videos or opens an offer wall, and sees the EXP gained. Start finds the prefab's child objects,
 * wires each button to a method by name, builds a controller-navigation graph from the same
 * callback names, slides the page in and queues start-up popups. Purchases go through OnBuy to the
 * IAP plugin; the result comes back through SnowboardPluginHandler events that OnEnableImpl
 * subscribes and OnDisableImpl removes. Any gain is shown by UpdateCashGain as a "+N" label, which
 * HideCashGain then lets Update roll into the total over several frames.
 */
namespace RR_SnowboardGame.UI
{
	using System;
	using RR_GameplayFramework;
	using RR_SnowboardGame.LegacyInput;
	using RRPlugin;
	using RRPluginTypes;
	using RRMediation;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Members used here but not declared here, such as prefabGO, currentNav, navButtonList and
	/// m_popupQueue, come from UIController.
	/// </summary>
	public class SkateShopHandler : UIController
	{
		private const int MAX_PACK_ITEM = 2;
		/// <summary>
		/// Current page. SetState writes it, and SetUIControlState and OnChangeNavigation read it
		/// to pick tab looks and the offer button's up target.
		/// </summary>
		private eState m_state;
		/// <summary>
		/// Stays -1 until ConfigButtons reads the items tab's local z. SetUIControlState then sets
		/// each tab to this depth, or 0.1 less for the tab it is called for.
		/// </summary>
		private float initTabZ = -1f;
		/// <summary>
		/// Set once in Start and read by every buy handler, the lock updater and the EXP display,
		/// so none of them may run before Start.
		/// </summary>
		private SnowboardPlayerProfile currentProfile;
		/// <summary>
		/// Keeps the chosen product between OnBuy and OnPurchaseConfirm, because the confirm popup
		/// calls back by method name and cannot pass the key.
		/// </summary>
		private IAPKeys.ProductKeys lastSelectedBundel;
		private GameObject profileGO;
		private GameObject buttonsGO;
		private GameObject expPageGO;
		private GameObject itemsPageGO;
		private GameObject bgLayerGO;
		/// <summary>
		/// Both default positions are read in Start after configuration and used as tween targets
		/// in ShopPageSlideIn.
		/// </summary>
		private Vector3 shopPageDefaultPos = Vector3.zero;
		private Vector3 buttonsDefaultPos = Vector3.zero;
		/// <summary>
		/// Length of each slide-in tween, in seconds.
		/// </summary>
		private float simulationTime = 0.35F;
		private GameObject backBtn;
		private GameObject itemsTabBtn;
		private GameObject expTabBtn;
		private GameObject offerBtn;
		private GameObject expPanelTextOffer;
		private GameObject expPanelText;
		private GameObject itemPanelTextOffer;
		private GameObject itemPanelText;
		private GameObject poseurBtn;
		private GameObject amateurBtn;
		private GameObject noviceBtn;
		private GameObject semiproBtn;
		private GameObject proBtn;
		private GameObject masterBtn;
		private GameObject legendBtn;
		private GameObject hofBtn;
		private GameObject doubleEXPBtn;
		private GameObject quadEXPBtn;
		private GameObject unlimitedBtn;
		private GameObject unlockLocationsBtn;
		private GameObject unlockBoardsBtn;
		private GameObject unlockRidersBtn;
		private UIStateToggleBtn expTab;
		private UIStateToggleBtn itemsTab;
		/// <summary>
		/// The "+N" gain label under the total. It is hidden at rest and shown by UpdateCashGain.
		/// </summary>
		private SpriteText expSubTextExt;
		/// <summary>
		/// The total EXP label. Update rewrites it every frame while a gain is rolling in.
		/// </summary>
		private SpriteText expText;
		/// <summary>
		/// Language key for the product's display name. Each OnBuy handler sets it just before
		/// calling OnBuy, which puts it into the confirm message.
		/// </summary>
		private string iapKey = string.Empty;
		private bool isConsumable = true;
		private int achievementCount;
		private List<int> expToAdd = new List<int>();
		/// <summary>
		/// Gain currently shown and rolled. It is read through Data and replaced, not added to, on
		/// each UpdateCashGain.
		/// </summary>
		private SecuredInt m_cashGainAmount = default(SecuredInt);
		/// <summary>
		/// Set only by OnWatchVideo. The ready and failed handlers act only while it is true and
		/// clear it, so each request leads to at most one video or one error popup.
		/// </summary>
		private bool m_wantedToWatch;
		/// <summary>
		/// EXP amount from the last purchase event. UpdateEXPBuy displays it and then resets it to
		/// 0.
		/// </summary>
		private long UIExpGain = 0L;

		/// <summary>
		/// Scratch total shared by AchievementUnlocked and CalculateAchievementEXPGain.
		/// </summary>
		private long expToGain = 0L;
		/// <summary>
		/// Navigation entry saved when a popup opens, so OnPopupDone can put the highlight back on
		/// the same button.
		/// </summary>
		private UIButtonNavigation m_lastNav;

		public override void Awake()
		{
			// Global game state and prefabName are both set before base.Awake runs, so anything
			// the base does in Awake already sees them.
			SnowboardConst.GAME_STATE = GameState.UI;

			this.prefabName = "SKATE_SHOP_";

			base.Awake();
		}

		public override void Start()
		{
			// base.Start comes first, and the lookups below read prefabGO after it.
			base.Start();

			SnowboardPluginHandler.GetInstance.IAPPopupEnabled = true;

			// Get shop profile --
			currentProfile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
			// Children are found by name under prefabGO. The Config methods below dereference
			// these objects, so a renamed child fails there.
			this.profileGO = Utils.FindChildByName(this.prefabGO, "PROFILE_INFO", false);
			this.buttonsGO = Utils.FindChildByName(this.prefabGO, "BUTTONS", false);
			this.expPageGO = Utils.FindChildByName(this.prefabGO, "PAGE_EXP", false);
			this.itemsPageGO = Utils.FindChildByName(this.prefabGO, "PAGE_ITEMS", false);
			this.bgLayerGO = Utils.FindChildByName(this.prefabGO, "BG_LAYER", false);


			// Config controllers --
			this.ConfigProfile();
			// ConfigButtons reads expPageGO and itemsPageGO, so the page lookups above must come
			// first. All the Config calls must finish before AddNavButton, which uses the button
			// fields they fill.
			this.ConfigButtons();
			this.ConfigBuyExp();
			this.ConfigExpPage();
			this.ConfigItemsPage();

			// Read after configuration. ShopPageSlideIn then moves these objects to y = 20 and
			// tweens them back to these values.
			this.shopPageDefaultPos = this.expPageGO.transform.localPosition;
			this.buttonsDefaultPos = this.buttonsGO.transform.localPosition;

			//Navigation buttons ordering
			this.AddNavButton(this.backBtn, null, new GameObject[] {proBtn, unlockLocationsBtn}, new GameObject[] {proBtn, unlockLocationsBtn}, null, "OnBack");
			this.AddNavButton(this.itemsTabBtn, new GameObject[] {this.expTabBtn}, null, null, new GameObject[] {this.offerBtn, this.unlimitedBtn, this.semiproBtn}, "OnItemsTab");
			this.AddNavButton(this.expTabBtn, null, new GameObject[] {this.itemsTabBtn}, null, new GameObject[] {this.offerBtn, this.semiproBtn, this.unlimitedBtn}, "OnExpTab");
			this.AddNavButton(this.offerBtn, null, null, new GameObject[] {this.itemsTabBtn, this.expTabBtn}, new GameObject[] {this.unlimitedBtn, this.semiproBtn}, "OnMoreExp");
			//                          EXP
			this.AddNavButton(this.poseurBtn, new GameObject[] {this.backBtn}, new GameObject[] {this.amateurBtn}, new GameObject[] {this.offerBtn, this.expTabBtn}, new GameObject[] {this.proBtn}, "OnBuyExp1");
			this.AddNavButton(this.amateurBtn, new GameObject[] {this.poseurBtn}, new GameObject[] {this.noviceBtn}, new GameObject[] {this.offerBtn, this.expTabBtn}, new GameObject[] {this.masterBtn}, "OnBuyExp2");
			this.AddNavButton(this.noviceBtn, new GameObject[] {this.amateurBtn}, new GameObject[] {this.semiproBtn}, new GameObject[] {this.offerBtn, this.expTabBtn}, new GameObject[] {this.legendBtn}, "OnBuyExp3");
			this.AddNavButton(this.semiproBtn, new GameObject[] {this.noviceBtn}, null, new GameObject[] {this.offerBtn, this.expTabBtn}, new GameObject[] {this.hofBtn}, "OnBuyExp4");

			// EXP grid, second row: pro through hof, each pointing back up to its top-row partner
			// and to backBtn in the last list.
			this.AddNavButton(this.proBtn, new GameObject[] {this.backBtn}, new GameObject[] {this.masterBtn}, new GameObject[] {this.poseurBtn}, new GameObject[] {this.backBtn}, "OnBuyExp5");
			this.AddNavButton(this.masterBtn, new GameObject[] {this.proBtn}, new GameObject[] {this.legendBtn}, new GameObject[] {this.amateurBtn}, new GameObject[] {this.backBtn}, "OnBuyExp6");
			this.AddNavButton(this.legendBtn, new GameObject[] {this.masterBtn}, new GameObject[] {this.hofBtn}, new GameObject[] {this.noviceBtn}, new GameObject[] {this.backBtn}, "OnBuyExp7");
			this.AddNavButton(this.hofBtn, new GameObject[] {this.legendBtn}, null, new GameObject[] {this.semiproBtn}, new GameObject[] {this.backBtn}, "OnBuyExp8");
			//                          ITEMS
			this.AddNavButton(this.doubleEXPBtn, new GameObject[] {this.backBtn}, new GameObject[] {this.quadEXPBtn}, new GameObject[] {this.offerBtn, this.itemsTabBtn}, new GameObject[] {this.unlockLocationsBtn}, "OnBuyItem1");
			this.AddNavButton(this.quadEXPBtn, new GameObject[] {this.doubleEXPBtn}, new GameObject[] {this.unlimitedBtn}, new GameObject[] {this.offerBtn, this.itemsTabBtn}, new GameObject[] {this.unlockBoardsBtn}, "OnBuyItem2");
			this.AddNavButton(this.unlimitedBtn, new GameObject[] {this.quadEXPBtn}, null, new GameObject[] {this.offerBtn, this.itemsTabBtn}, new GameObject[] {this.unlockRidersBtn}, "OnBuyItem3");

			this.AddNavButton(this.unlockLocationsBtn, new GameObject[] {this.backBtn}, new GameObject[] {this.unlockBoardsBtn}, new GameObject[] {this.doubleEXPBtn}, new GameObject[] {this.backBtn}, "OnBuyItem4");
			this.AddNavButton(this.unlockBoardsBtn, new GameObject[] {this.unlockLocationsBtn}, new GameObject[] {this.unlockRidersBtn}, new GameObject[] {this.quadEXPBtn}, new GameObject[] {this.backBtn}, "OnBuyItem5");
			this.AddNavButton(this.unlockRidersBtn, new GameObject[] {this.unlockBoardsBtn}, null, new GameObject[] {this.unlimitedBtn}, new GameObject[] {this.backBtn}, "OnBuyItem6");

			// Order matters: the slide-in starts from the default positions read above, then the
			// EXP page is made active and owned items are greyed.
			this.ShopPageSlideIn();
			this.SetState(eState.page_exp);
			this.UpdateItemButtonLocks();

			// Only devices whose definition reports overscan get the TV layout changes to the
			// title and bottom bar.
			if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
			{
				this.AdaptTitleForTV();

				this.AdaptBottomBarForTV();
			}

			// Queue popups
			m_popupQueue.Enqueue(CheckDoubleExpPopup);
			m_popupQueue.Enqueue(CheckPendingReward);
			this.NextPopup();
		}

		/// <summary>
		/// Shows the double-EXP tip only until the first EXP bundle is bought; productPurchased
		/// sets that flag. Either way the queue advances, through the popup's NextPopup callback or
		/// directly.
		/// </summary>
		private void CheckDoubleExpPopup()
		{
			if (!currentProfile.HasPurchasedFirstBundle)
			{
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_shop_doubleexp_tip"), Language.Get("popup_tips_title"), this, "NextPopup", false);
			}
			else
			{
				this.NextPopup();
			}
		}

		protected override void OnQueueComplete()
		{
			// With a controller connected, the first navigation highlight is picked 0.3 s after
			// the popup queue finishes.
			if (RRInput_Old.AnyActiveController())
			{
				Invoke("FindNextNav", 0.3f);
			}
		}

		/// <summary>
		/// Function to animate the shop page with tween
		/// </summary>
		public void ShopPageSlideIn()
		{
			// Each element jumps to local y = 20, keeping x and z, and spring-tweens back over
			// simulationTime. The two tabs and the offer button return to buttonsDefaultPos.y, the
			// local y that Start read from the BUTTONS root.
			this.expPageGO.transform.localPosition = new Vector3(this.expPageGO.transform.localPosition.x, 20f, this.expPageGO.transform.localPosition.z);
			iTween.MoveTo(
				this.expPageGO,
				iTween.Hash(
					new object[]{
						"y", this.shopPageDefaultPos.y,
						"islocal", true,
						"time", this.simulationTime,
						"easeType", "spring"

					})
			);

			this.expTabBtn.gameObject.transform.localPosition = new Vector3(this.expTabBtn.gameObject.transform.localPosition.x, 20f, this.expTabBtn.gameObject.transform.localPosition.z);
			iTween.MoveTo(
				this.expTabBtn.gameObject,
				iTween.Hash(
					new object[]{
						"y", this.buttonsDefaultPos.y,
						"islocal", true,
						"time", this.simulationTime,
						"easeType", "spring"

					})
			);

			this.itemsTabBtn.gameObject.transform.localPosition = new Vector3(this.itemsTabBtn.gameObject.transform.localPosition.x, 20f, this.itemsTabBtn.gameObject.transform.localPosition.z);
			iTween.MoveTo(
				this.itemsTabBtn.gameObject,
				iTween.Hash(
					new object[]{
						"y", this.buttonsDefaultPos.y,
						"islocal", true,
						"time", this.simulationTime,
						"easeType", "spring"

					})
			);

			this.offerBtn.transform.localPosition = new Vector3(this.offerBtn.transform.localPosition.x, 20f, this.offerBtn.transform.localPosition.z);
			iTween.MoveTo(
				this.offerBtn,
				iTween.Hash(
					new object[]{
						"y", this.buttonsDefaultPos.y,
						"islocal", true,
						"time", this.simulationTime,
						"easeType", "spring"

					})
			);
		}
		/// <summary>
		/// Switches between the exp page and the items page
		/// </summary>
		private void SetState(eState state)
		{
			// Stored before anything else, because SetUIControlState reads m_state to choose each
			// tab's ON or OFF state.
			this.m_state = state;

			//Items Page Config
			this.itemsPageGO.SetActive(this.m_state == eState.page_items);
			this.SetUIControlState(this.itemsTab.gameObject, this.currentNav != null && this.currentNav.owner == this.itemsTab.gameObject);
			this.itemsTab.GetComponent<UIButtonExtention>().SetHover();
			if (this.m_state == eState.page_items)
			{
				this.itemsTab.GetComponent<UIButtonExtention>().SetHover();
			}
			else
			{
				this.itemsTab.GetComponent<UIButtonExtention>().SetNormal();
			}

			//EXP Page Config
			this.expPageGO.SetActive(this.m_state == eState.page_exp);
			this.SetUIControlState(this.expTab.gameObject, this.currentNav != null && this.currentNav.owner == this.expTab.gameObject);

			if (this.m_state == eState.page_exp)
			{
				this.expTab.GetComponent<UIButtonExtention>().SetHover();
			}
			else
			{
				this.expTab.GetComponent<UIButtonExtention>().SetNormal();
			}

			// Run again after a page change so the greying also covers buttons on the page just
			// shown.
			this.UpdateItemButtonLocks();

			// The offer variant of the panel text is used whenever the offer button is active in
			// the hierarchy; ConfigButtons may have hidden it.
			if (this.m_state == eState.page_exp)
			{
				if (this.offerBtn.activeInHierarchy)
				{
					this.expPanelText.SetActive(false);
					this.expPanelTextOffer.SetActive(true);
				}
				else
				{
					this.expPanelText.SetActive(true);
					this.expPanelTextOffer.SetActive(false);
				}
			}
			else if (this.m_state == eState.page_items)
			{
				if (this.offerBtn.activeInHierarchy)
				{
					this.itemPanelText.SetActive(false);
					this.itemPanelTextOffer.SetActive(true);
				}
				else
				{
					this.itemPanelText.SetActive(true);
					this.itemPanelTextOffer.SetActive(false);
				}
			}
		}

		#region  Action Methods

		/// <summary>
		/// Called on mono OnEnable
		/// Here we subscribe to product purchased events
		/// </summary>
		protected override void OnEnableImpl()
		{
			//Controller INPUT
			RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
			// OK runs OnItemSelect. Cancel and the device back key both run OnControllerBack.
			RRInput_Old.Instance.BindOkEvent(OnItemSelect);
			RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
			RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);

			// Popup open and close save and restore the navigation highlight.
			PopUpController.onPopupOpen += this.OnPopupOpen;
			PopUpController.onPopupDone += this.OnPopupDone;

			// The IAP results from PurchaseItem arrive through these three events.
			SnowboardPluginHandler.productPurchasedDone += productPurchased;
			SnowboardPluginHandler.productPurchasedFailed += productPurchasedFail;
			SnowboardPluginHandler.productPurchaseCanceled += productPurchaseCanceledByUser;

			SnowboardAchievementController.OnAchievementQueueComplete += AchievementUnlocked;

			// Registered here and removed in OnDisableImpl, so the cheat exists only while the
			// shop is enabled.
			SnowboardCheat.AddCheat("ShowIAPErrorPopup", ShowIAPErrorPopup);

			//Video Controller
			if (RRMediationController.INSTANCE != null)
			{
				// Subscribed only when a mediation controller exists. OnDisableImpl removes the
				// same set under the same check.
				RRMediationController.INSTANCE.videoAdReadyEevent += this.HandleVideoAdReady;
				RRMediationController.INSTANCE.videoAdRequestFailedEevent += this.HandleVideoAdFailed;
				RRMediationController.INSTANCE.offerRequestFailedEevent += this.HandleOfferWallFailed;
				RRMediationController.INSTANCE.offerRequestFinishedEevent += this.HandleOfferWallFinished;
				RRMediationController.INSTANCE.videoAdRequestCancelledEvent += MediationController_videoAdRequestCancelledEvent;
				RRMediationController.INSTANCE.getBannerTypeForScene += INSTANCE_getBannerTypeForScene;
				RRMediationController.INSTANCE.pendingRewardReceivedEvent += CheckPendingReward;
			}
		}

		/// <summary>
		/// Called on mono OnDisable
		/// </summary>
		protected override void OnDisableImpl()
		{
			// Input unbinding is skipped while the application is quitting. All the other
			// unsubscriptions still run.
			if (!RRWorldInfo.ApplicationQuitting)
			{
				//Controller INPUT
				RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
				RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
				RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
				RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);
			}

			PopUpController.onPopupOpen -= this.OnPopupOpen;
			PopUpController.onPopupDone -= this.OnPopupDone;

			SnowboardPluginHandler.productPurchasedDone -= productPurchased;
			SnowboardPluginHandler.productPurchasedFailed -= productPurchasedFail;
			SnowboardPluginHandler.productPurchaseCanceled -= productPurchaseCanceledByUser;

			SnowboardAchievementController.OnAchievementQueueComplete -= AchievementUnlocked;

			SnowboardCheat.RemoveCheat("ShowIAPErrorPopup");

			if (RRMediationController.INSTANCE != null)
			{
				RRMediationController.INSTANCE.videoAdReadyEevent -= this.HandleVideoAdReady;
				RRMediationController.INSTANCE.videoAdRequestFailedEevent -= this.HandleVideoAdFailed;
				RRMediationController.INSTANCE.offerRequestFailedEevent -= this.HandleOfferWallFailed;
				RRMediationController.INSTANCE.offerRequestFinishedEevent -= this.HandleOfferWallFinished;
				RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= MediationController_videoAdRequestCancelledEvent;
				RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
				RRMediationController.INSTANCE.pendingRewardReceivedEvent -= CheckPendingReward;
			}

			//just to be sure
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
		}

		/// <summary>
		/// Resolution strings are checked before the TV and large-device checks, in this order. For
		/// example "1024" gives SMART_BANNER even on a TV, and "1136" gives INTERSTITAL. An
		/// unlisted resolution on a TV gives BANNER, and on a large device INTERSTITAL. Anything
		/// else gives BANNER.
		/// </summary>
		private eSceneAdSize INSTANCE_getBannerTypeForScene()
		{
			if (SnowboardConst.GetResolutionText() == "960")
			{
				return eSceneAdSize.BANNER;
			}
			else if (SnowboardConst.GetResolutionText() == "1024")
			{
				return eSceneAdSize.SMART_BANNER;
			}
			else if (SnowboardConst.GetResolutionText() == "1136")
			{
				return eSceneAdSize.INTERSTITAL;
			}
			else if (isTV)
			{
				return eSceneAdSize.BANNER;
			}
			else if (RREtcetera.isLargeDevice())
			{
				return eSceneAdSize.INTERSTITAL;
			}
			return eSceneAdSize.BANNER;
		}

		/// <summary>
		/// Handles the offer wall finished event.
		/// </summary>
		public void HandleOfferWallFinished()
		{
			// Music was stopped in OnShowOfferWall and is restarted here. Any reward the offer
			// wall produced is checked before the banner returns.
			UISoundController.GetInstance().PlayUIMusic(false);
			this.CheckPendingReward();

			if (RRMediationController.IsVaild())
			{
				RRMediationController.INSTANCE.ShowBannerAd();
			}
		}
		/// <summary>
		/// Handles the offer wall failed event.
		/// </summary>
		public void HandleOfferWallFailed()
		{
			PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null, false);
		}

		/// <summary>
		/// The raw achievement value is scaled by GetEXPReward, shown, and then added. With a
		/// profile at 1000 and a scaled gain of 200, the total becomes 1200 at once, and Update's
		/// roll later counts the label from 1000 up to 1200.
		/// </summary>
		private void AchievementUnlocked(int aExpValue)
		{
            expToGain = aExpValue;
            expToGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, expToGain);
            UpdateCashGain(expToGain);
            currentProfile.AddEXP(expToGain);
            expToGain = 0;
		}

		private void ShowIAPErrorPopup()
		{
			PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null, false);
		}

		#endregion

		#region  Configuration Methods

		/// <summary>
		/// Rebuilds the profile header: the name, then the total EXP formatted with "N0" in the
		/// current language's culture, with the gain label hidden. It is called again after the
		/// roll ends and after an unlimited-EXP purchase to show the exact total.
		/// </summary>
		private void ConfigProfile()
		{
			GameObject aGO = null;

			//Profile information
			//Name Field
			aGO = Utils.FindChildByName(this.profileGO, "NAME", false);
			SpriteText aSpriteText = aGO.GetComponent<SpriteText>();
			aSpriteText.Text = string.Format(Language.Get("profile_name_text"), this.currentProfile.GetPlayerName());

			//Exp Field
			aGO = Utils.FindChildByName(this.profileGO, "PTS", false);
			expText = aGO.GetComponent<SpriteText>();
			expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));

			//Exp Field
			aGO = Utils.FindChildByName(this.profileGO, "EXP", false);
			expSubTextExt = aGO.GetComponent<SpriteText>();
			this.expSubTextExt.SendMessage("Hide", true);
		}

		/// <summary>
		/// Updates the profile name text.
		/// </summary>
		/// <param name="nameText">Name text.</param>
		protected override void ChangeNameText(string nameText)
		{
			GameObject aGO = null;

			//Profile information
			//Name Field
			aGO = Utils.FindChildByName(this.profileGO, "NAME", false);
			SpriteText aSpriteText = aGO.GetComponent<SpriteText>();
			aSpriteText.Text = string.Format(Language.Get("profile_name_text"), nameText);
		}

		/// <summary>
		/// Updates the profile exp info.
		/// </summary>
		/// <param name="exp">Exp.</param>
		protected override void UpdateProfileExpInfo(int exp)
		{
			//update player EXP
			this.UpdateCashGain(exp);

			PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty, false);
		}

		/// <summary>
		/// Finds the named child and points its UIButton at a method of this class by name. A
		/// misspelled method name is not caught here.
		/// </summary>
		private UIButton ConfigButton(GameObject root, string buttonName, string methodToInvoke)
		{
			GameObject aGo = Utils.FindChildByName(root, buttonName, false);
			UIButton uiButton = aGo.GetComponent<UIButton>();
			uiButton.scriptWithMethodToInvoke = this;
			uiButton.methodToInvoke = methodToInvoke;

			return uiButton;
		}

		/// <summary>
		/// BTN_PACK_ITEMS_1 to 6 are wired to OnBuyItem1 to 6 in matching order, and their objects
		/// are kept for navigation and greying.
		/// </summary>
		private void ConfigItemsPage()
		{
			UIButton aButton = null;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_1", "OnBuyItem1");
			this.doubleEXPBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_2", "OnBuyItem2");
			this.quadEXPBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_3", "OnBuyItem3");
			this.unlimitedBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_4", "OnBuyItem4");
			this.unlockLocationsBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_5", "OnBuyItem5");
			this.unlockBoardsBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.itemsPageGO, "BTN_PACK_ITEMS_6", "OnBuyItem6");
			this.unlockRidersBtn = aButton.gameObject;
		}

		/// <summary>
		/// BTN_PACK_EXP_1 to 8 are wired to OnBuyExp1 to 8. The eight objects form the two-row EXP
		/// grid that Start links for navigation.
		/// </summary>
		private void ConfigExpPage()
		{
			UIButton aButton = null;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_1", "OnBuyExp1");
			this.poseurBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_2", "OnBuyExp2");
			this.amateurBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_3", "OnBuyExp3");
			this.noviceBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_4", "OnBuyExp4");
			this.semiproBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_5", "OnBuyExp5");
			this.proBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_6", "OnBuyExp6");
			this.masterBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_7", "OnBuyExp7");
			this.legendBtn = aButton.gameObject;

			aButton = this.ConfigButton(this.expPageGO, "BTN_PACK_EXP_8", "OnBuyExp8");
			this.hofBtn = aButton.gameObject;
		}

		#region Rewarded Video Popup

		/// <summary>
		/// On button more exp
		/// </summary>
		private void OnMoreExp()
		{
			// An offer is requested before the reward popup appears, so one may be loading by the
			// time the player chooses. The popup calls OnWatchVideo or OnShowOfferWall by name.
			this.PlaySoundById(UISound.CLICK_SOUND);
			this.CheckLocationPermission();

			if (RRMediationController.INSTANCE != null)
			{
				RRMediationController.INSTANCE.RequestOffer();
			}
			PopUpController.GetInstance().ShowRewardPopup(this, "OnWatchVideo", "OnShowOfferWall");
		}

		/// <summary>
		/// On button video-ad
		/// </summary>
		private void OnWatchVideo()
		{
			//localytics analytics
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// The analytics event is logged even when no mediation controller exists.
			parameters.Add("GetExpBy", "WatchVideo");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), parameters);

			if (RRMediationController.INSTANCE != null)
			{
				// Input stays locked and the activity view is shown while the video loads.
				// ClearVideoInputLock releases the lock after 5 s even if no ready, failed or
				// cancel event has come.
				UIManager.instance.LockInput();
				this.m_wantedToWatch = true;
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10f);
				// An already loaded video goes straight to HandleVideoAdReady, which sees
				// m_wantedToWatch set just above. Otherwise a request is made and the ready event
				// arrives later.
				if (RRMediationController.INSTANCE.IsVideoAdLoaded())
				{
					HandleVideoAdReady();
				}
				else
				{
					RRPlugins.GetInstance().MediationController.RequestRichMedia(true);
				}

				Invoke("ClearVideoInputLock", 5);
			}
		}

		private void ClearVideoInputLock()
		{
			UIManager.instance.ClearInputLock();
		}

		/// <summary>
		/// On button offer wall
		/// </summary>
		private void OnShowOfferWall()
		{
			//localytics analytics
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("GetExpBy", "OfferWall");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), parameters);

			// Music stops before the offer wall opens. HandleOfferWallFinished starts it again.
			UISoundController.GetInstance().StopUIMusic(false);
			if (RRMediationController.INSTANCE != null)
			{
				RRMediationController.INSTANCE.ShowOffer();
			}
		}

		/// <summary>
		/// Handles the video ad ready.
		/// </summary>
		private void HandleVideoAdReady()
		{
			// Ready events only show a video after the player asked for one through OnWatchVideo,
			// one video for each request.
			if (this.m_wantedToWatch && RRPlugins.GetInstance().MediationController != null)
			{
				this.m_wantedToWatch = false;
				// Music stops for the video. HandleUserReward and the cancel handler start it
				// again.
				UISoundController.GetInstance().StopUIMusic(false);
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
				RRPlugins.GetInstance().MediationController.ShowVideoAd();
			}
		}

		/// <summary>
		/// Handles the video ad failed.
		/// </summary>
		private void HandleVideoAdFailed()
		{
			// Events with no pending request are ignored. A pending one is cleared and the lock,
			// music, overlay and banner are restored before the no-video popup.
			if (m_wantedToWatch)
			{
				m_wantedToWatch = false;
				this.ClearVideoInputLock();
				UISoundController.GetInstance().PlayUIMusic(false);
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
				if (RRMediationController.IsVaild())
				{
					RRMediationController.INSTANCE.ShowBannerAd();
				}
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("reward_video_player_novideo"), Language.Get("reward_popup_sessionresults_title"), null, null, false);
			}
		}
		/// <summary>
		/// Give the user the reward
		/// </summary>
		/// <param name="reward"></param>
		protected override void HandleUserReward(int reward)
		{
			UISoundController.GetInstance().PlayUIMusic(false);
			//it is possible to query for this, but lets not make two calls
			SnowboardPlayerProfile currentProfile = (RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile);

			// The reward is scaled by GetEXPReward and cast to int before it is added and shown.
			reward = (int)SnowboardEXPGenerator.GetEXPReward(currentProfile, reward);
			Debug.Log("Received reward of " + reward);
			currentProfile.AddEXP(reward);

			UpdateProfileExpInfo(reward);
			if (RRMediationController.IsVaild())
			{
				RRMediationController.INSTANCE.ShowBannerAd();
			}
		}

		/// <summary>
		/// Handles the video ad request cancelled event.
		/// </summary>
		private void MediationController_videoAdRequestCancelledEvent()
		{
			// A cancelled request gives no popup. It only restores the music, the input lock and
			// the banner.
			UISoundController.GetInstance().PlayUIMusic(false);
			this.ClearVideoInputLock();
			if (RRMediationController.IsVaild())
			{
				RRMediationController.INSTANCE.ShowBannerAd();
			}
		}

		#endregion


		private void OnBuyItem1()
		{
			// Each buy handler has the same shape: if its profile flag marks the product as owned,
			// play the locked sound and stop; otherwise set iapKey and start OnBuy.
			// UpdateItemButtonLocks greys the same buttons under the same flags.
			if (this.currentProfile._bool_prof_p1 || this.currentProfile._bool_prof_v2)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_doubleexp_items_1";
			OnBuy(IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1);
		}

		private void OnBuyItem2()
		{
			if (this.currentProfile._bool_prof_p2)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_quadexp_items_2";
			OnBuy(IAPKeys.ProductKeys.QUAD_EXP_GENERATOR_2);
		}

		private void OnBuyItem3()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_unlimitedexp_items_3";
			OnBuy(IAPKeys.ProductKeys.UNLIMITED_EXP_GENERATOR_3);
		}

		private void OnBuyItem4()
		{
			if (this.currentProfile._bool_prof_f1())
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_unlocklocation_items_4";
			OnBuy(IAPKeys.ProductKeys.PACK_LOCKED_LOCATION_4);
		}

		private void OnBuyItem5()
		{
			if (this.currentProfile._bool_prof_f2())
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_unlockboards_items_5";
			OnBuy(IAPKeys.ProductKeys.PACK_LOCKED_BOARDS_5);
		}

		private void OnBuyItem6()
		{
			if (this.currentProfile._bool_prof_f3())
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_unlockriders_items_6";
			OnBuy(IAPKeys.ProductKeys.PACK_LOCKED_CHARACTER_6);
		}

		private void OnBuyExp1()
		{
			// All eight EXP bundle handlers are gated on _bool_prof_p3, the same flag that blocks
			// item 3. UpdateItemButtonLocks also greys all eight under that flag.
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_poseur_bundle";
			OnBuy(IAPKeys.ProductKeys.POSEUR_GAMER);
		}

		private void OnBuyExp2()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_amateur_bundle";
			OnBuy(IAPKeys.ProductKeys.AMATEUR_RIDER);
		}

		private void OnBuyExp3()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_novice_bundle";
			OnBuy(IAPKeys.ProductKeys.NOVICE_WISE);
		}

		private void OnBuyExp4()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_semipro_bundle";
			OnBuy(IAPKeys.ProductKeys.SEMI_PRO_GOOD);
		}

		private void OnBuyExp5()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_pro_bundle";
			OnBuy(IAPKeys.ProductKeys.PRO_MASTER);
		}

		private void OnBuyExp6()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_master_bundle";
			OnBuy(IAPKeys.ProductKeys.MASTER_SURF);
		}

		private void OnBuyExp7()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_legend_bundle";
			OnBuy(IAPKeys.ProductKeys.LEGEND_RIDER);
		}

		private void OnBuyExp8()
		{
			if (this.currentProfile._bool_prof_p3)
			{
				this.PlaySoundById(UISound.LOCKED_SOUND);
				return;
			}

			this.iapKey = "in_app_popop_halloffame_bundle";
			OnBuy(IAPKeys.ProductKeys.HALL_OF_FAME_WISH);
		}

		private void OnBuy(IAPKeys.ProductKeys bundleKey)
		{
			// The product key is stored before the price lookup, because both the direct path and
			// the OnPurchaseConfirm callback read it from the field.
			this.isConsumable = true;

			this.PlaySoundById(UISound.CLICK_SOUND);

			this.lastSelectedBundel = bundleKey;

			string strPrice = RRPlugins.GetInstance().IAP.GetFormattedPrice(PluginDatabase.Instance.GetProductDefinition(this.lastSelectedBundel).ProductKey);
			// When the plugin returns an empty price string, the purchase starts at once with no
			// confirmation. Otherwise the message is filled with the product name from iapKey and
			// that price.
			if (strPrice == string.Empty)
			{
				this.PurchaseItem(PluginDatabase.Instance.GetProductDefinition(this.lastSelectedBundel).ProductKey);
			}
			else
			{
				string message = string.Format(Language.Get("in_app_popup_desc_purchase_confirm"), Language.Get(this.iapKey), strPrice);
				PopUpController.GetInstance().ShowSmallConfirmPopup(message, Language.Get("track_select_btn_purchase"), this, "OnPurchaseConfirm", null);
			}
		}

		private void OnPurchaseConfirm()
		{
			this.PurchaseItem(PluginDatabase.Instance.GetProductDefinition(this.lastSelectedBundel).ProductKey);
		}

		private void OnExpTab()
		{
			this.PlaySoundById(UISound.CLICK_SOUND);

			this.SetState(eState.page_exp);
		}

		private void OnItemsTab()
		{
			this.PlaySoundById(UISound.CLICK_SOUND);

			this.SetState(eState.page_items);

			// Locks are applied again 0.1 s after the switch to the items page, on top of the pass
			// inside SetState.
			Invoke("UpdateItemButtonLocks", 0.1f);
		}

		private void ConfigButtons()
		{
			//Back button
			UIButton aButton = null;
			// The back button's touch scale is set to 2 × 2 × 1.
			aButton = this.ConfigButton(this.buttonsGO, "BTN_BACK", "OnBack");
			aButton.touchScaleFactor = new Vector3(2, 2, 1);
			backBtn = aButton.gameObject;

			//EXP Tab
			this.expTab = this.buttonsGO.transform.FindChild("TAB_EXP").GetComponent<UIStateToggleBtn>();
			this.expTab.scriptWithMethodToInvoke = this;
			this.expTab.methodToInvoke = "OnExpTab";
			this.expTabBtn = this.buttonsGO.transform.FindChild("TAB_EXP").gameObject;
			// The panel texts are looked up under expPageGO and itemsPageGO, so Start must have
			// found the pages before this runs.
			this.expPanelText = Utils.FindChildByName(this.expPageGO.gameObject, "PANEL_TEXT", false);
			this.expPanelTextOffer = Utils.FindChildByName(this.expPageGO.gameObject, "PANEL_TEXT_OFFER", false);

			//Items Tab
			this.itemsTab = this.buttonsGO.transform.FindChild("TAB_ITEMS").GetComponent<UIStateToggleBtn>();
			this.itemsTab.scriptWithMethodToInvoke = this;
			this.itemsTab.methodToInvoke = "OnItemsTab";
			this.itemsTabBtn = this.buttonsGO.transform.FindChild("TAB_ITEMS").gameObject;
			this.itemPanelText = Utils.FindChildByName(this.itemsPageGO.gameObject, "PANEL_TEXT", false);
			this.itemPanelTextOffer = Utils.FindChildByName(this.itemsPageGO.gameObject, "PANEL_TEXT_OFFER", false);
			// Taken from the items tab only. SetUIControlState applies this one depth to both
			// tabs.
			this.initTabZ = this.itemsTab.transform.localPosition.z;

			//Offer Button
			this.offerBtn = this.buttonsGO.transform.FindChild("BTN_OFFER").gameObject;
			aButton = this.offerBtn.GetComponent<UIButton>();
			aButton.scriptWithMethodToInvoke = this;
			aButton.methodToInvoke = "OnMoreExp";

			// The offer button is hidden when there is no mediation controller or it reports no
			// reward support. Start and SetState then treat a hidden button through
			// activeInHierarchy.
			if (RRMediationController.INSTANCE != null)
			{
				if (!RRMediationController.INSTANCE.HasRewardSupport())
				{
					//Dont show the offer wall
					this.offerBtn.SetActive(false);
				}
			}
			else
			{
				//Dont show the offer wall
				this.offerBtn.SetActive(false);
			}

			// The button is also hidden on the TV platforms these two checks detect, whatever the
			// reward support.
			if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
			{
				this.offerBtn.SetActive(false);
			}
		}

		private void ConfigBuyExp()
		{
		}

		#endregion

		#region  Buy Methods

		public void OnBack()
		{
			this.PlaySoundById(UISound.BACK_SOUND);

			// When the previous scene is the congrats screen, the congrats helper's own previous
			// scene is used, so Back goes past the congrats screen.
			string prevScene = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;
			Debug.Log (prevScene);

			if (prevScene == SnowboardConst.CONGRATS)
			{
				prevScene = SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE;
			}

			// The banner is shown for every destination except the main menu.
			if (RRMediationController.IsVaild() && prevScene != SnowboardConst.MAIN_MENU)
			{
				RRMediationController.INSTANCE.ShowBannerAd();
			}

			StartCoroutine(LoadLevelByName(prevScene, true));
		}

		public void OnContinue()
		{
			Debug.LogWarning("Why continue?");

			this.OnBack();
		}

		/// <summary>
		/// The activity overlay goes up before the request for one unit. CleanUpShop takes it down
		/// again in the success, fail and cancel handlers.
		/// </summary>
		private void PurchaseItem(string productId)
		{
			Debug.Log("Trying to purchase: " + productId);
			ShowBuyOverLay();
			RRPlugins.GetInstance().IAP.PurchaseProduct(productId, 1);
		}

		private void ShowBuyOverLay()
		{
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10f);
		}

		private void CleanUpShop()
		{
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
		}

		private void productPurchased(string productId, int expGain)
		{
			// The event's expGain is stored for UpdateEXPBuy. This method only displays it and
			// does not add it to the profile.
			UIExpGain = expGain;
			CleanUpShop();

			//localytics analytics analytics
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			string productName = string.Empty;

			// Matches productId against each product definition's key to pick an analytics label.
			// An ID that matches none leaves the label empty and falls through every branch below,
			// with only the lock update at the end.
			if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.AMATEUR_RIDER).ProductKey)
			{
				productName = "02_Amateur";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.HALL_OF_FAME_WISH).ProductKey)
			{
				productName = "50_HallOfFame";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.LEGEND_RIDER).ProductKey)
			{
				productName = "25_Legend";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.MASTER_SURF).ProductKey)
			{
				productName = "10_Master";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.NOVICE_WISE).ProductKey)
			{
				productName = "03_Novice";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.POSEUR_GAMER).ProductKey)
			{
				productName = "01_Poseur";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PRO_MASTER).ProductKey)
			{
				productName = "05_Pro";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.SEMI_PRO_GOOD).ProductKey)
			{
				productName = "04_SemiPro";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1).ProductKey)
			{
				productName = "02_DoubleEXPGen";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.QUAD_EXP_GENERATOR_2).ProductKey)
			{
				productName = "10_QuadEXPGen";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLIMITED_EXP_GENERATOR_3).ProductKey)
			{
				productName = "70_UnlimitedEXP";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_LOCATION_4).ProductKey)
			{
				productName = "14_UnlockAllTracks";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_BOARDS_5).ProductKey)
			{
				productName = "20_UnlockAllBoards";
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_CHARACTER_6).ProductKey)
			{
				productName = "10_UnlockAllCharacters";
			}
            
			if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.AMATEUR_RIDER).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.HALL_OF_FAME_WISH).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.LEGEND_RIDER).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.MASTER_SURF).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.NOVICE_WISE).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.POSEUR_GAMER).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PRO_MASTER).ProductKey
				|| productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.SEMI_PRO_GOOD).ProductKey
				)
			{
				// The first EXP bundle ever bought logs two extra events, including the session
				// count before purchase, and sets HasPurchasedFirstBundle. That flag also stops
				// the double-EXP tip in CheckDoubleExpPopup.
				if (!currentProfile.HasPurchasedFirstBundle)
				{
					Dictionary<string, string> firstTimeParams = new Dictionary<string, string>();
					firstTimeParams.Add("FirstTimeEXPPurchase", productName);
					RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_FirstTimeEXPBundlePurchased.ToString(), firstTimeParams);

					Dictionary<string, string> sessionBuyParams = new Dictionary<string, string>();
					sessionBuyParams.Add("SessionsBeforePurchase", currentProfile.TotalSessionsBeforeIAP.ToString());
					RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_SessionsBeforeFirstPurchase.ToString(), sessionBuyParams);

					currentProfile.HasPurchasedFirstBundle = true;
				}

				parameters.Add("EXPBundlePurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_EXPPurchased_NEW.ToString(), parameters);


				UpdateEXPBuy();
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_doubleexp_text"), Language.Get("popup_sucessful_title"), null, null, false);
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.QUAD_EXP_GENERATOR_2).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_quadexp_text"), Language.Get("popup_sucessful_title"), null, null, false);
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLIMITED_EXP_GENERATOR_3).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlimitedexp_text"), Language.Get("popup_sucessful_title"), null, null, false);
				// The profile header is rebuilt after the unlimited-EXP item is bought.
				this.ConfigProfile();
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_LOCATION_4).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				// The three unlock packs call CheckAchievementUnlock by name when their success
				// popup closes.
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlocklocation_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock", false);
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_BOARDS_5).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockboards_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock", false);
			}
			else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.PACK_LOCKED_CHARACTER_6).ProductKey)
			{
				parameters.Add("ItemPurchased", productName);
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), parameters);
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockriders_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock", false);
			}

			// Runs for every product so a just-bought item greys at once.
			this.UpdateItemButtonLocks();
		}

		/// <summary>
		/// Only greys buttons and never restores colour, so a button stays grey until the scene
		/// reloads. _bool_prof_p3 greys the three EXP items and all eight bundles, but not the
		/// unlock packs. Only the three EXP items get their text replaced.
		/// </summary>
		private void UpdateItemButtonLocks()
		{
			if (this.currentProfile._bool_prof_p1)
			{
				UIButtonExtention uiButton0 = this.doubleEXPBtn.GetComponent<UIButtonExtention>();
				uiButton0.SetTextByForce(Language.Get("in_app_doubleexp_items_1_info_disabled"));
				SetItemButtonColor(this.doubleEXPBtn, Color.gray);
			}

			if (this.currentProfile._bool_prof_p2)
			{
				UIButtonExtention uiButton1 = this.quadEXPBtn.GetComponent<UIButtonExtention>();
				uiButton1.SetTextByForce(Language.Get("in_app_quadexp_items_2_info_disabled"));
				SetItemButtonColor(this.quadEXPBtn, Color.gray);
			}

			if (this.currentProfile._bool_prof_p3)
			{
				UIButtonExtention uiButton2 = this.unlimitedBtn.GetComponent<UIButtonExtention>();
				uiButton2.SetTextByForce(Language.Get("in_app_unlimitedexp_items_3_info_disabled"));
				SetItemButtonColor(this.unlimitedBtn, Color.gray);

				SetItemButtonColor(this.poseurBtn, Color.gray);
				SetItemButtonColor(this.amateurBtn, Color.gray);
				SetItemButtonColor(this.noviceBtn, Color.gray);
				SetItemButtonColor(this.semiproBtn, Color.gray);
				SetItemButtonColor(this.proBtn, Color.gray);
				SetItemButtonColor(this.masterBtn, Color.gray);
				SetItemButtonColor(this.legendBtn, Color.gray);
				SetItemButtonColor(this.hofBtn, Color.gray);

				SetItemButtonColor(this.quadEXPBtn, Color.gray);
				SetItemButtonColor(this.doubleEXPBtn, Color.gray);
			}

			if (this.currentProfile._bool_prof_f3())
			{
				SetItemButtonColor(this.unlockRidersBtn, Color.gray);
			}

			if (this.currentProfile._bool_prof_f1())
			{
				SetItemButtonColor(unlockLocationsBtn, Color.gray);
			}

			if (this.currentProfile._bool_prof_f2())
			{
				SetItemButtonColor(unlockBoardsBtn, Color.gray);
			}
		}

		private void SetItemButtonColor(GameObject rootGo, Color col)
		{
			// Tints the button's own renderer material and then the text under it. The button
			// needs children named NORMAL and NORMAL/TITLE, because Transform.Find returns null
			// and .gameObject would then throw.
			UIButton aButton = rootGo.GetComponent<UIButton>();
			aButton.GetComponent<Renderer>().material.color = col;

			GameObject normalGo = rootGo.transform.Find("NORMAL").gameObject;
			GameObject titleGo = normalGo.transform.Find("TITLE").gameObject;
			// NORMAL is switched on just long enough for its text controller to take the colour,
			// then put back in its earlier active state.
			bool isActive = normalGo.activeSelf;
			normalGo.SetActive(true);
			normalGo.GetComponent<RRTextController>().SetColor(col);
			normalGo.SetActive(isActive);

			titleGo.GetComponent<RRTextController>().SetColor(col);
		}

		private void UpdateEXPBuy()
		{
			// The stored purchase gain is shown through the usual gain label and then reset, so it
			// is shown only once.
			UpdateCashGain(UIExpGain);
			UIExpGain = 0;
		}

		private void CheckAchievementUnlock()
		{
			// Every achievement definition is checked against the current profile before the
			// achievement controller's GetAchievement runs.
			foreach (GameObject current in SnowboardGameDatabase.Instance.AchievementDefinitions)
			{
				current.GetComponent<RRAchievement>().IsUnlocked(this.currentProfile);
			}

			SnowboardAchievementController.instance.GetAchievement();
		}

		private void CalculateAchievementEXPGain()
		{
			// Adds each queued value to the current expToGain, then scales the total. For example,
			// [50, 25] with expToGain at 0 gives 75 before GetEXPReward. The list and the counter
			// are then reset.
			for (int i = 0; i < this.expToAdd.Count; i++)
			{
				this.expToGain = this.expToGain + this.expToAdd[i];
			}

			this.expToGain = SnowboardEXPGenerator.GetEXPReward(this.currentProfile, this.expToGain);

			this.expToAdd.Clear();
			this.achievementCount = 0;
		}

		private void productPurchasedFail()
		{
			Debug.Log(GetType().Name + " -->> productPurchasedFail ");

			// The overlay is cleared before the error popup is shown.
			CleanUpShop();

			PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null, false);
		}

		private void productPurchaseCanceledByUser()
		{
			Debug.Log(GetType().Name + " -->> productPurchaseCanceledByUser ");

			// A user cancel only clears the overlay and shows no popup.
			CleanUpShop();
		}

		private void OnControllerBack(ref eInputEvent evt)
		{
			// Acts only on events whose isDirty flag is false.
			if (!evt.isDirty)
			{
				this.OnBack();
			}
		}

		private void OnItemSelect(ref eInputEvent evt)
		{
			// The callback string stored by AddNavButton is sent with Unity's SendMessage, which
			// calls a method of that name, private ones included, on this GameObject's components.
			if (!evt.isDirty && this.CanUseCaurrentNav && this.CanBeActiveNav())
			{
				SendMessage(currentNav.CallBack);
			}
		}

		protected override void SetUIControlState(GameObject target, bool active)
		{
			UIStateToggleBtn toggle = target.GetComponent<UIStateToggleBtn>();

			// Toggle tabs get a composed state. "ON" means the tab's page is the current one and
			// "OFF" means it is not, with "HOVER" added in front when active. On the items page a
			// highlighted items tab gets "HOVERON", and the EXP tab there gets "OFF".
			if (toggle)
			{
				string onState = "OFF";
				if (target.name == "TAB_ITEMS")
				{
					if (m_state == eState.page_items)
						onState = "ON";
				}

				if (target.name == "TAB_EXP")
				{
					if (m_state == eState.page_exp)
						onState = "ON";
				}

				string state = (active ? "HOVER" : string.Empty) + onState;
				toggle.SetToggleState(state);
				// Both tabs' depths are reset on every call: the target tab goes to initTabZ − 0.1
				// and the other to initTabZ. This is based on the target, not on the active flag.
				itemsTab.transform.localPosition = new Vector3(itemsTab.transform.localPosition.x, itemsTab.transform.localPosition.y, target.name == "TAB_ITEMS" ? initTabZ - 0.1f : initTabZ);
				expTab.transform.localPosition = new Vector3(expTab.transform.localPosition.x, expTab.transform.localPosition.y, target.name == "TAB_EXP" ? initTabZ - 0.1f : initTabZ);
			}
			else
				base.SetUIControlState(target, active);
		}

		private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
		{
			if (this.CanUseCaurrentNav && this.CanBeActiveNav() && this.navButtonList.Count > 0)
			{
				UIButtonNavigation newButton = null;

				// From the offer button, Up goes to the tab of the current page. Every other move
				// uses the graph built in Start. With no neighbour in that direction, the
				// highlight stays where it is.
				if (currentNav.CallBack == "OnMoreExp" && direction == RRInput_Old.eInputNavigation.UP)
				{
					if (this.m_state == eState.page_exp)
					{
						newButton = TryUseForNavigation(this.expTabBtn);
					}
					else
					{
						newButton = TryUseForNavigation(this.itemsTabBtn);
					}
				}
				else
				{
					newButton = this.GetNavigationObject(this.currentNav.owner, direction);
				}

				if (newButton != null)
				{
					// The old button's hover is removed before currentNav moves, so only one
					// control shows hover.
					SetUIControlState(this.currentNav.owner, false);
					this.currentNav = newButton;
					SetUIControlState(this.currentNav.owner, true);
				}
			}
		}

		private void OnPopupOpen()
		{
			// The highlight is saved and then cleared while a popup is open. OnPopupDone restores
			// it.
			this.m_lastNav = this.currentNav;
			ItemDeselect();
		}

		private void UpdateCashGain(long amount)
		{
			// The gain replaces any earlier one rather than adding to it, and long is cast to int.
			// Restarting the 3 s timer means a gain of 500 followed by 300 within 3 s shows "+300"
			// and rolls 300.
			this.m_cashGainAmount.Data = (int)amount;

			this.expSubTextExt.Hide(false);
			this.expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), this.m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));

			CancelInvoke("HideCashGain");
			Invoke("HideCashGain", 3f);
		}

		private void HideCashGain()
		{
			// Starts the roll in Update, counting down from the full gain.
			this.isCalculatingEXP = true;
			this.amountToRoll = this.m_cashGainAmount.Data;
		}

		/// <summary>
		/// Roll state: amountToRoll counts down on the label while currentEXP counts up into the
		/// total. Both are reset when the roll ends.
		/// </summary>
		private bool isCalculatingEXP;
		private float amountToRoll;
		private float incrementEXP;
		private float currentEXP;

		private void Update()
		{
			if (this.isCalculatingEXP)
			{
				// The step is per frame, so the roll lasts about SESSION_TIME_ROLLING_TIME seconds
				// at 60 fps. If that constant were 2, a gain of 600 would move 600 / 120 = 5 per
				// frame over 120 frames. A gain of 0 ends the roll on its first frame.
				this.incrementEXP = this.m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60.0f);
				this.amountToRoll -= this.incrementEXP;
				this.currentEXP += this.incrementEXP;
				this.expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), this.amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                // The profile already holds the gain, so the total starts at profileEXP minus the
                // gain and climbs back toward profileEXP.
                this.expText.Text = string.Format(Language.Get("profile_exp_text"), (this.currentProfile.profileEXP - this.m_cashGainAmount.Data + this.currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
				// The gain sound is played on every frame of the roll.
				PlaySoundById(UISound.GAIN_EXP);

				// Float steps can overshoot past zero. Ending the roll with ConfigProfile redraws
				// the exact total and hides the label.
				if (this.amountToRoll <= 0)
				{
					this.amountToRoll = 0;
					this.currentEXP = 0;
					this.incrementEXP = 0;
					this.isCalculatingEXP = false;
					this.expSubTextExt.SendMessage("Hide", true);

					this.ConfigProfile();
				}
			}
		}

		private void OnPopupDone()
		{
			// Only matters with a controller connected: the highlight returns to the button saved
			// in OnPopupOpen, or a new one is found when none was saved.
			if (RRInput_Old.AnyActiveController())
			{
				if (m_lastNav != null)
				{
					this.SetNavBy(m_lastNav.owner);
				}
				else
				{
					FindNextNav();
				}
			}
		}
		#endregion
		#region eState enum

		/// <summary>
		/// The two shop pages. SetState shows one page at a time.
		/// </summary>
		private enum eState
		{
			page_exp,
			page_items
		}

		#endregion
	}
}
