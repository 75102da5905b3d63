/*
 * Switches a button between two child objects named HOVER and NORMAL, keeping one shown and the
 * other hidden. It can also write the same text into the SpriteText on each of them.
 */
using UnityEngine;

namespace RR_GameplayFramework
{
	/// <summary>A button's HOVER and NORMAL looks, and the text they show.</summary>
	public class UIButtonExtention : MonoBehaviour
	{
		public void SetHover()
		{
			SetLook(true);
		}

		public void SetNormal()
		{
			SetLook(false);
		}

		void SetLook(bool hover)
		{
			// A missing child is skipped, so a button with only one of the two looks still works.
			transform.Find("HOVER")?.gameObject.SetActive(hover);
			transform.Find("NORMAL")?.gameObject.SetActive(!hover);
		}

		public void SetTextByForce(string text)
		{
			foreach (string look in new[] { "NORMAL", "HOVER" })
			{
				// A look without a SpriteText component is left as it is.
				SpriteText spriteText = transform.Find(look)?.GetComponent<SpriteText>();
				if (spriteText != null)
				{
					spriteText.Text = text;
				}
			}
		}
	}
}
