// Stand-in for NGUI 2.x UIButtonMessage (project-modified: message): on the chosen event, sends functionName to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	[HideInInspector] public GameObject target;   // null: its own GameObject (wiring leaves it to the code)
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	// Project addition: the argument sent in place of the button's own GameObject when set.
	public object message;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		object arg = message != null ? message : gameObject;
		if (includeChildren)
		{
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			for (int i = 0; i < transforms.Length; i++)
				transforms[i].gameObject.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
