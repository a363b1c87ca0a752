/*
 * Reads squadId into the int _roomId, msg into _msg and a 64-bit playerId into _playId, and
 * returns them as a new sProt5863.
 */
using UnityEngine;

public class sProt5863
{
    public int _roomId;
    public long _playId;
    public string _msg;
}

public class Prot5863 : MonoBehaviour
{
    public static sProt5863 doProtocol5863(JSONObject json, int code)
    {
        sProt5863 sProt5863 = new sProt5863();
        sProt5863._roomId = json.GetField("squadId").n;
        sProt5863._msg = json.GetField("msg").str;
        sProt5863._playId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        return sProt5863;
    }
}
