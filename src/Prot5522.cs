/*
 * Reads the same two keys as the chat broadcasts, playerId as a 64-bit value and "msg" as text,
 * into sProt5522; no other keys are read.
 */
using System;

// 聊天CD时间
public class sProt5522
{
	public long _playerId;	//玩家Id	INT64
	public string _msg;


}



public class Prot5522

{


	public Prot5522 ()
	{
	}

	//协议类型
	public static sProt5522 doProtocol5522(JSONObject json, int code)

	{

		sProt5522	protItem = new sProt5522 ();


		protItem._playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln;

		protItem._msg = json.GetField ("msg", JSONObject.Type.NULL).str;





		return protItem;
	}

}
