/*
 * Holds four tracks, one rider with two outfits and one board in fixed lists, and builds three
 * achievement objects under itself in Awake. Lookups search the lists linearly by ID, or by mode
 * and order, and return null when nothing matches. The achievements count unlocked tracks, needing
 * one, two, and all of LevelDefinitions, so the last one follows the size of the track list.
 * SnowboardConst.NextLevelUnlock reads tracks by order from 0 up to the mode's count minus one and
 * compares each track with the one before it.
 */
using System.Collections.Generic;
using System.Linq;
using RR_GameplayFramework;
using UnityEngine;

namespace RR_SnowboardGame
{
	/// <summary>The game's content: tracks, riders, boards and achievements, kept across scene loads.</summary>
	public class SnowboardGameDatabase : MonoBehaviour
	{
		static SnowboardGameDatabase instance;
		public static SnowboardGameDatabase Instance { get { return Utils.Singleton(ref instance, true); } }

		public readonly List<GameObject> AchievementDefinitions = new List<GameObject>();

		/// <summary>
		/// Order and LiteOrder both run 0 to 3, prices 0, 500, 1500 and 3000; track_01 is free,
		/// track_02 and track_03 open by progress or purchase, track_04 only by purchase.
		/// </summary>
		public readonly List<SnowboardLevelDefinition> LevelDefinitions = new List<SnowboardLevelDefinition>
		{
			new SnowboardLevelDefinition { ID = "track_01", Name = "Pine Valley", DescriptionText = "A gentle run through the pines.", Order = 0, LiteOrder = 0, Price = 0,
				UnlockType = SnowboardLevelDefinition.eUnlockType.free, HowToUnlock = "Free to ride.", LocalyticName = "PineValley",
				GameModePrefab = "SnowboardFreerideGame", SceneName = "track_01", LeaderboardGCId = "lb_track_01",
				Objectives = new[] { "Score 5,000 points", "Land a 360", "Grind 3 rails", "Collect 10 coins", "Finish under 2:00" } },
			new SnowboardLevelDefinition { ID = "track_02", Name = "Frozen Lake", DescriptionText = "Wide open ice and big kickers.", Order = 1, LiteOrder = 1, Price = 500,
				UnlockType = SnowboardLevelDefinition.eUnlockType.progress_or_purchased, HowToUnlock = "Complete every objective of Pine Valley, or buy it with EXP.", LocalyticName = "FrozenLake",
				GameModePrefab = "SnowboardFreerideGame", SceneName = "track_02", LeaderboardGCId = "lb_track_02",
				Objectives = new[] { "Score 10,000 points", "Land a 540", "Grind 5 rails", "Collect 20 coins", "Finish under 2:30" } },
			new SnowboardLevelDefinition { ID = "track_03", Name = "Summit Ridge", DescriptionText = "Steep lines off the summit.", Order = 2, LiteOrder = 2, Price = 1500,
				UnlockType = SnowboardLevelDefinition.eUnlockType.progress_or_purchased, HowToUnlock = "Complete every objective of Frozen Lake, or buy it with EXP.", LocalyticName = "SummitRidge",
				GameModePrefab = "SnowboardFreerideGame", SceneName = "track_03", LeaderboardGCId = "lb_track_03",
				Objectives = new[] { "Score 20,000 points", "Land a 720", "Grind 8 rails", "Collect 30 coins", "Finish under 3:00" } },
			new SnowboardLevelDefinition { ID = "track_04", Name = "Night Park", DescriptionText = "The park under the lights.", Order = 3, LiteOrder = 3, Price = 3000,
				UnlockType = SnowboardLevelDefinition.eUnlockType.purchased, HowToUnlock = "Buy it with EXP.", LocalyticName = "NightPark",
				GameModePrefab = "SnowboardFreerideGame", SceneName = "track_04", LeaderboardGCId = "lb_track_04",
				Objectives = new[] { "Score 30,000 points", "Land a 900", "Grind 10 rails", "Collect 40 coins", "Finish under 3:30" } }
		};

		readonly List<SnowboardCharacterDefinition> characters = new List<SnowboardCharacterDefinition>
		{
			new SnowboardCharacterDefinition { ID = "rider_01", LocalyticName = "Kai", Outfits = new[] { new SnowboardOutfitDefinition { LocalyticName = "KaiClassic" }, new SnowboardOutfitDefinition { LocalyticName = "KaiNight" } } }
		};

		readonly List<SnowboardBoardDefinition> boards = new List<SnowboardBoardDefinition>
		{
			new SnowboardBoardDefinition { ID = "board_01", LocalyticName = "Starter" }
		};

		void Awake()
		{
			AddAchievement("ach_first_track", 250, 1);
			AddAchievement("ach_two_tracks", 500, 2);
			// Field initialisers run before Awake, so the count is 4 here and this achievement
			// needs all four tracks unlocked.
			AddAchievement("ach_all_tracks", 1000, LevelDefinitions.Count);
		}

		void AddAchievement(string id, int exp, int tracksUnlocked)
		{
			GameObject go = new GameObject(id);
			// Parented so each achievement object lives under the database object.
			go.transform.parent = transform;
			RRAchievement achievement = go.AddComponent<RRAchievement>();
			achievement.ID = id;
			achievement.EXP = exp;
			achievement.TracksUnlocked = tracksUnlocked;
			// The list keeps the GameObjects; the RRAchievement with ID, EXP and track count is a
			// component on each one.
			AchievementDefinitions.Add(go);
		}

		public SnowboardLevelDefinition GetLevelDefinition(string id)
		{
			return LevelDefinitions.Find(l => l.ID == id);
		}

		public SnowboardLevelDefinition GetOrderedLevelDefinition(int order, eSnowboardGameMode mode, bool lite)
		{
			// With lite false, order 2 matches Summit Ridge when its mode matches; with lite true,
			// LiteOrder is compared instead, which equals Order in every track here.
			return LevelDefinitions.Find(l => l.Mode == mode && (lite ? l.LiteOrder : l.Order) == order);
		}

		public int GetModeLevelCount(eSnowboardGameMode mode)
		{
			// This count bounds the order loop in SnowboardConst.NextLevelUnlock, so the orders of
			// a mode must run without gaps from 0.
			return LevelDefinitions.Count(l => l.Mode == mode);
		}

		public SnowboardCharacterDefinition GetCharacterDefinition(string id)
		{
			return characters.Find(c => c.ID == id);
		}

		public SnowboardBoardDefinition GetBoardDefinition(string id)
		{
			return boards.Find(b => b.ID == id);
		}
	}
}
