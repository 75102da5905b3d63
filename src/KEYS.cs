/*
 * Analytics event tags, as an enum nested in KEYS, for character selection, main menu, shop and
 * track selection events.
 */
namespace RR_SnowboardGame
{
	public class KEYS
	{
		public enum LocalyticsEventTags
		{
			CharacterSelection_FavoriteBoards,
			CharacterSelection_FavoriteOutfits,
			CharacterSelection_FavoriteRiders,
			GetExpClicked,
			MainMenu_FavoriteGameMode,
			Shop_EXPPurchased_NEW,
			Shop_FirstTimeEXPBundlePurchased,
			Shop_ItemPurchased_NEW,
			Shop_SessionsBeforeFirstPurchase,
			TrackSelection_ButtonClicked,
			TrackSelection_GoToTutorial,
			TrackSelection_GotToShopWhenOutOfMoney,
			TrackSelection_TrackPurchased,
			Tracks_FavouriteTrack,
			Tracks_UserSelections
		}
	}
}
