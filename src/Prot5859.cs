/*
 * Fills an sProt5859 with a 64-bit player id, a nickname, a time string, and the int squadId and
 * mapId values.
 */
using UnityEngine;

public class sProt5859
{
    public long _playerId;
    public string _nickName;
    public string _time;
    public int _teamId;
    public int _mapId;
}

public class Prot5859 : MonoBehaviour
{
    public static sProt5859 doProtocol5859(JSONObject json, int code)
    {
        sProt5859 sProt5859 = new sProt5859();
        sProt5859._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5859._nickName = json.GetField("nickName").str;
        sProt5859._time = json.GetField("time").str;
        // _teamId takes its value from the squadId key.
        sProt5859._teamId = json.GetField("squadId").n;
        sProt5859._mapId = json.GetField("mapId").n;
        return sProt5859;
    }
}
