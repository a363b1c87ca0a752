/*
 * Builds an sProt5840 from JSON with the room id and leaderId (stored as _masterId) as 64-bit
 * values, mapId as an int, and the teammate list.
 */
using UnityEngine;

public class sProt5840
{
    public long _roomId;
    public long _masterId;
    public int _mapId;
    public System.Collections.Generic.List<Teamate> _teamates;
}

public class Prot5840 : MonoBehaviour
{
    public static sProt5840 doProtocol5840(JSONObject json, int code)
    {
        sProt5840 sProt5840 = new sProt5840();
        sProt5840._roomId = json.GetField("roomId", JSONObject.Type.LONG).ln;
        sProt5840._masterId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
        sProt5840._mapId = json.GetField("mapId").n;
        // Parsing of playerList is handed to the shared Game instance's parseTeamateList, so that
        // method decides what the list holds.
        sProt5840._teamates = Game.getGame().parseTeamateList(json.GetField("playerList"));
        return sProt5840;
    }
}
