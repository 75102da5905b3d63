/*
 * Keeps a player's saved state: experience, name, the current track, rider and board, purchase
 * flags, and lists of bought tracks, progress-unlocked tracks and completed objectives.
 * SnowboardLevelDefinition reads these lists to decide unlocks and objective progress, and
 * SnowboardPluginHandler sets the flags and adds EXP after store purchases.
 */
using System.Collections.Generic;

namespace RR_SnowboardGame
{
	public class SnowboardCharacterProgress
	{
		public int outfitIndex;
	}

	public class SnowboardPlayerProfile
	{
		public long profileEXP;
		public string playerName = "Rider";
		public bool HasPurchasedFirstBundle;
		public int TotalSessionsBeforeIAP;
		public bool _bool_prof_p1;
		public bool _bool_prof_p2;
		public bool _bool_prof_p3;
		public bool _bool_prof_v2;
		public bool _bool_prof_q1;
		public bool _bool_prof_q2;
		public bool _bool_prof_q3;
		public string currentTrack = "track_01";
		public string currentCharacterID = "rider_01";
		public string currentBoardID = "board_01";
		public bool hasShownTrackSelectionHandlerTip;
		public readonly List<string> purchasedLevels = new List<string>();
		/// <summary>
		/// IsUnlocked honours these IDs only for tracks whose unlock type is progress_or_purchased.
		/// </summary>
		public readonly List<string> progressUnlockedLevels = new List<string>();
		/// <summary>Completed objectives, as "trackID/index".</summary>
		public readonly List<string> completedObjectives = new List<string>();
		public readonly List<string> unlockedAchievements = new List<string>();
		/// <summary>
		/// Filled lazily by GetCharacterProgress, with one entry per character ID.
		/// </summary>
		readonly Dictionary<string, SnowboardCharacterProgress> characterProgress = new Dictionary<string, SnowboardCharacterProgress>();

		/// <summary>
		/// Returns _bool_prof_q1, which SnowboardPluginHandler sets on a PACK_LOCKED_LOCATION_4
		/// purchase; IsUnlocked treats it as opening every track.
		/// </summary>
		public bool _bool_prof_f1()
		{
			return _bool_prof_q1;
		}

		public bool _bool_prof_f2()
		{
			return _bool_prof_q2;
		}

		public bool _bool_prof_f3()
		{
			return _bool_prof_q3;
		}

		public void AddEXP(long exp)
		{
			profileEXP += exp;
		}

		/// <summary>
		/// Does nothing while _bool_prof_p3 is set, which a purchase of UNLIMITED_EXP_GENERATOR_3
		/// does, so experience then never drops through this method.
		/// </summary>
		public void RemoveEXP(int exp)
		{
			if (!_bool_prof_p3)
			{
				profileEXP -= exp;
			}
		}

		public string GetPlayerName()
		{
			return playerName;
		}

		public string GetCurrentTrack()
		{
			return currentTrack;
		}

		public void SetCurrentTrack(string trackID)
		{
			currentTrack = trackID;
		}

		public SnowboardLevelDefinition GetCurrentLevelDefinition()
		{
			// The definition is looked up in SnowboardGameDatabase by the stored track ID, so it
			// follows SetCurrentTrack.
			return SnowboardGameDatabase.Instance.GetLevelDefinition(currentTrack);
		}

		public void AddNewLevelPurchase(string trackID)
		{
			// Nothing checks for duplicates, so buying the same track twice adds it twice;
			// Contains checks still work.
			purchasedLevels.Add(trackID);
		}

		public bool GetHasShownTrackSelectionHandlerTip()
		{
			return hasShownTrackSelectionHandlerTip;
		}

		public void SetHasShownTrackSelectionHandlerTip(bool shown)
		{
			hasShownTrackSelectionHandlerTip = shown;
		}

		public string GetCurrentCharacterID()
		{
			return currentCharacterID;
		}

		public string GetCurrentBoardID()
		{
			return currentBoardID;
		}

		/// <summary>
		/// Creates an empty entry the first time an ID is asked for, so the result is never null.
		/// Later calls return that same object, so changes made to it persist.
		/// </summary>
		public SnowboardCharacterProgress GetCharacterProgress(string characterID)
		{
			if (!characterProgress.ContainsKey(characterID))
			{
				characterProgress[characterID] = new SnowboardCharacterProgress();
			}
			return characterProgress[characterID];
		}
	}
}
