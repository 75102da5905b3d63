using UnityEngine;

namespace RR_SnowboardGame
{
	/// <summary>The menus' music and one-shot sounds, kept across scene loads.</summary>
	public class UISoundController : MonoBehaviour
	{
		static UISoundController instance;
		public AudioSource music;
		public AudioSource effects;

		public static UISoundController GetInstance()
		{
			return Utils.Singleton(ref instance, true);
		}

		void Awake()
		{
			music = gameObject.AddComponent<AudioSource>();
			music.Play();
			effects = gameObject.AddComponent<AudioSource>();
		}

		public void PlaySound(UISound sound)
		{
			effects.PlayOneShot(AudioClip.Create(sound.ToString(), 1, 1, 44100, false));
		}

		/// <summary>Starts the music unless it plays; restart starts it again from the top.</summary>
		public void PlayUIMusic(bool restart)
		{
			if (restart || !music.isPlaying)
			{
				music.Play();
			}
		}

		public void StopUIMusic(bool immediate)
		{
			music.Stop();
		}
	}
}
