/*
 * Copies a chat broadcast's 64-bit playerId and its "msg" text into sProt5520; no other keys are
 * read.
 */
using System;

// 商战聊天广播

public class sProt5520

{

	public long _playerId;

	public string _msg;

}



public class Prot5520

{

	public Prot5520 ()
	{
	}



	//协议类型
	public static sProt5520 doProtocol5520(JSONObject json, int code)

	{

		sProt5520	protItem = new sProt5520 ();

		protItem._playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln;

		protItem._msg = json.GetField ("msg", JSONObject.Type.NULL).str;





		return protItem;



	}
}
