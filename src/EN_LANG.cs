/*
 * Language keys for the tips title and the locked popup's title and text.
 */
namespace RR_GameServerHooks.Const
{
	public static class EN_LANG
	{
		public const string TIPS_TITLE = "popup_tips_title";
		public const string LOCKED_INFO = "popup_locked_info";
		public const string LOCK_TEXT = "popup_locked_title";
	}
}
