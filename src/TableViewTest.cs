/*
 * Minimal OWTableView delegate that reports ten rows and fills each one by instantiating
 * cellPrefab. It reloads the table on Start and whenever updateData is called, and it ignores
 * selection.
 */
using UnityEngine;

public class TableViewTest : MonoBehaviour, OWTableViewDelegate {

    public GameObject cellPrefab;
    public OWTableView tableView;
	// Use this for initialization
	void Start () {
		tableView.setDelegate(this);
        tableView.reloadData();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void updateData()
    {
        Debug.Log("reload!!!");
        tableView.reloadData();
    }

    #region OWTableViewDelegate
    public int numberOfCellInTableView(UITable table)
    {
        return 10;
    }

    public OWTableViewCell configCellAtIndex(UITable table, int index)
    {
        // Instantiate is called here with no parent, unlike NGUITools.AddChild.
        GameObject cell = (GameObject)Instantiate(cellPrefab);
        return cell.GetComponent<OWTableViewCell>();
    }

    public void didSelectTableViewAtIndex(int index)
    {
    }
#endregion
}
