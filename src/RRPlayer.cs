/*
 * A player, local or remote, with an untyped saved profile.
 */
namespace RR_GameplayFramework
{
	public class RRPlayer
	{
		public bool IsRemote;
		public object SavedProfile;
	}
}
