/*
 * Each popup is built from the POPUP resource: title and body are filled, the price line shows
 * only for a positive price, and only the buttons named in the call are active. Every public Show
 * variant funnels into the private Show, which queues the request as a closure while another popup
 * is open; Answer closes the current popup, calls the target's method, then runs the next queued
 * request. While a popup is open, its handlers stay bound on RRInput_Old; Answer, or OnDestroy
 * when not quitting, unbinds them.
 */
using System;
using System.Collections.Generic;
using RR_GameplayFramework;
using RR_SnowboardGame.LegacyInput;
using RRMediation;
using UnityEngine;

namespace RR_SnowboardGame.UI
{
	/// <summary>
	/// Shows one popup at a time from the POPUP layout; one asked for while another is open waits
	/// its turn. A button closes it, calls the target's method by name and raises onPopupDone. The
	/// controller's OK presses the first button; cancel and the device's back key press the last
	/// one, unless the popup is not cancelable.
	/// </summary>
	public class PopUpController : MonoBehaviour
	{
		static PopUpController instance;
		public static event Action onPopupOpen;
		public static event Action onPopupDone;
		/// <summary>
		/// Each entry re-calls Show with the arguments of a request made while busy.
		/// </summary>
		readonly Queue<Action> waiting = new Queue<Action>();
		/// <summary>
		/// Non-null exactly while a popup is shown; IsOpen reads it.
		/// </summary>
		GameObject popupGO;
		MonoBehaviour target;
		string okMethod;
		string cancelMethod;
		bool cancelable;

		public static PopUpController GetInstance()
		{
			return Utils.Singleton(ref instance, false);
		}

		public bool IsOpen { get { return popupGO != null; } }

		public void ShowSmallInfoPopup(string text, string title, MonoBehaviour target = null, string callback = null, bool cancelable = true)
		{
			Show(title, text, 0, target, cancelable, "BTN_OK", callback);
		}

		public void ShowSmallConfirmPopup(string text, string title, MonoBehaviour target, string yes, string no)
		{
			Show(title, text, 0, target, true, "BTN_YES", yes, "BTN_NO", no);
		}

		public void ShowLargeYesNoPopup(string text, string title, MonoBehaviour target, string yes, string no = null, bool showPrice = false, int price = 0)
		{
			// Without showPrice, the price passed on is 0, which hides the price line.
			Show(title, text, showPrice ? price : 0, target, true, "BTN_YES", yes, "BTN_NO", no);
		}

		public void ShowLargeInfoPopup(string text, string title, MonoBehaviour target = null)
		{
			Show(title, text, 0, target, true, "BTN_OK", null);
		}

		public void ShowRewardPopup(MonoBehaviour target, string video, string offer)
		{
			// The description's placeholder takes the reward amount; BTN_CLOSE maps to no method,
			// so closing only raises onPopupDone.
			Show(Language.Get("reward_popup_title"), string.Format(Language.Get("reward_popup_desc"), RRMediationController.INSTANCE.RewardAmount),
				0, target, true, "BTN_VIDEO", video, "BTN_OFFER", offer, "BTN_CLOSE", null);
		}

		public void ShowPurchaseMoney(MonoBehaviour target, string yes, string no, int price)
		{
			Show(Language.Get("popup_purchase_money_title"), Language.Get("popup_purchase_money_text"), price, target, true, "BTN_YES", yes, "BTN_NO", no);
		}

		/// <summary>buttonsAndMethods: each button's name, then the target's method it calls.</summary>
		void Show(string title, string text, int price, MonoBehaviour target, bool cancelable, params string[] buttonsAndMethods)
		{
			if (IsOpen)
			{
				waiting.Enqueue(() => Show(title, text, price, target, cancelable, buttonsAndMethods));
				return;
			}
			popupGO = Resources.Load<GameObject>("POPUP");
			popupGO.transform.parent = transform;
			Utils.FindChildByName(popupGO, "TITLE_TEXT", false).GetComponent<SpriteText>().Text = title;
			Utils.FindChildByName(popupGO, "BODY_TEXT", false).GetComponent<SpriteText>().Text = text;
			GameObject priceGO = Utils.FindChildByName(popupGO, "PRICE_TEXT", false);
			// N0 in en-US puts in thousands separators, so 12500 shows as "12,500".
			priceGO.GetComponent<SpriteText>().Text = string.Format(Language.Get("char_selection_btn_cost_exp"), price.ToString("N0", Language.GetCultureForCurrentLanguage()));
			priceGO.SetActive(price > 0);
			foreach (string name in new[] { "BTN_OK", "BTN_YES", "BTN_NO", "BTN_VIDEO", "BTN_OFFER", "BTN_CLOSE" })
			{
				// The method is the element after the button's name; for ("BTN_YES", "Buy",
				// "BTN_NO", null), BTN_YES is at 0 and calls "Buy", BTN_NO is at 2 and calls
				// nothing.
				int at = Array.IndexOf(buttonsAndMethods, name);
				GameObject button = Utils.FindChildByName(popupGO, name, false);
				button.SetActive(at >= 0);
				if (at >= 0)
				{
					string method = buttonsAndMethods[at + 1];
					// Only a TAP answers; other pointer events on the button are ignored.
					button.GetComponent<UIButton>().SetInputDelegate((ref POINTER_INFO ptr) =>
					{
						if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
						{
							Answer(method);
						}
					});
				}
			}
			this.target = target;
			this.cancelable = cancelable;
			// OK takes the first button's method and cancel the last one's: for the reward popup,
			// OK plays the video and cancel closes.
			okMethod = buttonsAndMethods[1];
			cancelMethod = buttonsAndMethods[buttonsAndMethods.Length - 1];
			// Bound last, once this popup's methods and cancelable flag are set.
			RRInput_Old.Instance.BindOkEvent(OnControllerOk);
			RRInput_Old.Instance.BindCancelEvent(OnControllerCancel);
			RRInput_Old.Instance.BindDeviceBackEvent(OnControllerCancel);
			onPopupOpen?.Invoke();
		}

		void Unbind()
		{
			RRInput_Old.Instance.UnbindOkEvent(OnControllerOk);
			RRInput_Old.Instance.UnbindCancelEvent(OnControllerCancel);
			RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerCancel);
		}

		void OnDestroy()
		{
			// A popup still open when destroyed removes its handlers, except while the application
			// is quitting.
			if (IsOpen && !RRWorldInfo.ApplicationQuitting)
			{
				Unbind();
			}
		}

		void Answer(string method)
		{
			// Handlers are unbound and popupGO cleared before the callback, so a popup opened from
			// the callback shows at once and binds its own handlers.
			Unbind();
			Destroy(popupGO);
			popupGO = null;
			if (!string.IsNullOrEmpty(method) && target != null)
			{
				target.SendMessage(method);
			}
			onPopupDone?.Invoke();
			// If the callback opened a popup, the queue waits for that one's answer.
			if (!IsOpen && waiting.Count > 0)
			{
				waiting.Dequeue()();
			}
		}

		void OnControllerOk(ref eInputEvent evt)
		{
			// The first popup handler marks the event dirty even while input is locked, so older
			// handlers, such as the screen under it, skip it.
			if (!evt.isDirty)
			{
				evt.isDirty = true;
				if (!UIManager.instance.IsInputLocked())
				{
					Answer(okMethod);
				}
			}
		}

		void OnControllerCancel(ref eInputEvent evt)
		{
			if (!evt.isDirty)
			{
				evt.isDirty = true;
				if (cancelable && !UIManager.instance.IsInputLocked())
				{
					Answer(cancelMethod);
				}
			}
		}
	}
}
