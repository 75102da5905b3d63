/*
 * Holds data records for characters with their outfits, and for boards, each carrying an ID or
 * LocalyticName string.
 */
namespace RR_SnowboardGame
{
	public class SnowboardOutfitDefinition
	{
		public string LocalyticName;
	}

	public class SnowboardCharacterDefinition
	{
		public string ID;
		public string LocalyticName;
		public SnowboardOutfitDefinition[] Outfits;
	}

	public class SnowboardBoardDefinition
	{
		public string ID;
		public string LocalyticName;
	}
}
