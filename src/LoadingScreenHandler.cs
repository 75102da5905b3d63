namespace RR_SnowboardGame.UI
{
	public static class LoadingScreenHandler
	{
		/// <summary>The scene the loading screen says it loads.</summary>
		public static string LevelToLoad;
	}
}
