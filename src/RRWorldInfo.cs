/*
 * Holds the players, a network interface and the pending game start in a single instance reached
 * through Instance. GetMainPlayer returns the first player that is not remote, creating one with a
 * new SnowboardPlayerProfile when none exists, so it never returns null. RemoveRemotePlayers keeps
 * the local player.
 */
using System.Collections.Generic;
using RR_SnowboardGame;
using UnityEngine;

namespace RR_GameplayFramework
{
	/// <summary>The players and the game the next game scene starts, kept across scene loads.</summary>
	public class RRWorldInfo : MonoBehaviour
	{
		static RRWorldInfo instance;
		/// <summary>
		/// Host.Open clears this flag; PopUpController.OnDestroy skips unbinding while it is set.
		/// </summary>
		public static bool ApplicationQuitting;
		public object NetworkInterface;
		public RRGameStartInfo PendingGame;
		readonly List<RRPlayer> players = new List<RRPlayer>();

		public static RRWorldInfo Instance { get { return Utils.Singleton(ref instance, true); } }

		public RRPlayer GetMainPlayer()
		{
			RRPlayer main = players.Find(p => !p.IsRemote);
			if (main == null)
			{
				main = new RRPlayer { SavedProfile = new SnowboardPlayerProfile() };
				players.Add(main);
			}
			return main;
		}

		public void ClearNetworkInterface()
		{
			NetworkInterface = null;
		}

		public void SetPendingGame(RRGameStartInfo startInfo)
		{
			PendingGame = startInfo;
		}

		public void RemoveRemotePlayers()
		{
			players.RemoveAll(p => p.IsRemote);
		}
	}
}
