/*
 * Reads a team chat reply: the team id into _roomId, the 64-bit playerId and the "msg" text.
 */
using System;
using UnityEngine;

// 队伍聊天响应
public class sProt5811
{
/// <summary>
/// Filled from the JSON key "teamId".
/// </summary>
public int _roomId;
public long _playerId;	//玩家Id	INT64	
public string _msg;
}

public class Prot5811 : MonoBehaviour
{



public Prot5811 ()
{
}

//协议类型
public static sProt5811 doProtocol5811(JSONObject json, int code)

{

	return new sProt5811 () { 
		_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,
		_playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln,
		_msg = json.GetField ("msg", JSONObject.Type.NULL).str
	};
}

}
