using System.Linq;
using RR_SnowboardGame;
using UnityEngine;

namespace RR_GameplayFramework
{
	/// <summary>An achievement met once enough tracks are unlocked.</summary>
	public class RRAchievement : MonoBehaviour
	{
		public string ID;
		public int EXP;
		public int TracksUnlocked;

		/// <summary>The first time the condition holds, it is recorded and its EXP queued.</summary>
		public bool IsUnlocked(SnowboardPlayerProfile profile)
		{
			if (profile.unlockedAchievements.Contains(ID))
			{
				return true;
			}
			if (SnowboardGameDatabase.Instance.LevelDefinitions.Count(l => l.IsUnlocked(profile)) < TracksUnlocked)
			{
				return false;
			}
			profile.unlockedAchievements.Add(ID);
			SnowboardAchievementController.instance.QueueAchievement(EXP);
			return true;
		}
	}
}
