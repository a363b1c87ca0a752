// Stand-in for NGUI 2.x UICheckbox: an on/off toggle flipped by a click; changes go to eventReceiver.functionName.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public static UICheckbox current;

	[HideInInspector] public UISprite checkSprite;   // optional (wiring leaves it to the code)
	public bool startsChecked = true;
	[HideInInspector] public GameObject eventReceiver;   // null: its own GameObject
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked { get { return mChecked; } set { Set(value); } }

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;
		mChecked = state;
		// The check sprite's alpha is set at once here, while NGUI fades it in or out with a short
		// TweenAlpha.
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		current = this;
		if (onStateChange != null) onStateChange(mChecked);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		current = null;
	}

	public override string Describe() { return "checkbox " + (mChecked ? "on" : "off"); }
}
