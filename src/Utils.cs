using System.Collections.Generic;
using UnityEngine;

namespace RR_SnowboardGame
{
	public static class Utils
	{
		/// <summary>
		/// The first descendant with that name, nearest levels first; inactive objects and what
		/// lies under them only when includeInactive.
		/// </summary>
		public static GameObject FindChildByName(GameObject root, string name, bool includeInactive)
		{
			Queue<Transform> open = new Queue<Transform>();
			open.Enqueue(root.transform);
			while (open.Count > 0)
			{
				Transform parent = open.Dequeue();
				for (int i = 0; i < parent.childCount; i++)
				{
					Transform child = parent.GetChild(i);
					if (!includeInactive && !child.gameObject.activeSelf)
					{
						continue;
					}
					if (child.gameObject.name == name)
					{
						return child.gameObject;
					}
					open.Enqueue(child);
				}
			}
			return null;
		}

		/// <summary>The one live instance of a component, made on its own object when there is none.</summary>
		public static T Singleton<T>(ref T instance, bool keepOnLoad) where T : MonoBehaviour
		{
			if (instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				if (keepOnLoad)
				{
					Object.DontDestroyOnLoad(go);
				}
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}
}
