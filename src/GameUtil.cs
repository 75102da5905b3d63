using UnityEngine;

namespace RR_GameplayFramework.Support
{
	public static class GameUtil
	{
		/// <summary>The screen rectangle round a UI shape at center, its size scaled on each axis.</summary>
		public static Rect CreateRectAroundUIShape(Vector3 center, float width, float height, float scaleX, float scaleY, Camera camera)
		{
			Vector3 screenCenter = camera.WorldToScreenPoint(center);
			float w = width * scaleX;
			float h = height * scaleY;
			return new Rect(screenCenter.x - w / 2f, screenCenter.y - h / 2f, w, h);
		}
	}
}
