/*
 * Builds an sProt6101 from a JSON message with payResult, gem and retain as ints, itemId as a
 * string, and _msg taken from the mag key.
 */
using UnityEngine;

public class Prot6101
{
    public static sProt6101 doProtocol6101(JSONObject json, int code)
    {
        return new sProt6101
        {
            _payResult = json.GetField("payResult").n,
            _itemId = json.GetField("itemId").str,
            _gem = json.GetField("gem").n,
            _retain = json.GetField("retain").n,
            _msg = json.GetField("mag").str,
        };
    }
}
