/*
 * Builds an sProt5899 from a JSON message: the dpn value goes to _warPlayerNum, spn goes to
 * _subPlayerNum, and time goes to _time as a 64-bit value.
 */
using UnityEngine;

public class sProt5899
{
    public int _warPlayerNum;
    public int _subPlayerNum;
    public int _playerNum;
    public long _time;
}

public class Prot5899 : MonoBehaviour
{
    public static sProt5899 doProtocol5899(JSONObject json, int code)
    {
        return new sProt5899
        {
            _warPlayerNum = json.GetField("dpn").n,
            _subPlayerNum = json.GetField("spn").n,
            _time = json.GetField("time", JSONObject.Type.LONG).ln,
        };
    }
}
