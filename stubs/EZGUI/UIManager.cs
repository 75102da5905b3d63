// Stand-in for EZ GUI's UIManager: the scene's UI camera and the UI input lock.
using UnityEngine;

public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public EZCameraSettings[] uiCameras;
	int inputLocks;

	void Awake()
	{
		instance = this;
		uiCameras = new EZCameraSettings[] { new EZCameraSettings { camera = GetComponent<Camera>() } };
	}

	public bool IsInputLocked()
	{
		return inputLocks > 0;
	}

	public void LockInput()
	{
		inputLocks++;
	}

	public void UnlockInput(bool force)
	{
		inputLocks = force ? 0 : System.Math.Max(0, inputLocks - 1);
	}

	public void ClearInputLock()
	{
		inputLocks = 0;
	}
}
