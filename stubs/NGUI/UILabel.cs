// Stand-in for NGUI 2.x UILabel: a widget holding a line of text (its font only measures).
using UnityEngine;

public class UILabel : UIWidget
{
	UIFont mFont;
	[SerializeField] string mText = "";
	int mLineWidth = 0;
	bool mEncoding = true;

	public UIFont font
	{
		get { return mFont != null ? mFont : UIFont.defaultFont; }
		set { mFont = value; }
	}

	// Setting null keeps the text, as NGUI 2.x.
	public string text
	{
		get { return mText; }
		set { if (value != null) mText = value; }
	}

	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	public override Vector2 relativeSize
	{
		get
		{
			float sx = transform.localScale.x;
			float wrap = (mLineWidth > 0 && sx > 0f) ? mLineWidth / sx : 0f;
			Vector2 size = font.PrintedSize(mText, mEncoding, wrap);
			if (size.x < 1f) size.x = 1f;
			if (size.y < 1f) size.y = 1f;
			return size;
		}
	}

	public override string Describe() { return "label \"" + mText + "\""; }
}
