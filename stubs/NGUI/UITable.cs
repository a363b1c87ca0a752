// Stand-in for NGUI 2.x UITable: lays its active children out in rows of `columns`, each sized by its widgets' bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	bool mStarted = false;

	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			foreach (Transform t in transform)
				if (!hideInactive || NGUITools.GetActive(t.gameObject)) list.Add(t);
			if (sorted) list.Sort(UIGrid.SortByName);
			return list;
		}
	}

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Before Start it only asks for a layout on the next LateUpdate, as NGUI does.
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> list = children;
		if (list.Count > 0) RepositionVariableSize(list);
		if (onReposition != null) onReposition();
	}

	void RepositionVariableSize(List<Transform> list)
	{
		int rows = columns > 0 ? list.Count / columns + 1 : 1;
		int cols = columns > 0 ? columns : list.Count;
		Vector3[] bMin = new Vector3[list.Count], bMax = new Vector3[list.Count];
		// Column and row extents start at the origin, as Unity's empty Bounds do.
		Vector3[] cMin = new Vector3[cols], cMax = new Vector3[cols];
		Vector3[] rMin = new Vector3[rows], rMax = new Vector3[rows];

		int x = 0, y = 0;
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			Vector3 min, max;
			NGUIMath.CalculateRelativeWidgetBounds(t, t, out min, out max);
			min = Vector3.Scale(min, t.localScale);
			max = Vector3.Scale(max, t.localScale);
			bMin[i] = min;
			bMax[i] = max;
			cMin[x] = Vector3.Min(cMin[x], min);
			cMax[x] = Vector3.Max(cMax[x], max);
			rMin[y] = Vector3.Min(rMin[y], min);
			rMax[y] = Vector3.Max(rMax[y], max);
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
			}
		}

		float xOffset = 0f, yOffset = 0f;
		x = 0;
		y = 0;
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			Vector3 min = bMin[i], max = bMax[i];
			Vector3 center = (min + max) * 0.5f;
			Vector3 extents = (max - min) * 0.5f;
			Vector3 pos = t.localPosition;
			pos.x = xOffset + extents.x - center.x;
			pos.x += min.x - cMin[x].x + padding.x;
			float rowHeight = rMax[y].y - rMin[y].y;
			if (direction == Direction.Down) pos.y = -yOffset - extents.y - center.y;
			else pos.y = yOffset + extents.y - center.y;
			pos.y += (max.y - min.y - rowHeight) * 0.5f - padding.y;
			xOffset += cMax[x].x - cMin[x].x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
				xOffset = 0f;
				yOffset += rowHeight + padding.y * 2f;
			}
		}
	}
}
