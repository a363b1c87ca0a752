/*
 * Parses the consecutive-match reply into an sProt5107; ring and time are read only when state is
 * 1, and otherwise both stay 0.
 */
using UnityEngine;
using System;

public class sProt5107
{
    public int _state;
    public int _ring;
    public long _time;
}

public class Prot5107
{

	public Prot5107 ()
	{
	}

    //让对手连局
    static public sProt5107 doProtocol5107(JSONObject json, int code)
    {
        sProt5107 info = new sProt5107();
        info._state = json.GetField("state", JSONObject.Type.NULL).n;
        if (info._state == 1)
        {
            info._ring = json.GetField("ring", JSONObject.Type.NULL).n;
            info._time = json.GetField("time", JSONObject.Type.LONG).ln;
        }
        return info;
    }
}
