/*
 * Builds an sProt5861 from squadId (stored as the int _roomId), a 64-bit playerId and the msg text
 * of a JSON message.
 */
using UnityEngine;

public class sProt5861
{
    public int _roomId;
    public long _playerId;
    public string _msg;
}

public class Prot5861 : MonoBehaviour
{
    public static sProt5861 doProtocol5861(JSONObject json, int code)
    {
        sProt5861 sProt5861 = new sProt5861();
        sProt5861._roomId = json.GetField("squadId").n;
        sProt5861._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5861._msg = json.GetField("msg").str;
        return sProt5861;
    }
}
