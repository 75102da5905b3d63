// Stand-in for the Unity engine's player loop: the frame that runs Start, Update, Invoke and coroutines (resumed a frame on), and a reset for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		class Scheduled
		{
			public MonoBehaviour target;
			public string method;
			public IEnumerator routine;
			public double due;
		}

		static readonly List<Scheduled> scheduled = new List<Scheduled>();

		internal static void Schedule(MonoBehaviour target, string method, IEnumerator routine, float delay)
		{
			Scheduled entry = new Scheduled { target = target, method = method, routine = routine, due = Time.now + delay };
			scheduled.Add(entry);
			if (routine != null)
			{
				Step(entry);
			}
		}

		internal static void Cancel(MonoBehaviour target, string method)
		{
			scheduled.RemoveAll(entry => entry.target == target && entry.method == method);
		}

		static void Step(Scheduled entry)
		{
			scheduled.Remove(entry);
			if (entry.target == null)
			{
				return;
			}
			if (entry.routine == null)
			{
				Messages.Call(entry.target, entry.method, null);
			}
			else if (entry.routine.MoveNext())
			{
				// Whatever was yielded is ignored and the routine resumes in the next frame,
				// unlike Unity, where WaitForSeconds waits its time and deactivating the
				// GameObject stops the routine.
				entry.due = Time.now + 0.001;
				scheduled.Add(entry);
			}
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void RunFrame()
		{
			Time.now += 1.0 / 60.0;
			MonoBehaviour[] behaviours = GameObject.all.ToArray().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour != null && behaviour.enabled && !behaviour.started)
				{
					behaviour.started = true;
					Messages.Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				{
					Messages.Call(behaviour, "Update", null);
				}
			}
			foreach (Scheduled entry in scheduled.Where(entry => entry.due <= Time.now).ToArray())
			{
				if (scheduled.Contains(entry))
				{
					Step(entry);
				}
			}
			Input.touches.Clear();
			Input.keysDown.Clear();
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 60f); i++)
			{
				RunFrame();
			}
		}

		/// <summary>Quits and clears everything, so the next scene starts as a fresh program would.</summary>
		public static void Reset()
		{
			Application.Quit();
			GameObject.all.Clear();
			scheduled.Clear();
			Time.now = 0;
			Input.joystickNames = new string[0];
			Screen.width = 960;
			Screen.height = 640;
			SystemInfo.deviceModel = "PC";
			Application.Reset();
			UIManager.instance = null;
			Android.Permission.granted.Clear();
			RRPlugin.RRPlugins.instance = null;
			RRMediation.RRMediationController.instance = null;
		}
	}

	static class Messages
	{
		/// <summary>Calls a public or non-public instance method by name, as Unity does, and tells if one was found.</summary>
		internal static bool Call(object target, string methodName, object value)
		{
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if (method != null)
				{
					try
					{
						method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
					}
					catch (TargetInvocationException e)
					{
						// Rethrows the method's own exception, so one from Start or Update ends
						// RunFrame and reaches the test, whereas Unity logs it and finishes the
						// frame.
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return true;
				}
			}
			return false;
		}
	}
}
