/*
 * Wraps the int mapId of a JSON message in a new sProt5855.
 */
using UnityEngine;

public class Prot5855 : MonoBehaviour
{
    public static sProt5855 doProtocol5855(JSONObject json, int code)
    {
        return new sProt5855
        {
            _mapId = json.GetField("mapId").n,
        };
    }
}
