/*
 * Passes the engine's internet reachability through unchanged.
 */
using UnityEngine;

namespace RR_GameplayFramework
{
	public static class RRApplication
	{
		public static NetworkReachability internetReachability { get { return Application.internetReachability; } }
	}
}
