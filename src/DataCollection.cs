using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Play statistics: how often the player undid a planned action in each bout; reported to the log from the lobby.
public class DataCollection
{
	static DataCollection _instance;
	Dictionary<int, int> _deleteActions = new Dictionary<int, int>();

	public static DataCollection Instance()
	{
		if(_instance == null)
			_instance = new DataCollection();
		return _instance;
	}

	public void setDeleteAction(int ring)
	{
		int count;
		_deleteActions.TryGetValue(ring, out count);
		_deleteActions[ring] = count + 1;
	}

	public void SendChangeBUttonTimeList()
	{
		if(_deleteActions.Count == 0)
			return;
		StringBuilder sb = new StringBuilder("DataCollection undo per bout:");
		foreach(KeyValuePair<int, int> pair in _deleteActions)
			sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
		Debug.Log(sb.ToString());
		_deleteActions.Clear();
	}
}
