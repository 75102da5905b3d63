// Stand-in for the EZ GUI controls the screens use: buttons, toggle buttons and sprite texts, with taps as a finger would give them.
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, RELEASE, TAP, DRAG }

	public INPUT_EVENT evt;
	public Vector3 devicePos;
	public Vector3 origPos;
}

public class AutoSpriteControlBase : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public bool controlIsEnabled = true;
	public Vector3 touchScaleFactor = new Vector3(1f, 1f, 1f);
	public float width;
	public float height;
	bool hidden;
	EZInputDelegate inputDelegate;

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public Vector3 GetCenterPoint()
	{
		return transform.position;
	}

	void SetSize(Vector3 size)
	{
		width = size.x;
		height = size.y;
	}

	/// <summary>
	/// A finger's input: refused while the UI input is locked or the control is hidden, inactive
	/// or disabled; else the input delegate runs, and a tap calls the method by name.
	/// </summary>
	public bool OnInput(POINTER_INFO ptr)
	{
		if (UIManager.instance.IsInputLocked() || hidden || !gameObject.activeInHierarchy || !controlIsEnabled)
		{
			return false;
		}
		inputDelegate?.Invoke(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.SendMessage(methodToInvoke);
		}
		return true;
	}
}

public class UIButton : AutoSpriteControlBase
{
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string StateName = string.Empty;

	public void SetToggleState(string stateName)
	{
		StateName = stateName;
	}
}

public class SpriteText : MonoBehaviour
{
	public string Text = string.Empty;
	public Color color = Color.white;
	bool hidden;

	public void SetText(string text)
	{
		Text = text;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}
