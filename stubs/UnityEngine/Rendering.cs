// Stand-in for the Unity engine's Renderer, Material, Camera, audio and runtime permission: no drawing or sound, only the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public Vector3 size;
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	/// <summary>An orthographic camera centred on the origin, one world unit a pixel.</summary>
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
		}
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>The one-shot clips played, for a test to read.</summary>
		public readonly List<string> playedOneShots = new List<string>();

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			playedOneShots.Add(oneShot.name);
		}
	}
}

namespace UnityEngine.Android
{
	/// <summary>The device grants a permission when it is asked.</summary>
	public static class Permission
	{
		public const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
		internal static readonly HashSet<string> granted = new HashSet<string>();

		public static bool HasUserAuthorizedPermission(string permission)
		{
			return granted.Contains(permission);
		}

		public static void RequestUserPermission(string permission)
		{
			Debug.Log("[device] permission asked: " + permission);
			granted.Add(permission);
		}
	}
}
