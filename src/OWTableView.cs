using System.Collections.Generic;
using UnityEngine;

// A list view: asks its delegate for the number of rows and each row's cell, lays the cells out under its
// UITable, and keeps where the list is scrolled to (0 the top, 1 the bottom).
public class OWTableView : MonoBehaviour
{
	public UITable table;
	public float tableWidth;
	public float scrollValue;

	OWTableViewDelegate mDelegate;
	List<OWTableViewCell> mCells = new List<OWTableViewCell>();

	void Awake()
	{
		if(table == null)
			table = GetComponentInChildren<UITable>();
	}

	public void setDelegate(OWTableViewDelegate d)
	{
		mDelegate = d;
	}

	public List<OWTableViewCell> getCells()
	{
		return mCells;
	}

	// Drops the old cells and builds one cell per row.
	public void reloadData()
	{
		if(table == null)
			table = GetComponentInChildren<UITable>();
		foreach(OWTableViewCell old in mCells) {
			if(old != null) {
				old.transform.parent = null;
				Destroy(old.gameObject);
			}
		}
		mCells.Clear();
		if(mDelegate == null || table == null)
			return;
		int count = mDelegate.numberOfCellInTableView(table);
		for(int i = 0; i < count; i++) {
			OWTableViewCell cell = mDelegate.configCellAtIndex(table, i);
			if(cell == null)
				continue;
			cell.mIndex = i;
			if(cell.transform.parent != table.transform)
				cell.transform.parent = table.transform;
			mCells.Add(cell);
		}
		table.Reposition();
	}

	public void setScroll(int edge)
	{
		scrollValue = edge <= 0 ? 0f : 1f;
	}

	public void setScroll(float value, bool animated)
	{
		scrollValue = Mathf.Clamp01(value);
	}
}
