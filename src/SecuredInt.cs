/*
 * A struct holding a single int in its Data field.
 */
namespace RR_GameplayFramework
{
	public struct SecuredInt
	{
		public int Data;
	}
}
