// Stand-in for NGUI 2.x UISprite: a widget showing one sprite of an atlas, by name.
using UnityEngine;

public class UISprite : UIWidget
{
	string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value == null ? "" : value; }
	}

	public override string Describe() { return "sprite " + mSpriteName; }
}
