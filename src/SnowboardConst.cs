using System;
using RR_FusionSockets;
using UnityEngine;

namespace RR_SnowboardGame
{
	public static class SnowboardConst
	{
		public static GameState GAME_STATE = GameState.UI;
		public static eGameType GAME_TYPE = eGameType.Singleplayer;
		public static eSnowboardGameMode GAME_MODE = eSnowboardGameMode.Freeride;
		public static eSnowboardGameMode PRE_TUTORIAL_GAME_MODE = eSnowboardGameMode.Freeride;
		public static eAppType APP_TYPE = eAppType.Full;
		public static readonly Vector3 BACK_CONTINUE_BUTTON_SCALE = new Vector3(2f, 2f, 1f);
		public static readonly Vector3 PURCHASE_BUTTON_SCALE = new Vector3(1.5f, 1.5f, 1f);
		public const string CHARA_MOD = "chara_mod";
		public const string CONGRATS = "congrats";
		public const string MAIN_MENU = "main_menu";
		public const string SKATE_SHOP = "skate_shop";
		/// <summary>How far, in pixels, a drag must go to change the track.</summary>
		public const float LONG_SWIPE_DX = 100f;
		/// <summary>Seconds an EXP gain takes to roll into the total.</summary>
		public const float SESSION_TIME_ROLLING_TIME = 2f;

		/// <summary>The layout set for the screen's shape: 3:2 "960", 4:3 "1024", 16:9 "1136".</summary>
		public static string GetResolutionText()
		{
			float aspect = (float)Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height);
			if (aspect < 1.42f)
			{
				return "1024";
			}
			return aspect < 1.62f ? "960" : "1136";
		}

		/// <summary>
		/// A progress track whose previous track has every objective done becomes unlocked, and the
		/// track selection helper is told of it.
		/// </summary>
		public static void NextLevelUnlock(SnowboardPlayerProfile profile, eSnowboardGameMode mode)
		{
			SnowboardGameDatabase database = SnowboardGameDatabase.Instance;
			for (int order = 1; order < database.GetModeLevelCount(mode); order++)
			{
				SnowboardLevelDefinition level = database.GetOrderedLevelDefinition(order, mode, false);
				SnowboardLevelDefinition previous = database.GetOrderedLevelDefinition(order - 1, mode, false);
				if (level.UnlockType == SnowboardLevelDefinition.eUnlockType.progress_or_purchased && !level.IsUnlocked(profile)
					&& previous.GetAchievementUnlockedCount(profile) == previous.GetAchievementCount())
				{
					profile.progressUnlockedLevels.Add(level.ID);
					SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.SESSION_HAS_NEW_TRACK = true;
					SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.NEW_UNLOCKED_TRACK = level.ID;
				}
			}
		}
	}
}
