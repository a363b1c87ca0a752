/*
 * Reads only "teamId" into _roomId of a new sProt5815 for a disbanded team.
 */
using System;
using UnityEngine;

 //队伍解散响应
public class Prot5815

{

public Prot5815 ()
{
}


//协议类型
public static sProt5815 doProtocol5815(JSONObject json, int code)

{

	return new sProt5815 () { 
			_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,

		};
}

}
