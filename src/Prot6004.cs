/*
 * Fills an sProt6004 with the msg text and with the gem and money values, stored as _dimond and
 * _money.
 */
using UnityEngine;

public class Prot6004
{
    public static sProt6004 doProtocol6004(JSONObject json, int code)
    {
        return new sProt6004
        {
            _message = json.GetField("msg").str,
            _dimond = json.GetField("gem").n,
            _money = json.GetField("money").n,
        };
    }
}
