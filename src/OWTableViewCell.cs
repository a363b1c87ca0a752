using UnityEngine;

// A row of an OWTableView; mIndex is its row number, set by the table when it lays the row out.
public class OWTableViewCell : MonoBehaviour
{
	public int mIndex;
}
