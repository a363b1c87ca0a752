/*
 * Creates an sProt5866 and sets its _roomId from the teamId key of the JSON message.
 */
using UnityEngine;

public class Prot5866
{
    public static sProt5866 doProtocol5866(JSONObject json, int code)
    {
        sProt5866 sProt5866 = new sProt5866();
        sProt5866._roomId = json.GetField("teamId").n;
        return sProt5866;
    }
}
