/*
 * Each menu screen subclasses this class. The subclass sets prefabName before Awake loads the
 * resolution-specific prefab, and it overrides the empty virtual hooks. OnEnable and OnDisable
 * pair the subscriptions to the controller-connected and sign-in events with the OnEnableImpl and
 * OnDisableImpl hooks. Popups run one at a time from m_popupQueue, and CheckPendingReward can put
 * a reward grant ahead of them. Focus lives in currentNav and moves only between registered,
 * active controls, while m_navStack saves it when a nested set of controls takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RR_GameplayFramework;
using RR_GameplayFramework.Support;
using RR_SnowboardGame.LegacyInput;
using RRMediation;
using RRPlugin;
using UnityEngine;
using UnityEngine.Android;

namespace RR_SnowboardGame.UI
{
	/// <summary>
	/// The base of the menu screens: lays the screen's layout, runs its queue of popups, and moves
	/// the controller's focus between the registered controls.
	/// </summary>
	public class UIController : MonoBehaviour
	{
		protected string prefabName;
		protected GameObject prefabGO;
		protected bool isTV;
		protected Queue<Action> m_popupQueue = new Queue<Action>();
		protected List<UIButtonNavigation> navButtonList = new List<UIButtonNavigation>();
		protected UIButtonNavigation currentNav;
		/// <summary>
		/// Holds the focus that was current before each PushNavBy; PopNav restores it.
		/// </summary>
		readonly Stack<UIButtonNavigation> m_navStack = new Stack<UIButtonNavigation>();

		public bool IsApplicationFocused { get; private set; } = true;

		public virtual void Awake()
		{
			isTV = RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan();
			// The resource name is prefabName followed by the resolution suffix, so a subclass
			// must set prefabName before this runs.
			prefabGO = Resources.Load<GameObject>(prefabName + SnowboardConst.GetResolutionText());
			prefabGO.transform.parent = transform;
		}

		public virtual void Start()
		{
		}

		void OnEnable()
		{
			// Both events are static, so they are removed in OnDisable; without that, a disabled
			// or destroyed screen would still receive the callbacks.
			RRInput_Old.onControllerConnected += OnGamePadOpen;
			RRGameNetwork.playerAuthenticated += OnPlayerAuthenticated;
			OnEnableImpl();
		}

		void OnDisable()
		{
			RRInput_Old.onControllerConnected -= OnGamePadOpen;
			RRGameNetwork.playerAuthenticated -= OnPlayerAuthenticated;
			OnDisableImpl();
		}

		protected virtual void OnEnableImpl()
		{
		}

		protected virtual void OnDisableImpl()
		{
		}

		void OnApplicationQuit()
		{
			RRWorldInfo.ApplicationQuitting = true;
		}

		void OnApplicationFocus(bool focus)
		{
			IsApplicationFocused = focus;
		}

		void OnPlayerAuthenticated(string playerName)
		{
			ChangeNameText(playerName);
			// Calls the method named playerAuthenticated on every component of this object;
			// DontRequireReceiver keeps this quiet when none has one.
			SendMessage("playerAuthenticated", SendMessageOptions.DontRequireReceiver);
		}

		protected virtual void ChangeNameText(string nameText)
		{
		}

		protected virtual void UpdateProfileExpInfo(int exp)
		{
		}

		#region Popup queue
		/// <summary>
		/// Each popup action has to call NextPopup when it closes for the queue to go on. For
		/// example, with the queue [A, B], the first call runs A, A's close runs B, and B's close
		/// finds the queue empty and calls OnQueueComplete.
		/// </summary>
		protected void NextPopup()
		{
			if (m_popupQueue.Count > 0)
			{
				m_popupQueue.Dequeue()();
			}
			else
			{
				OnQueueComplete();
			}
		}

		protected virtual void OnQueueComplete()
		{
		}

		/// <summary>A reward the ad mediation holds is granted; else the queue goes on.</summary>
		protected void CheckPendingReward()
		{
			// TakePendingReward clears the reward it hands over, so the same reward is granted
			// only once.
			int reward = RRMediationController.IsVaild() ? RRMediationController.INSTANCE.TakePendingReward() : 0;
			if (reward > 0)
			{
				// This branch does not call NextPopup, so an override of HandleUserReward has to
				// resume the queue, or the queue stops here.
				HandleUserReward(reward);
			}
			else
			{
				NextPopup();
			}
		}

		protected virtual void HandleUserReward(int reward)
		{
		}
		#endregion

		#region Controller navigation
		protected void AddNavButton(GameObject owner, GameObject[] left, GameObject[] right, GameObject[] up, GameObject[] down, string callBack)
		{
			// No duplicate check is made, and lookups use the first entry for an owner, so
			// registering an owner again does not replace its neighbours.
			navButtonList.Add(new UIButtonNavigation { owner = owner, left = left, right = right, up = up, down = down, CallBack = callBack });
		}

		protected UIButtonNavigation TryUseForNavigation(GameObject go)
		{
			// A null or inactive object gives null even when it is registered.
			return go != null && go.activeInHierarchy ? navButtonList.Find(n => n.owner == go) : null;
		}

		/// <summary>The first neighbour that way that is registered and active.</summary>
		protected UIButtonNavigation GetNavigationObject(GameObject from, RRInput_Old.eInputNavigation direction)
		{
			UIButtonNavigation nav = navButtonList.Find(n => n.owner == from);
			// Every direction other than LEFT, RIGHT and UP reads the down list, and an
			// unregistered control gives no neighbours.
			GameObject[] neighbours = nav == null ? null
				: direction == RRInput_Old.eInputNavigation.LEFT ? nav.left
				: direction == RRInput_Old.eInputNavigation.RIGHT ? nav.right
				: direction == RRInput_Old.eInputNavigation.UP ? nav.up
				: nav.down;
			// Neighbours are tried in array order; for example, with down = [A, B] and A inactive,
			// B's entry is returned. A null list, or one with no usable neighbour, gives null.
			return (neighbours ?? new GameObject[0]).Select(TryUseForNavigation).FirstOrDefault(n => n != null);
		}

		protected void SetNavBy(GameObject go)
		{
			// An unregistered or inactive target leaves the current focus unchanged; otherwise the
			// old control goes back to NORMAL before the new one shows HOVER.
			UIButtonNavigation nav = TryUseForNavigation(go);
			if (nav != null)
			{
				ItemDeselect();
				currentNav = nav;
				SetUIControlState(go, true);
			}
		}

		protected void FindNextNav()
		{
			// Picks the first active control in registration order.
			UIButtonNavigation nav = navButtonList.Find(n => TryUseForNavigation(n.owner) != null);
			if (nav != null)
			{
				SetNavBy(nav.owner);
			}
		}

		protected void PushNavBy(GameObject go)
		{
			// The current focus is saved even when it is null, and even if the target then cannot
			// take focus.
			m_navStack.Push(currentNav);
			SetNavBy(go);
		}

		protected void PopNav()
		{
			if (m_navStack.Count > 0)
			{
				UIButtonNavigation previous = m_navStack.Pop();
				ItemDeselect();
				// A saved null entry, or a saved control that is now inactive, leaves nothing
				// focused.
				if (previous != null)
				{
					SetNavBy(previous.owner);
				}
			}
		}

		protected void ItemDeselect()
		{
			if (currentNav != null && currentNav.owner != null)
			{
				SetUIControlState(currentNav.owner, false);
			}
			currentNav = null;
		}

		/// <summary>
		/// Controls without a UIButtonExtention stay as they are; subclasses can override this to
		/// show focus in other ways.
		/// </summary>
		protected virtual void SetUIControlState(GameObject target, bool active)
		{
			UIButtonExtention extention = target.GetComponent<UIButtonExtention>();
			if (extention != null)
			{
				if (active)
				{
					extention.SetHover();
				}
				else
				{
					extention.SetNormal();
				}
			}
		}

		protected bool CanUseCaurrentNav
		{
			// The owner may have been destroyed or hidden since it got focus, so all three checks
			// are needed.
			get { return currentNav != null && currentNav.owner != null && currentNav.owner.activeInHierarchy; }
		}

		protected bool CanBeActiveNav()
		{
			// Focus navigation is refused while a popup is open or the UI input is locked.
			return !PopUpController.GetInstance().IsOpen && !UIManager.instance.IsInputLocked();
		}

		protected virtual void OnGamePadOpen()
		{
			FindNextNav();
		}
		#endregion

		protected void PlaySoundById(UISound sound)
		{
			UISoundController.GetInstance().PlaySound(sound);
		}

		protected IEnumerator LoadLevelByName(string scene, bool showLoading)
		{
			// The scene being left is recorded before the load, and the load itself waits one
			// frame; showLoading is not read.
			SnowboardMenuHelper.Instance.KEY_PREV_SCENE = Application.loadedLevelName;
			yield return null;
			Application.LoadLevel(scene);
		}

		protected void CheckLocationPermission()
		{
			// Permission is requested only when it has not already been granted.
			if (!Permission.HasUserAuthorizedPermission(Permission.FineLocation))
			{
				Permission.RequestUserPermission(Permission.FineLocation);
			}
		}

		#region TV
		protected void AdaptTitleForTV()
		{
			// Inactive objects are not searched, so an inactive TITLE_TEXT is not found.
			GameObject title = Utils.FindChildByName(prefabGO, "TITLE_TEXT", false);
			RROverscanHelper.MoveRendererInsideOverscan(UIManager.instance.uiCameras[0].camera, title.GetComponent<Renderer>(), eOverscanAxis.XY);
		}

		protected void AdaptBottomBarForTV()
		{
			// GameObject.Find looks only at active objects, and a path that is not found is
			// skipped.
			foreach (string path in new string[] { "BUTTONS/BTN_BACK", "BUTTONS/BTN_BUY_PTS", "BUTTONS/BTN_PURCHASE", "BUTTONS/BTN_CONTINUE" })
			{
				GameObject go = GameObject.Find(path);
				if (go != null)
				{
					RROverscanHelper.MoveRendererInsideOverscan(UIManager.instance.uiCameras[0].camera, go.GetComponent<Renderer>(), eOverscanAxis.XY);
				}
			}
		}
		#endregion
	}
}
