/*
 * Maps a JSON message onto sProt5838: roomId, playerId and leaderId are read as 64-bit values
 * through the LONG type hint and msg as a string. The read order has no effect because each key is
 * read on its own.
 */
using UnityEngine;

public class sProt5838
{
    public long _roomId;
    public long _playerId;
    public long _leaderId;
    public string _msg;
}

public class Prot5838 : MonoBehaviour
{
    public static sProt5838 doProtocol5838(JSONObject json, int code)
    {
        sProt5838 sProt5838 = new sProt5838();
        sProt5838._roomId = json.GetField("roomId", JSONObject.Type.LONG).ln;
        sProt5838._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        sProt5838._msg = json.GetField("msg").str;
        sProt5838._leaderId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
        return sProt5838;
    }
}
