using UnityEngine;

namespace RR_GameplayFramework
{
	/// <summary>A control that the controller can focus: its neighbours each way and the method OK calls.</summary>
	public class UIButtonNavigation
	{
		public GameObject owner;
		public GameObject[] left;
		public GameObject[] right;
		public GameObject[] up;
		public GameObject[] down;
		public string CallBack;
	}
}
