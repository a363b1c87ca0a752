/*
 * Copies roomId, msg and playerId from a JSON message into a new sProt5837, reading both ids
 * through the LONG type hint as 64-bit values.
 */
using UnityEngine;

public class sProt5837
{
    public long _roomId;
    public long _playerId;
    public string _msg;
}

public class Prot5837 : MonoBehaviour
{
    public static sProt5837 doProtocol5837(JSONObject json, int code)
    {
        sProt5837 sProt5837 = new sProt5837();
        sProt5837._roomId = json.GetField("roomId", JSONObject.Type.LONG).ln;
        sProt5837._msg = json.GetField("msg").str;
        sProt5837._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        return sProt5837;
    }
}
