/*
 * Copies the 64-bit playerId and the msg string out of a JSON message into a new sProt5860.
 */
using UnityEngine;

public class sProt5860
{
    public long _playerId;
    public string _msg;
}

public class Prot5860 : MonoBehaviour
{
    public static sProt5860 doProtocol5860(JSONObject json, int code)
    {
        sProt5860 sProt5860 = new sProt5860();
        sProt5860._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5860._msg = json.GetField("msg").str;
        return sProt5860;
    }
}
