// The host: plays the engine's part for the two screens. It lays a scene, runs frames, and
// turns a player's commands into taps, swipes, keys and waits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RR_GameplayFramework;
using RR_SnowboardGame;
using RR_SnowboardGame.UI;
using UnityEngine;

namespace Example
{
	public static class Host
	{
		/// <summary>
		/// Scene name for which Lay builds the track selection screen.
		/// </summary>
		public const string TRACK_SELECTION = "track_selection";

		/// <summary>Starts the program on a scene, on a device of that model.</summary>
		public static void Open(string scene, string deviceModel = "PC")
		{
			Engine.Reset();
			RRWorldInfo.ApplicationQuitting = false;
			SystemInfo.deviceModel = deviceModel;
			// Any model starting with "iP" runs as an iPhone; every other model, "PC" included,
			// runs as Android.
			Application.platform = deviceModel.StartsWith("iP") ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
			// Lay is hooked before LoadLevel so that it sees this first load.
			Application.levelLoaded += Lay;
			Application.LoadLevel(scene);
			Engine.RunFrame();
		}

		static void Lay(string scene)
		{
			// Only two scene names get a screen: this constant and SnowboardConst.SKATE_SHOP
			// ("skate_shop"); any other scene loads with nothing laid.
			Type screen = scene == TRACK_SELECTION ? typeof(TrackSelectionHandler) : scene == SnowboardConst.SKATE_SHOP ? typeof(SkateShopHandler) : null;
			if (screen == null)
			{
				Console.WriteLine("scene " + scene + " loaded: not one of the two screens");
				return;
			}
			Console.WriteLine("scene " + scene + " loaded");
			// The UI camera and UIManager come before the screen's handler, and Touch later
			// projects controls through UIManager.instance.uiCameras[0].
			new GameObject("UI_Camera").AddComponent<Camera>().gameObject.AddComponent<UIManager>();
			new GameObject(screen.Name).AddComponent(screen);
		}

		public static void Execute(string line)
		{
			// Runs of spaces give no empty words, so "tap    A" reads as "tap" and "A"; a blank
			// line does nothing.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}
			switch (words[0])
			{
				case "tap": Report(Tap(words[1]), words[1]); break;
				case "swipe": Report(Swipe(words[1], Number(words[2]), Number(words[3])), words[1]); break;
				case "doubletap": DoubleTap(Number(words[1]), Number(words[2])); break;
				case "pad": Pad(); break;
				// The key name is matched ignoring case, so "escape" gives KeyCode.Escape.
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
				// Any word but "on" makes the network unreachable.
				case "network": Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; break;
				case "cheat": if (!SnowboardCheat.RunCheat(words[1])) Console.WriteLine("no cheat " + words[1]); break;
				case "wait": Engine.Run(Number(words[1])); break;
				case "show": Console.Write(Show()); break;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}

		static float Number(string text)
		{
			// Invariant culture, so "1.5" reads as one and a half whatever the machine's locale.
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		static void Report(bool? accepted, string path)
		{
			// An accepted input prints nothing; only a missing or refusing control is reported.
			if (accepted == null)
			{
				Console.WriteLine("no control at " + path);
			}
			else if (accepted == false)
			{
				Console.WriteLine("refused: " + path);
			}
		}

		/// <summary>A finger's tap on the control at path; null when there is none, false when refused.</summary>
		public static bool? Tap(string path)
		{
			return Touch(path, POINTER_INFO.INPUT_EVENT.TAP, 0f, 0f);
		}

		/// <summary>A drag across the control at path, released dx, dy from where it began.</summary>
		public static bool? Swipe(string path, float dx, float dy)
		{
			return Touch(path, POINTER_INFO.INPUT_EVENT.RELEASE, dx, dy);
		}

		static bool? Touch(string path, POINTER_INFO.INPUT_EVENT evt, float dx, float dy)
		{
			// Null when nothing is at the path or the object has no AutoSpriteControlBase; the ?.
			// keeps a missing object from throwing.
			AutoSpriteControlBase control = GameObject.Find(path)?.GetComponent<AutoSpriteControlBase>();
			if (control == null)
			{
				return null;
			}
			// The control's centre is projected through the first UI camera, so the input lands at
			// its screen position.
			Vector3 at = UIManager.instance.uiCameras[0].camera.WorldToScreenPoint(control.GetCenterPoint());
			// devicePos is the start moved by dx, dy: "swipe X 120 0" releases 120 px right of
			// where it began, while a tap passes 0, 0 and both positions match.
			bool accepted = control.OnInput(new POINTER_INFO { evt = evt, origPos = at, devicePos = at + new Vector3(dx, dy) });
			Engine.RunFrame();
			return accepted;
		}

		/// <summary>A double tap at a screen point (0,0 is the bottom left).</summary>
		public static void DoubleTap(float x, float y)
		{
			// The touch is queued before the frame runs, so the frame's code sees a double tap at
			// that point.
			Input.touches.Add(new UnityEngine.Touch { position = new Vector3(x, y), tapCount = 2 });
			Engine.RunFrame();
		}

		public static void Pad()
		{
			// A non-empty joystick name is what RRInput_Old.AnyActiveController looks for, so
			// onControllerConnected fires on the first frame that sees it.
			Input.joystickNames = new[] { "Gamepad" };
			Engine.RunFrame();
		}

		public static void Key(KeyCode key)
		{
			// The key is added before the frame runs; Escape reaches the device back handlers
			// bound on RRInput_Old.
			Input.keysDown.Add(key);
			Engine.RunFrame();
		}

		/// <summary>Every active object with what it shows: texts not hidden, toggle states, hidden, disabled or greyed controls, where it is drawn.</summary>
		public static string Show()
		{
			List<string> lines = new List<string>();
			// The walk starts only at root objects; Describe reaches the children.
			foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null))
			{
				Describe(root, 0, lines);
			}
			return string.Join("\n", lines) + "\n";
		}

		static void Describe(GameObject go, int depth, List<string> lines)
		{
			// An inactive object hides its whole subtree, active children included.
			if (!go.activeSelf)
			{
				return;
			}
			// Children are described first into their own list so the parent can tell whether
			// anything below it will print.
			List<string> below = new List<string>();
			for (int i = 0; i < go.transform.childCount; i++)
			{
				Describe(go.transform.GetChild(i).gameObject, depth + 1, below);
			}
			string what = string.Empty;
			SpriteText text = go.GetComponent<SpriteText>();
			// Hidden or empty texts are left out.
			if (text != null && !text.IsHidden() && text.Text.Length > 0)
			{
				what += " \"" + text.Text + "\"" + (text.color == Color.gray ? " (grey)" : string.Empty);
			}
			AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
			if (control is UIStateToggleBtn toggle)
			{
				what += " [" + toggle.StateName + "]";
			}
			// When a control is both hidden and disabled, only [hidden] is shown.
			if (control != null && (control.IsHidden() || !control.controlIsEnabled))
			{
				what += control.IsHidden() ? " [hidden]" : " [disabled]";
			}
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null)
			{
				what += " @" + go.transform.position.x + "," + go.transform.position.y + (renderer.material.color == Color.gray ? " (grey)" : string.Empty);
			}
			// An object with nothing to show and no printed descendants is dropped; a bare
			// container above a printed child still gets a name line, indented two spaces per
			// depth.
			if (what.Length > 0 || below.Count > 0)
			{
				lines.Add(new string(' ', depth * 2) + go.name + what);
				lines.AddRange(below);
			}
		}
	}
}
