using System;

namespace RR_SnowboardGame.UI
{
	/// <summary>The tutorial's in-game hints tell the menus when they open and close.</summary>
	public static class TutorialHandler
	{
		public static event Action onTutorialOpen;
		public static event Action onTutorialDone;
	}
}
