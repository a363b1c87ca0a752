// Stand-in for NGUI 2.x UIFilledSprite: a sprite drawn only up to fillAmount (0..1).
using UnityEngine;

public class UIFilledSprite : UISprite
{
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

	public FillDirection fillDirection = FillDirection.Radial360;
	public bool invert = false;
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
