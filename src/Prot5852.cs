/*
 * Flattens one JSON message into an sProt5852 that carries squad, leader, map, player, arm and
 * level details plus a destroy time. leaderId, playerId and destroyTime use the LONG type hint and
 * .ln for 64-bit values, and every other number goes through .n into an int field.
 */
using UnityEngine;

public class sProt5852
{
    public int _squadId;
    public long _leaderId;
    public int _mapId;
    public long _playerId;
    public string _nickName;
    public int _armId;
    public int _armType;
    public int _prepare;
    public int _level;
    public long _destroyTime;
}

public class Prot5852 : MonoBehaviour
{
    public static sProt5852 doProtocol5852(JSONObject json, int code)
    {
        sProt5852 sProt5852 = new sProt5852();
        // squadId is kept as an int here, while the leader and player ids below are 64-bit.
        sProt5852._squadId = json.GetField("squadId").n;
        sProt5852._leaderId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
        sProt5852._mapId = json.GetField("mapId").n;
        sProt5852._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5852._nickName = json.GetField("nickName").str;
        sProt5852._armId = json.GetField("armId").n;
        sProt5852._armType = json.GetField("armType").n;
        sProt5852._prepare = json.GetField("prepare").n;
        sProt5852._level = json.GetField("level").n;
        sProt5852._destroyTime = json.GetField("destroyTime", JSONObject.Type.LONG).ln;
        return sProt5852;
    }

}
