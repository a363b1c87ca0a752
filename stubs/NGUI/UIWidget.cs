// Stand-in for NGUI 2.x UIWidget: base of every UI element (colour, alpha, depth, pivot); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	// Size of the widget in its own (scaled) space: 1x1, the transform's scale gives the pixels (NGUI 2.x).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Rounds scale and position to whole pixels, as NGUI 2.x does.
	public virtual void MakePixelPerfect()
	{
		Vector3 scale = transform.localScale;
		int width = Mathf.RoundToInt(scale.x);
		int height = Mathf.RoundToInt(scale.y);
		scale.x = width;
		scale.y = height;
		scale.z = 1f;

		Vector3 pos = transform.localPosition;
		pos.z = Mathf.RoundToInt(pos.z);
		if (width % 2 == 1 && (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom)) pos.x = Mathf.Floor(pos.x) + 0.5f;
		else pos.x = Mathf.Round(pos.x);
		if (height % 2 == 1 && (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right)) pos.y = Mathf.Ceil(pos.y) - 0.5f;
		else pos.y = Mathf.Round(pos.y);

		transform.localPosition = pos;
		transform.localScale = scale;
	}
}
