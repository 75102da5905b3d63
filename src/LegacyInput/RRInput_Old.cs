/*
 * On each frame, Update first checks whether a controller has just become active, then looks for
 * presses of the four arrows, joystick buttons 0 and 1, and Escape. Each press walks its own
 * handler list from the most recently bound handler to the first. One eInputEvent is made per
 * press and handed by ref down the walk, so a handler that marks it dirty is seen as used by every
 * older handler after it. PopUpController binds its OK, cancel and back handlers while a popup is
 * open and unbinds them on answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RR_SnowboardGame.LegacyInput
{
	/// <summary>
	/// Reads the engine's input each frame and calls the bound handlers, the latest bound first,
	/// so an open popup sees an event before the screen under it.
	/// </summary>
	public class RRInput_Old : RRControllerBase
	{
		public enum eInputNavigation { LEFT, RIGHT, UP, DOWN }

		static RRInput_Old instance;
		/// <summary>Raised when a game controller becomes active.</summary>
		public static event Action onControllerConnected;
		readonly List<RRControllerNavEvent> navigateEvents = new List<RRControllerNavEvent>();
		readonly List<RRControllerEvent> okEvents = new List<RRControllerEvent>();
		readonly List<RRControllerEvent> cancelEvents = new List<RRControllerEvent>();
		readonly List<RRControllerEvent> deviceBackEvents = new List<RRControllerEvent>();
		/// <summary>
		/// Whether a controller was active last frame; onControllerConnected fires only on the
		/// frame that goes from none to some.
		/// </summary>
		bool hadController;

		public static RRInput_Old Instance { get { return Utils.Singleton(ref instance, true); } }

		public static bool AnyActiveController()
		{
			// A joystick counts only when its name is non-empty.
			return Input.GetJoystickNames().Any(n => !string.IsNullOrEmpty(n));
		}

		public void BindNavigateEvent(RRControllerNavEvent handler) { navigateEvents.Add(handler); }
		public void UnbindNavigateEvent(RRControllerNavEvent handler) { navigateEvents.Remove(handler); }
		public void BindOkEvent(RRControllerEvent handler) { okEvents.Add(handler); }
		public void UnbindOkEvent(RRControllerEvent handler) { okEvents.Remove(handler); }
		public void BindCancelEvent(RRControllerEvent handler) { cancelEvents.Add(handler); }
		public void UnbindCancelEvent(RRControllerEvent handler) { cancelEvents.Remove(handler); }
		public void BindDeviceBackEvent(RRControllerEvent handler) { deviceBackEvents.Add(handler); }
		public void UnbindDeviceBackEvent(RRControllerEvent handler) { deviceBackEvents.Remove(handler); }

		void Update()
		{
			if (AnyActiveController() && !hadController)
			{
				onControllerConnected?.Invoke();
			}
			hadController = AnyActiveController();

			Navigate(KeyCode.LeftArrow, eInputNavigation.LEFT);
			Navigate(KeyCode.RightArrow, eInputNavigation.RIGHT);
			Navigate(KeyCode.UpArrow, eInputNavigation.UP);
			Navigate(KeyCode.DownArrow, eInputNavigation.DOWN);
			Fire(KeyCode.JoystickButton0, okEvents);
			Fire(KeyCode.JoystickButton1, cancelEvents);
			Fire(KeyCode.Escape, deviceBackEvents);
		}

		void Navigate(KeyCode key, eInputNavigation direction)
		{
			if (Input.GetKeyDown(key))
			{
				eInputEvent evt = new eInputEvent();
				// ToArray copies the list first, so a handler that unbinds itself during the walk,
				// as an answering popup does, leaves the loop intact.
				foreach (RRControllerNavEvent handler in Enumerable.Reverse(navigateEvents.ToArray()))
				{
					handler(direction, ref evt);
				}
			}
		}

		void Fire(KeyCode key, List<RRControllerEvent> handlers)
		{
			if (Input.GetKeyDown(key))
			{
				eInputEvent evt = new eInputEvent();
				foreach (RRControllerEvent handler in Enumerable.Reverse(handlers.ToArray()))
				{
					handler(ref evt);
				}
			}
		}
	}
}
