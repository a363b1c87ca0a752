// Stand-in for NGUI 2.x UILocalize: sets its label's text (or sprite name) to the localized text of `key`.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	static List<UILocalize> mActive = new List<UILocalize>();
	int mVersion = -1;
	string mKey;
	bool mStarted = false;

	void OnEnable()
	{
		mActive.Add(this);
		if (mStarted) OnLocalize(Localization.instance);
	}

	void OnDisable() { mActive.Remove(this); }

	void Start()
	{
		mStarted = true;
		OnLocalize(Localization.instance);
	}

	// A key set from code (TeamView) shows on the next frame.
	void Update()
	{
		if (mKey != key) OnLocalize(Localization.instance);
	}

	internal static void LocalizeAll(Localization loc)
	{
		foreach (UILocalize l in mActive.ToArray())
			if (l != null && l.mStarted) l.OnLocalize(loc);
	}

	void OnLocalize(Localization loc)
	{
		if (mVersion == loc.version && mKey == key) return;
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;
		if (mVersion == -1 && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
		string val = string.IsNullOrEmpty(key) ? "" : loc.Get(key);
		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
			if (input != null && input.label == lbl) input.defaultText = val;
			else lbl.text = val;
		}
		else if (sp != null)
		{
			sp.spriteName = val;
			sp.MakePixelPerfect();
		}
		mVersion = loc.version;
		mKey = key;
	}
}
