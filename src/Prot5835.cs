/*
 * Turns the playerList array of a JSON message into an sProt5835 that holds one sProt5835Item per
 * entry, in array order, each with a player id and a prepare value.
 */
using System.Collections.Generic;

using UnityEngine;

public class Prot5835 : MonoBehaviour
{
    public static sProt5835 doProtocol5835(JSONObject json, int code)
    {
        sProt5835 sProt5835 = new sProt5835();
        JSONObject field = json.GetField("playerList");
        // Capacity is preset to the entry count, and an empty array yields an empty list rather
        // than null.
        sProt5835._playerList = new List<sProt5835Item>(field.list.Count);
        for (int i = 0; i < field.list.Count; i++) {
            JSONObject jsonobj = field.list[i];
            sProt5835Item sProt5835Item;
            sProt5835Item = new sProt5835Item();
            // playerId is read with the LONG type hint through .ln, which keeps it as a 64-bit id.
            sProt5835Item._playId = jsonobj.GetField("playerId", JSONObject.Type.LONG).ln;
            sProt5835Item._prepare = jsonobj.GetField("prepare").n;
            sProt5835._playerList.Add(sProt5835Item);
        }
        return sProt5835;
    }
}
