/*
 * Reads only "teamId" into _roomId of a new sProt5816 when leaving a team.
 */
using System;
using UnityEngine;

// 队伍离开响应
public class Prot5816

{



public Prot5816 ()
{
}

//协议类型
public static sProt5816 doProtocol5816(JSONObject json, int code)

{

	return new sProt5816 () { 
			_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,

		};
}

}
