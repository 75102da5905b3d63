/*
 * Global quality switches; ResetQualityBias sets the bias back to zero.
 */
namespace RR_GameplayFramework
{
	public static class RRQualitySettings
	{
		public static bool UseLowResScene;
		public static float QualityBias;

		public static void ResetQualityBias()
		{
			QualityBias = 0f;
		}
	}
}
