/*
 * Lists the axes for moving a renderer inside the overscan area; UIController passes XY.
 */
namespace RR_GameplayFramework.Support
{
	public enum eOverscanAxis { X, Y, XY }
}
