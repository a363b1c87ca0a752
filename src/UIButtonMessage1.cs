/*
 * Sends functionName to target when the chosen NGUI trigger arrives, passing this GameObject as
 * the argument; a disabled component or an empty name sends nothing.
 */
using UnityEngine;

// The project's copy of NGUI's UIButtonMessage: sends functionName (with this GameObject) to target on the trigger.
public class UIButtonMessage1 : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnHover(bool isOver)
	{
		if(enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)))
			Send();
	}

	void OnPress(bool isPressed)
	{
		if(enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
			Send();
	}

	void OnClick()
	{
		if(enabled && trigger == Trigger.OnClick)
			Send();
	}

	void OnDoubleClick()
	{
		if(enabled && trigger == Trigger.OnDoubleClick)
			Send();
	}

	void Send()
	{
		if(string.IsNullOrEmpty(functionName))
			return;
		// An unset target falls back to this object, and that fallback is stored for later sends.
		if(target == null)
			target = gameObject;
		// DontRequireReceiver keeps a target without that method from raising an error.
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
