// Stand-in for the Unity engine's Transform: positions without rotation or scale, parent and children.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			// Keeps localPosition, so the object moves with its new parent, unlike Unity, where
			// setting parent keeps the world position.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
			{
				found = found.children.Find(child => child.gameObject.name == part);
				if (found == null)
				{
					return null;
				}
			}
			return found;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		internal string Path()
		{
			return parentTransform == null ? gameObject.name : parentTransform.Path() + "/" + gameObject.name;
		}
	}
}
