using System.Linq;
using UnityEngine;

namespace RR_GameplayFramework.Support
{
	/// <summary>A TV may crop the picture's edges: what is drawn is kept inside the inner 90% of the screen.</summary>
	public static class RROverscanHelper
	{
		const float OVERSCAN_MARGIN = 0.05f;

		public static void MoveRendererInsideOverscan(Camera camera, Renderer renderer, eOverscanAxis axis)
		{
			renderer.transform.position += OffsetInside(camera, renderer, axis);
		}

		/// <summary>Moves every object of the group by the offset that brings the first reference object found inside.</summary>
		public static void MoveRendererGroupInsideOverscan(Camera camera, string[] group, string[] reference, eOverscanAxis axis)
		{
			GameObject referenceGO = reference.Select(path => GameObject.Find(path)).FirstOrDefault(go => go != null);
			if (referenceGO == null)
			{
				return;
			}
			Vector3 offset = OffsetInside(camera, referenceGO.GetComponent<Renderer>(), axis);
			foreach (GameObject go in group.Select(path => GameObject.Find(path)).Where(go => go != null))
			{
				go.transform.position += offset;
			}
		}

		static Vector3 OffsetInside(Camera camera, Renderer renderer, eOverscanAxis axis)
		{
			Vector3 min = camera.WorldToScreenPoint(renderer.bounds.min);
			Vector3 max = camera.WorldToScreenPoint(renderer.bounds.max);
			float x = Shift(min.x, max.x, Screen.width * OVERSCAN_MARGIN, Screen.width * (1f - OVERSCAN_MARGIN));
			float y = Shift(min.y, max.y, Screen.height * OVERSCAN_MARGIN, Screen.height * (1f - OVERSCAN_MARGIN));
			return new Vector3(axis == eOverscanAxis.Y ? 0f : x, axis == eOverscanAxis.X ? 0f : y);
		}

		static float Shift(float min, float max, float safeMin, float safeMax)
		{
			if (min < safeMin)
			{
				return safeMin - min;
			}
			return max > safeMax ? safeMax - max : 0f;
		}
	}
}
