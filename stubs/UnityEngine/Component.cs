// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: lifecycle messages, Invoke and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so setting it sends neither OnEnable nor OnDisable, unlike
		/// Unity, where changing enabled on an active object sends them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake", null);
			}
			if (enabled && !destroyed)
			{
				Messages.Call(this, "OnEnable", null);
			}
		}

		internal void Sleep(bool wasActive)
		{
			if (wasActive && enabled)
			{
				Messages.Call(this, "OnDisable", null);
			}
			if (awoken)
			{
				Messages.Call(this, "OnDestroy", null);
			}
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, null, time);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.Cancel(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Schedule(this, null, routine, 0f);
			return new Coroutine();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Coroutine
	{
	}
}
