// Stand-in for NGUI 2.x NGUIMath: the bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
	// Bounds (min, max) of every active widget under content, in the space of relativeTo; zero when there is none.
	public static void CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		bool any = false;
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget w = widgets[i];
			Vector2 size = w.relativeSize;
			int p = (int)w.pivot;
			float x0 = -0.5f * (p % 3);               // left 0, centre -0.5, right -1
			float y1 = 0.5f * (p / 3);                // top 0, centre 0.5, bottom 1
			for (int c = 0; c < 4; c++)
			{
				Vector3 corner = new Vector3((x0 + (c & 1)) * size.x, (y1 - (c >> 1)) * size.y, 0f);
				Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any)
				{
					min = v;
					max = v;
					any = true;
				}
				else
				{
					min = Vector3.Min(min, v);
					max = Vector3.Max(max, v);
				}
			}
		}
	}
}
