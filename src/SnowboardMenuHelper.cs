/*
 * Holds what the menu screens pass to each other between scene loads. One instance survives loads
 * and carries the previous scene name and three small holders, for track selection, the
 * congratulations screen and session results.
 */
using UnityEngine;

namespace RR_SnowboardGame
{
	public class TrackSelectionHandlerHelper
	{
		public bool SESSION_HAS_NEW_TRACK;
		public string NEW_UNLOCKED_TRACK;
		public string lastTrackID;
		public bool HasSelection;
	}

	public class CongratsHandlerHelper
	{
		public string PREV_SCENE = SnowboardConst.MAIN_MENU;
	}

	public class SessionResultHandlerHelper
	{
		public bool didUploadSessionVideo;
	}

	/// <summary>What the menu screens hand to each other across scene loads.</summary>
	public class SnowboardMenuHelper : MonoBehaviour
	{
		static SnowboardMenuHelper instance;
		/// <summary>
		/// Created on first use on its own GameObject marked DontDestroyOnLoad, so its fields
		/// survive Application.LoadLevel.
		/// </summary>
		public static SnowboardMenuHelper Instance { get { return Utils.Singleton(ref instance, true); } }

		/// <summary>
		/// UIController.LoadLevelByName writes the name of the scene being left here just before it
		/// loads the next one.
		/// </summary>
		public string KEY_PREV_SCENE = SnowboardConst.MAIN_MENU;
		public readonly TrackSelectionHandlerHelper TrackSelectionHandlerHelper = new TrackSelectionHandlerHelper();
		public readonly CongratsHandlerHelper CongratsHandlerHelper = new CongratsHandlerHelper();
		public readonly SessionResultHandlerHelper SessionResultHandlerHelper = new SessionResultHandlerHelper();
	}
}
