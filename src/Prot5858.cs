/*
 * Returns an empty sProt5858; nothing in the JSON message is read.
 */
using UnityEngine;

public class sProt5858
{
}

public class Prot5858 : MonoBehaviour
{
    public static sProt5858 doProtocol5858(JSONObject json, int code)
    {
        sProt5858 sProt5858 = new sProt5858();
        return sProt5858;
    }
}
