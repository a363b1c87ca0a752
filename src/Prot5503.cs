/*
 * Builds an sProt5503 whose only field, _message, is the string under the msg key of the incoming
 * JSON.
 */
using UnityEngine;

public class sProt5503
{
    public string _message;
}

public class Prot5503 : MonoBehaviour
{
    public static sProt5503 doProtocol5503(JSONObject json, int code)
    {
        return new sProt5503
        {
            _message = json.GetField("msg").str,
        };
    }
}
