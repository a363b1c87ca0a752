// Stand-in for NGUI 2.x UICenterOnChild (project-modified: Recenter(Transform)): centres the draggable panel on a child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	// Told functionName(centered GameObject) after each recentering; when unset the message goes up the hierarchy.
	[HideInInspector] public GameObject eventReceiver;
	public string functionName = "OnDragFinished";

	UIDraggablePanel mDrag;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	void DragFinished()
	{
		if (enabled) Recenter();
	}

	public void Recenter() { Recenter(null); }

	// Centres on the child holding target, or on the child nearest the panel's centre when target is null.
	public void Recenter(Transform target)
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null) return;
			mDrag.onDragFinished = DragFinished;
		}
		Transform dt = mDrag.transform;
		UIPanel panel = mDrag.panel;
		Vector4 clip = panel != null ? panel.clipRange : Vector4.zero;
		Vector3 center = dt.TransformPoint(new Vector3(clip.x, clip.y, 0f));

		Transform chosen = null;
		if (target != null)
		{
			while (target != null && target.parent != transform) target = target.parent;
			chosen = target;
		}
		if (chosen == null)
		{
			float min = float.MaxValue;
			foreach (Transform t in transform)
			{
				if (!NGUITools.GetActive(t.gameObject)) continue;
				float sqrDist = (t.position - center).sqrMagnitude;
				if (sqrDist < min)
				{
					min = sqrDist;
					chosen = t;
				}
			}
		}
		if (chosen == null)
		{
			mCenteredObject = null;
			return;
		}

		mCenteredObject = chosen.gameObject;
		Vector3 offset = dt.InverseTransformPoint(chosen.position) - dt.InverseTransformPoint(center);
		if (mDrag.scale.x == 0f) offset.x = 0f;
		if (mDrag.scale.y == 0f) offset.y = 0f;
		if (mDrag.scale.z == 0f) offset.z = 0f;
		mDrag.MoveRelative(-offset);

		if (string.IsNullOrEmpty(functionName)) return;
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage(functionName, mCenteredObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			for (Transform t = transform; t != null; t = t.parent)
				t.gameObject.SendMessage(functionName, mCenteredObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
