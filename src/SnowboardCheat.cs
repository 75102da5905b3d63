using System;
using System.Collections.Generic;

namespace RR_SnowboardGame
{
	public static class SnowboardCheat
	{
		static readonly Dictionary<string, Action> cheats = new Dictionary<string, Action>();

		public static void AddCheat(string name, Action cheat)
		{
			cheats[name] = cheat;
		}

		public static void RemoveCheat(string name)
		{
			cheats.Remove(name);
		}

		/// <summary>Runs the cheat registered under that name; false when there is none.</summary>
		public static bool RunCheat(string name)
		{
			if (!cheats.TryGetValue(name, out Action cheat))
			{
				return false;
			}
			cheat();
			return true;
		}
	}
}
