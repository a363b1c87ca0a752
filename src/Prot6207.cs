/// <summary>
/// Reads squadId and msg from a JSON message into a new sProt6207 through an object initializer.
/// </summary>
public class sProt6207
{
    public string _msg;
    public int _squadId;
}

public class Prot6207
{
    public static sProt6207 doProtocol6207(JSONObject json, int code)
    {
        return new sProt6207
        {
            _squadId = json.GetField("squadId").n,
            _msg = json.GetField("msg").str,
        };
    }
}
