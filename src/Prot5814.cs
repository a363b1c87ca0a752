/*
 * Reads the invite response's "teamId" into _roomId and its "msg" text into a new sProt5814.
 */
using System;
using UnityEngine;

// 队伍邀请响应
public class Prot5814

{



public Prot5814 ()
{
}

public static sProt5814 doProtocol5814(JSONObject json, int code)

{

	return new sProt5814 () { 
			_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,
			_msg = json.GetField ("msg", JSONObject.Type.NULL).str,

		};
}

}
