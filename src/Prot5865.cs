/// <summary>
/// Returns a new sProt5865 whose _roomId is the teamId value from the JSON message.
/// </summary>
public class Prot5865
{
    public static sProt5865 doProtocol5865(JSONObject json, int code)
    {
        sProt5865 sProt5865 = new sProt5865();
        sProt5865._roomId = json.GetField("teamId").n;
        return sProt5865;
    }
}
