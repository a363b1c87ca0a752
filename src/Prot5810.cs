/*
 * Reads a global team chat message's 64-bit playerId and "msg" text into sProt5810; the code
 * argument is unused.
 */
using System;
using UnityEngine;

// 组队全局聊天响应
public class sProt5810
{
	public long _playerId;	//玩家Id	INT64	
	public string _msg;
}

public class Prot5810 : MonoBehaviour
{



public Prot5810 ()
{
}

//协议类型
public static sProt5810 doProtocol5810(JSONObject json, int code)

{

	return new sProt5810 () {
		_playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln,
		_msg = json.GetField ("msg", JSONObject.Type.NULL).str
	};
}

}
