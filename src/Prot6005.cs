/// <summary>
/// Wraps the msg string of a JSON message in a new sProt6005.
/// </summary>
public class Prot6005
{
    public static sProt6005 doProtocol6005(JSONObject json, int code)
    {
        return new sProt6005
        {
            _message = json.GetField("msg").str,
        };
    }
}
