/*
 * The delegate shapes for controller handlers, which share one event by ref.
 */
using UnityEngine;

namespace RR_SnowboardGame.LegacyInput
{
	public class RRControllerBase : MonoBehaviour
	{
		public delegate void RRControllerEvent(ref eInputEvent evt);
		public delegate void RRControllerNavEvent(RRInput_Old.eInputNavigation direction, ref eInputEvent evt);
	}
}
