/*
 * Passes a color to the SpriteText on the same object.
 */
using UnityEngine;

namespace RR_GameplayFramework
{
	public class RRTextController : MonoBehaviour
	{
		public void SetColor(Color color)
		{
			GetComponent<SpriteText>().SetColor(color);
		}
	}
}
