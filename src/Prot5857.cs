/*
 * Returns an empty sProt5857; nothing in the JSON message is read.
 */
using UnityEngine;

public class sProt5857
{
}

public class Prot5857 : MonoBehaviour
{
    public static sProt5857 doProtocol5857(JSONObject json, int code)
    {
        sProt5857 sProt5857 = new sProt5857();
        return sProt5857;
    }
}
