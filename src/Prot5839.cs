/*
 * Fills an sProt5839 from a JSON message with a 64-bit player id, a nickname, a time kept as text,
 * and two int values.
 */
using UnityEngine;

public class sProt5839
{
    public long _playerId;
    public string _nickName;
    public string _time;
    public int _teamId;
    public int _mapId;
}

public class Prot5839 : MonoBehaviour
{
    public static sProt5839 doProtocol5839(JSONObject json, int code)
    {
        sProt5839 sProt5839 = new sProt5839();
        sProt5839._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5839._nickName = json.GetField("nickName").str;
        sProt5839._time = json.GetField("time").str;
        // _teamId is filled from the roomId key, so the sender has to put the team value under
        // that name.
        sProt5839._teamId = json.GetField("roomId").n;
        sProt5839._mapId = json.GetField("mapId").n;
        return sProt5839;
    }
}
