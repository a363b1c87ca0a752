/*
 * Reads the sender's 64-bit playerId and the "msg" text into sProt5502; the static parser uses no
 * MonoBehaviour state.
 */
using System;
using UnityEngine;

// 大厅聊天公告通知 ////通知0 : 单发通知， 通知1: 发言提示通知 

public class sProt5502

{

	public long _playerId;	


	public string _msg;

}


public class Prot5502 : MonoBehaviour
{



public Prot5502 ()
{
}

public static sProt5502 doProtocol5502(JSONObject json, int code)

{

	sProt5502	protItem = new sProt5502 ();




	protItem._playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln;

	protItem._msg = json.GetField ("msg", JSONObject.Type.NULL).str;

		return protItem;
}

}
