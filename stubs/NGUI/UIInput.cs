// Stand-in for NGUI 2.x UIInput: a text field whose text shows in its label (the default text while empty).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	[HideInInspector] public UILabel label;   // null: the label under it (wiring leaves it to the code)
	public int maxChars = 0;
	public KeyboardType type = KeyboardType.Default;
	public bool isPassword = false;
	public bool useLabelTextAtStart = false;

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;
	bool mSelected = false;

	void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			if (useLabelTextAtStart) mText = label.text;
			mDefaultText = label.text;
			label.supportEncoding = false;
		}
	}

	void Awake() { Init(); }

	// The typed text; maxChars cuts what is typed, as the keyboard would.
	public virtual string text
	{
		get { Init(); return mText; }
		set
		{
			Init();
			if (value == null) value = "";
			if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
			mText = value;
			if (label != null) label.text = string.IsNullOrEmpty(value) ? mDefaultText : value;
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set
		{
			Init();
			if (label != null && label.text == mDefaultText) label.text = value;
			mDefaultText = value;
		}
	}

	/// <summary>
	/// Only a stored flag here; NGUI ties it to UICamera.selectedObject.
	/// </summary>
	public bool selected { get { return mSelected; } set { mSelected = value; } }

	public override string Describe() { return "input \"" + text + "\""; }
}
