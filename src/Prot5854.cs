/*
 * Builds an sProt5854 from a squad id and a playerList array, turning each entry into an
 * sProt5854Item that pairs a 64-bit player id with an arm id.
 */
using System.Collections.Generic;

using UnityEngine;

public class sProt5854
{
    public int _roomId;
    public List<sProt5854Item> _playerList;
}

public class Prot5854 : MonoBehaviour
{
    public static sProt5854 doProtocol5854(JSONObject json, int code)
    {
        sProt5854 sProt5854 = new sProt5854();
        sProt5854._roomId = json.GetField("squadId").n;
        JSONObject field = json.GetField("playerList");
        // Capacity matches the entry count, and an empty array gives an empty list rather than
        // null.
        sProt5854._playerList = new List<sProt5854Item>(field.list.Count);
        for (int i = 0; i < field.list.Count; i++) {
            JSONObject jsonobj = field.list[i];
            sProt5854Item sProt5854Item;
            sProt5854Item = new sProt5854Item();
            sProt5854Item._playId = jsonobj.GetField("playerId", JSONObject.Type.LONG).ln;
            // The entry's armId is stored as _shipId.
            sProt5854Item._shipId = jsonobj.GetField("armId").n;
            sProt5854._playerList.Add(sProt5854Item);
        }
        return sProt5854;
    }
}
