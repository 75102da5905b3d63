/*
 * Collects the EXP of achievements as RRAchievement.IsUnlocked queues them. GetAchievement sums
 * the queue, clears it and raises OnAchievementQueueComplete once with the total, so 250 and 500
 * give 750; an empty queue raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RR_SnowboardGame
{
	public class SnowboardAchievementController : MonoBehaviour
	{
		static SnowboardAchievementController s_instance;
		public static event Action<int> OnAchievementQueueComplete;
		readonly List<int> queue = new List<int>();

		public static SnowboardAchievementController instance { get { return Utils.Singleton(ref s_instance, true); } }

		public void QueueAchievement(int exp)
		{
			queue.Add(exp);
		}

		/// <summary>Empties the queue and, when it held anything, raises OnAchievementQueueComplete with the total EXP.</summary>
		public void GetAchievement()
		{
			if (queue.Count > 0)
			{
				int total = queue.Sum();
				// Cleared before the event, so EXP queued by a handler starts a new batch.
				queue.Clear();
				OnAchievementQueueComplete?.Invoke(total);
			}
		}
	}
}
