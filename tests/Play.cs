/*
 * Helpers for the tests: Open takes the host to the main menu, fixes the game mode, app type and
 * low-res flag, lets the caller edit the main player's profile, then loads the scene and runs one
 * frame; the others read the scene back through GameObject.Find paths, the plugin log and the
 * names of played one-shot sounds. Tests run one at a time, since the engine stub keeps objects,
 * schedule and clock in static state.
 */
using System;
using System.Linq;
using Example;
using RR_GameplayFramework;
using RR_SnowboardGame;
using RRPlugin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Opens a screen through the host, as a player arriving from the main menu, on a fresh profile.</summary>
	static class Play
	{
		public static SnowboardPlayerProfile Profile { get { return RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile; } }

		public static void Open(string scene, Action<SnowboardPlayerProfile> prepare = null, string deviceModel = "PC")
		{
			Host.Open(SnowboardConst.MAIN_MENU, deviceModel);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freeride;
			SnowboardConst.APP_TYPE = eAppType.Full;
			RRQualitySettings.UseLowResScene = false;
			// The profile is changed before the scene loads, so the scene's first Start already
			// sees the change.
			prepare?.Invoke(Profile);
			Application.LoadLevel(scene);
			Engine.RunFrame();
		}

		public static string Text(string path)
		{
			SpriteText text = GameObject.Find(path).GetComponent<SpriteText>();
			return text.IsHidden() ? null : text.Text;
		}

		public static bool Said(string line)
		{
			return RRPlugins.GetInstance().Log.Exists(l => l.Contains(line));
		}

		public static void Tap(string path)
		{
			Assert.True(Host.Tap(path), "tap " + path);
		}

		public static bool Shown(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>The control whose HOVER look the controller's focus has turned on.</summary>
		public static string Focused()
		{
			// Single throws unless exactly one active object is named HOVER.
			return UnityEngine.Object.FindObjectsOfType<GameObject>().Single(go => go.name == "HOVER").transform.parent.name;
		}

		public static bool Played(UISound sound)
		{
			return UISoundController.GetInstance().effects.playedOneShots.Contains(sound.ToString());
		}

		public static void CompleteObjectives(SnowboardPlayerProfile profile, string trackID)
		{
			for (int i = 0; i < 5; i++)
			{
				profile.completedObjectives.Add(trackID + "/" + i);
			}
		}
	}
}
