/*
 * Fills an sProt6206 from a JSON message with the squad id and name, a time string, and the leader
 * id and name. Only leaderId is read through the LONG type hint as a 64-bit value.
 */
using UnityEngine;

public class sProt6206
{
    public int _squadId;
    public string _squadName;
    public string _time;
    public long _leaderId;
    public string _leaderName;
}

public class Prot6206
{
    public static sProt6206 doProtocol6206(JSONObject json, int code)
    {
        sProt6206 sProt6206 = new sProt6206();
        sProt6206._squadId = json.GetField("squadId").n;
        sProt6206._squadName = json.GetField("squadName").str;
        sProt6206._time = json.GetField("time").str;
        sProt6206._leaderId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
        sProt6206._leaderName = json.GetField("leaderName").str;
        return sProt6206;
    }
}
