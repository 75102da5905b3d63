// Stand-in for the Unity engine's GameObject: components, activation, messages by name and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		bool active = true;

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			all.Add(this);
		}

		public static GameObject Find(string path)
		{
			return all.FirstOrDefault(go => go.activeInHierarchy && ("/" + go.transform.Path()).EndsWith("/" + path));
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			active = value;
			if (wasActive != activeInHierarchy)
			{
				Activate(activeInHierarchy);
			}
		}

		void Activate(bool nowActive)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				if (nowActive)
				{
					behaviour.Wake();
				}
				else if (behaviour.enabled)
				{
					Messages.Call(behaviour, "OnDisable", null);
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.Activate(nowActive);
				}
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy)
			{
				behaviour.Wake();
			}
			return component;
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			// Copied once, so renaming the GameObject later leaves its components' names behind,
			// unlike Unity, where a component's name is always its GameObject's.
			component.name = name;
			components.Add(component);
		}

		internal void RemoveComponent(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				behaviour.Sleep(activeInHierarchy);
			}
			component.destroyed = true;
			components.Remove(component);
		}

		/// <summary>
		/// Destroys at once, children first, while Unity waits for the end of the frame.
		/// </summary>
		internal void DestroyTree()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
			bool wasActive = activeInHierarchy;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.Sleep(wasActive);
			}
			foreach (Component component in components)
			{
				component.destroyed = true;
			}
			transform.parent = null;
			destroyed = true;
			all.Remove(this);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				received |= Messages.Call(behaviour, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, options);
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.BroadcastMessage(methodName, value, options);
				}
			}
		}
	}
}
