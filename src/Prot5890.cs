/*
 * Parses a JSON message into an sProt5890 holding a 64-bit time and two lists of player entries:
 * subList feeds _submarineList and desList feeds _warShipList. Each entry goes through ParseItem,
 * which reads the player's details and passes every element of that entry's own medalList to
 * ParseMedal. The result is a three-level tree of message, items and medals, with each list
 * keeping array order.
 */
using System.Collections;

using UnityEngine;

public class Prot5890
{
    public static sProt5890 doProtocol5890(JSONObject json, int code)
    {
        var msg = new sProt5890();
        msg._timeLeft = json.GetField("time", JSONObject.Type.LONG).ln;
        var subList = json.GetField("subList");
        msg._submarineList = new ArrayList(subList.list.Count);
        for (int i = 0; i < subList.list.Count; i++) {
            msg._submarineList.Add(ParseItem(subList.list[i]));
        }
        var desList = json.GetField("desList");
        msg._warShipList = new ArrayList(desList.list.Count);
        for (int i = 0; i < desList.list.Count; i++) {
            msg._warShipList.Add(ParseItem(desList.list[i]));
        }
        return msg;
    }

    /// <summary>
    /// Accepts an object and casts it back to JSONObject; both callers pass list elements straight
    /// in.
    /// </summary>
    private static sProt5890Item ParseItem(object obj)
    {
        var json = (JSONObject)obj;
        var item = new sProt5890Item();
        item._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        item._avatar = json.GetField("avatar").n;
        item._nickName = json.GetField("nickName").str;
        item._level = json.GetField("level").n;
        item._armId = json.GetField("armId").n;

        // medal
        var medalList = json.GetField("medalList");
        // The medal list is sized to the entry count, and an entry with an empty medalList gets an
        // empty ArrayList.
        item._medalList = new ArrayList(medalList.list.Count);
        for (int k = 0; k < medalList.list.Count; k++) {
            item._medalList.Add(ParseMedal(medalList.list[k]));
        }

        // defaultMedal is read on its own, apart from medalList, so its id is kept whether or not
        // a matching medal appears in the list.
        item._defaultMedalId = json.GetField("defaultMedal").n;
        return item;
    }

    private static sProt5890Medal ParseMedal(object obj)
    {
        var json = (JSONObject)obj;
        // A medal's time is read as a 64-bit value through the LONG type hint.
        return new sProt5890Medal
        {
            _medalId = json.GetField("medalId").n,
            _givingTime = json.GetField("time", JSONObject.Type.LONG).ln
        };
    }
    
}
