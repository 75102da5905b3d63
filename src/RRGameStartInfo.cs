/*
 * The game mode prefab, and the scenes to load on game over and on quit.
 */
namespace RR_GameplayFramework
{
	public class RRGameStartInfo
	{
		public string GameModePrefab;
		public string GameOverScene;
		public string GameQuitScene;
	}
}
