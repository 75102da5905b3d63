/*
 * Describes one track: its texts, game mode, ordering, price and unlock rule, plus a list of
 * objective texts. Whether an objective is done or the track is open is read from a player profile
 * and never stored here.
 */
using System.Linq;

namespace RR_SnowboardGame
{
	public class SnowboardLevelDefinition
	{
		public enum eUnlockType { free, progress_or_purchased, purchased }

		public string ID;
		public string Name;
		public string DescriptionText;
		public eSnowboardGameMode Mode;
		public int Order;
		public int LiteOrder;
		public int Price;
		public eUnlockType UnlockType;
		public string HowToUnlock;
		public string LocalyticName;
		public string GameModePrefab;
		public string SceneName;
		public string LeaderboardGCId;
		public string[] Objectives;

		public string Description(SnowboardPlayerProfile profile)
		{
			return DescriptionText;
		}

		public int GetAchievementCount()
		{
			return Objectives.Length;
		}

		public int GetAchievementUnlockedCount(SnowboardPlayerProfile profile)
		{
			return Enumerable.Range(0, Objectives.Length).Count(i => IsAchievementUnlocked(i, profile));
		}

		public string GetAchievementDescription(int index)
		{
			return Objectives[index];
		}

		public bool IsAchievementUnlocked(int index, SnowboardPlayerProfile profile)
		{
			// An objective counts as done when the profile lists the key ID/index; for example,
			// track_01 with index 2 looks for "track_01/2".
			return profile.completedObjectives.Contains(ID + "/" + index);
		}

		public bool IsUnlocked(SnowboardPlayerProfile profile)
		{
			// A free track is always open. Any other track opens when the profile lists it as
			// purchased, when it is progress_or_purchased and listed as progress-unlocked, or when
			// the profile's _bool_prof_f1 is true.
			return UnlockType == eUnlockType.free
				|| profile.purchasedLevels.Contains(ID)
				|| (UnlockType == eUnlockType.progress_or_purchased && profile.progressUnlockedLevels.Contains(ID))
				|| profile._bool_prof_f1();
		}
	}
}
