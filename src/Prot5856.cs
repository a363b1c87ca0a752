/*
 * Converts the playerList array of a JSON message into an sProt5856 with one sProt5856Item per
 * entry, keeping array order; each item holds a 64-bit player id and an int prepare value.
 */
using System.Collections.Generic;

using UnityEngine;

public class sProt5856
{
    public List<sProt5856Item> _playerList;
}

public class Prot5856 : MonoBehaviour
{
    public static sProt5856 doProtocol5856(JSONObject json, int code)
    {
        sProt5856 sProt5856 = new sProt5856();
        JSONObject field = json.GetField("playerList");
        // The list is sized to the entry count up front, and zero entries leave it empty but not
        // null.
        sProt5856._playerList = new List<sProt5856Item>(field.list.Count);
        for (int i = 0; i < field.list.Count; i++) {
            JSONObject jsonobj = field.list[i];
            sProt5856Item sProt5856Item;
            sProt5856Item = new sProt5856Item();
            sProt5856Item._playId = jsonobj.GetField("playerId", JSONObject.Type.LONG).ln;
            sProt5856Item._prepare = jsonobj.GetField("prepare").n;
            sProt5856._playerList.Add(sProt5856Item);
        }
        return sProt5856;
    }
}
