/*
 * Lists the game types; Singleplayer is its only value.
 */
namespace RR_FusionSockets
{
	public enum eGameType { Singleplayer }
}
