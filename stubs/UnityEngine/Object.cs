// Stand-in for the Unity engine's Object: a name, destruction, and Unity's null test for destroyed objects.
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.DestroyTree();
			}
			else if (obj is Component component)
			{
				component.gameObject.RemoveComponent(component);
			}
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		/// <summary>Every live object of that type on an active GameObject.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
