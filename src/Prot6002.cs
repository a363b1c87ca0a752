/// <summary>
/// Copies resultType, msg, gem and money from a JSON message into a new sProt6002, storing gem as
/// _dimond and money as _money.
/// </summary>
public class Prot6002
{
    public static sProt6002 doProtocol6002(JSONObject json, int code)
    {
        sProt6002 sProt6002 = new sProt6002();
        sProt6002._result = json.GetField("resultType").n;
        sProt6002._message = json.GetField("msg").str;
        sProt6002._dimond = json.GetField("gem").n;
        sProt6002._money = json.GetField("money").n;
        return sProt6002;
    }
}
