/// <summary>
/// Builds an sProt5864 that holds squadId as _roomId and the msg string from the JSON message.
/// </summary>
public class Prot5864
{
    public static sProt5864 doProtocol5864(JSONObject json, int code)
    {
        sProt5864 sProt5864 = new sProt5864();
        sProt5864._roomId = json.GetField("squadId").n;
        sProt5864._msg = json.GetField("msg").str;
        return sProt5864;
    }
}
