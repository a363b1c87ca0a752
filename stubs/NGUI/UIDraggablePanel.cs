// Stand-in for NGUI 2.x UIDraggablePanel: a clipped panel whose content is moved (by code here; no dragging).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	// Axes along which the content moves (1,0,0 for a horizontal list).
	public Vector3 scale = Vector3.one;
	public OnDragFinished onDragFinished;

	Vector3 mStartPos;
	Vector4 mStartClip;
	bool mRemembered = false;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Awake() { Remember(); }

	void Remember()
	{
		if (mRemembered) return;
		mRemembered = true;
		mStartPos = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartClip = p.clipRange;
	}

	// Moves the content, keeping the clipped area where it is on screen.
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			p.clipRange = cr;
		}
	}

	// Back to the start of the content (where it was first shown).
	public void ResetPosition()
	{
		Remember();
		// Returns to the remembered start; NGUI instead realigns the content bounds to the clip.
		MoveRelative(mStartPos - transform.localPosition);
	}
}
