/*
 * Reads a 64-bit playerId and the msg string from a JSON message into a new sProt5841.
 */
using UnityEngine;

public class sProt5841
{
    public long _playerId;
    public string _msg;
}

public class Prot5841 : MonoBehaviour
{
    public static sProt5841 doProtocol5841(JSONObject json, int code)
    {
        sProt5841 sProt5841 = new sProt5841();
        sProt5841._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5841._msg = json.GetField("msg").str;
        return sProt5841;
    }
}
