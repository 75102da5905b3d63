// Stand-in for the Unity engine's Resources: text assets, and layouts that lay one GameObject a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>
	/// A layout line: the object's path from the root, the names of its component types, then
	/// optional inactive, pos=X,Y[,Z], size=W,H and text=... (the rest of the line).
	/// </summary>
	public static class Resources
	{
		static Dictionary<string, Type> componentTypes;

		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!File.Exists(file))
			{
				return null;
			}
			if (typeof(T) == typeof(TextAsset))
			{
				return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
			}
			// The layout becomes live objects in the scene at once, whereas Unity's Load returns a
			// prefab asset that appears in the scene only through Instantiate.
			GameObject root = new GameObject(Path.GetFileName(path));
			foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
			{
				LayLine(root, line);
			}
			return root as T;
		}

		static void LayLine(GameObject root, string line)
		{
			int textAt = line.IndexOf(" text=", StringComparison.Ordinal);
			string[] words = (textAt < 0 ? line : line.Substring(0, textAt)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int slash = words[0].LastIndexOf('/');
			GameObject go = new GameObject(words[0].Substring(slash + 1));
			go.transform.parent = slash < 0 ? root.transform : root.transform.Find(words[0].Substring(0, slash));
			foreach (string word in words.Skip(1).Where(w => !w.Contains('=') && w != "inactive"))
			{
				go.AddComponent(ComponentType(word));
			}
			go.SetActive(!words.Contains("inactive"));
			foreach (string word in words.Skip(1).Where(w => w.Contains('=')))
			{
				float[] v = word.Substring(word.IndexOf('=') + 1).Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
				if (word.StartsWith("pos="))
				{
					go.transform.localPosition = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
				}
				else
				{
					Renderer renderer = go.GetComponent<Renderer>();
					if (renderer != null)
					{
						renderer.size = new Vector3(v[0], v[1]);
					}
					go.SendMessage("SetSize", new Vector3(v[0], v[1]), SendMessageOptions.DontRequireReceiver);
				}
			}
			if (textAt >= 0)
			{
				go.SendMessage("SetText", line.Substring(textAt + 6));
			}
		}

		static Type ComponentType(string name)
		{
			if (componentTypes == null)
			{
				componentTypes = new Dictionary<string, Type>();
				foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes))
				{
					if (typeof(Component).IsAssignableFrom(type))
					{
						componentTypes[type.Name] = type;
					}
				}
			}
			return componentTypes[name];
		}

		static IEnumerable<Type> SafeTypes(System.Reflection.Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (System.Reflection.ReflectionTypeLoadException)
			{
				return new Type[0];
			}
		}
	}
}
