/*
 * Builds an OWTableView by hand with a UITable child and a delegate whose row count can change,
 * reloads it and checks the cells it holds. Rows makes each cell a child of the table, as the
 * views do.
 */
using UnityEngine;
using Xunit;

public class OWTableViewTests
{
	// A delegate with rows named after their index, made the way the views make them (a child of the table).
	class Rows : OWTableViewDelegate
	{
		public int count;

		public int numberOfCellInTableView(UITable table)
		{
			return count;
		}

		public OWTableViewCell configCellAtIndex(UITable table, int index)
		{
			GameObject go = new GameObject("row" + index);
			go.transform.parent = table.transform;
			return go.AddComponent<OWTableViewCell>();
		}
	}

	[Fact]
	public void FillsFromItsDelegate()
	{
		GameObject root = new GameObject("list");
		OWTableView view = root.AddComponent<OWTableView>();
		GameObject grid = new GameObject("table");
		grid.transform.parent = root.transform;
		view.table = grid.AddComponent<UITable>();
		Rows rows = new Rows();
		rows.count = 3;
		view.setDelegate(rows);

		view.reloadData();
		Assert.Equal(3, view.getCells().Count);
		for(int i = 0; i < 3; i++) {
			Assert.Equal(i, view.getCells()[i].mIndex);
			Assert.Equal("row" + i, view.getCells()[i].gameObject.name);
			Assert.Same(grid.transform, view.getCells()[i].transform.parent);
		}

		// Reloading with a smaller count leaves one cell and one child of the grid, so the rows of
		// the earlier load are gone from the grid.
		rows.count = 1;
		view.reloadData();
		Assert.Single(view.getCells());
		Assert.Equal(1, grid.transform.childCount);
	}
}
