/*
 * Reads the time field of the keyframe-finished reply and returns it widened to long.
 */
using UnityEngine;
using System;

public class Prot5105
{

	public Prot5105 ()
	{
	}

    //报告关键帧播放完毕
    static public long doProtocol5105(JSONObject json, int code)
    {
        return json.GetField("time", JSONObject.Type.NULL).n;
    }
}
