// Stand-in for the Unity engine's Application, Time, Screen, SystemInfo, Debug and Input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName = "";
		public static RuntimePlatform platform;
		public static NetworkReachability internetReachability;
		/// <summary>Tells the host which scene to lay.</summary>
		public static event Action<string> levelLoaded;

		/// <summary>
		/// This stub loads at once: it destroys the unkept root objects and sets loadedLevelName
		/// before returning. Unity loads the new scene only in the next frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.transform.parent == null && !go.keptOnLoad)
				{
					Object.Destroy(go);
				}
			}
			loadedLevelName = name;
			levelLoaded?.Invoke(name);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in GameObject.all.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
			{
				Messages.Call(behaviour, "OnApplicationQuit", null);
			}
			foreach (GameObject go in GameObject.all.ToArray())
			{
				Object.Destroy(go);
			}
		}

		internal static void Reset()
		{
			loadedLevelName = "";
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			levelLoaded = null;
		}
	}

	public static class Time
	{
		internal static double now;
	}

	public static class Screen
	{
		/// <summary>
		/// This stub fixes the screen size at 960 by 640, unlike Unity, which reports the actual
		/// screen size.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("error: " + message);
		}
	}

	public struct Touch
	{
		public Vector3 position;
		public int tapCount;
	}

	/// <summary>The host or a test fills the input of the next frame; the frame clears it.</summary>
	public static class Input
	{
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static string[] joystickNames = new string[0];

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static string[] GetJoystickNames()
		{
			return joystickNames;
		}
	}
}
