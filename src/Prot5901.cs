/*
 * Reads the time value as an int into a new sProt5901 and logs the raw message and that value
 * along the way.
 */
using UnityEngine;

public class Prot5901
{
    public static sProt5901 doProtocol5901(JSONObject json, int code)
    {
        Debug.Log("5901aaaaaaaaaaaaaaaaaaaaaa::" + json);
        var msg = new sProt5901();
        msg._time = json.GetField("time").n;
        Debug.Log("5901aaaaaaaaaaaaaaaaaaaaaa::" + json.GetField("time").n);
        return msg;
    }
}
