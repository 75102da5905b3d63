namespace RR_SnowboardGame
{
	public static class SnowboardEXPGenerator
	{
		/// <summary>The raw EXP times the owned generator: quad 4, double 2, else 1.</summary>
		public static long GetEXPReward(SnowboardPlayerProfile profile, long exp)
		{
			if (profile._bool_prof_p2)
			{
				return exp * 4;
			}
			if (profile._bool_prof_p1 || profile._bool_prof_v2)
			{
				return exp * 2;
			}
			return exp;
		}
	}
}
