/*
 * Builds an sProt5862 from squadId (kept as the int _roomId), leaderId (stored as the 64-bit
 * _masterId), mapId, msg and a teammate list.
 */
using System.Collections.Generic;

using UnityEngine;

public class sProt5862
{
    public int _roomId;
    public long _masterId;
    public int _mapId;
    public string _msg;
    public System.Collections.Generic.List<Teamate> _teamates;
}

public class Prot5862 : MonoBehaviour
{
    public static sProt5862 doProtocol5862(JSONObject json, int code)
    {
        sProt5862 sProt5862 = new sProt5862();
        sProt5862._roomId = json.GetField("squadId").n;
        sProt5862._masterId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
        sProt5862._mapId = json.GetField("mapId").n;
        sProt5862._msg = json.GetField("msg").str;
        // The playerList array is parsed by the shared Game instance's parseTeamateList rather
        // than here.
        sProt5862._teamates = Game.getGame().parseTeamateList(json.GetField("playerList"));
        return sProt5862;
    }
}
