/*
 * Enumerations for game state, app edition, game mode and the UI sound names.
 */
namespace RR_SnowboardGame
{
	public enum GameState { UI }

	public enum eAppType { Full, Lite }

	public enum eSnowboardGameMode { Freeride, Tutorial }

	public enum UISound { CLICK_SOUND, BACK_SOUND, CONTINUE_SOUND, LOCKED_SOUND, CHANGE_SELECTION_SOUND, PURCHASE_CONFIRM, GAIN_EXP }
}
