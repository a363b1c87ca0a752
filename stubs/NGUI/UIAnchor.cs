// Stand-in for NGUI 2.x UIAnchor: which screen side a UI element sticks to (state only; nothing moves).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	[HideInInspector] public Camera uiCamera;   // optional (wiring leaves it to the code)
	public Side side = Side.Center;
	public bool halfPixelOffset = true;
	public float depthOffset = 0f;
	public Vector2 relativeOffset = Vector2.zero;
}
