/*
 * Copies six top-level fields into sProt5500: playerId as a 64-bit value, the strings username,
 * msg, bulletinUrl and helpUrl, and connectType as an int.
 */
using System;

public class sProt5500

{

	public long _playerId;

	public string _userName;

	public string _message;

	public int _connectType;

	public string _bulletinUrl;

	public string _helpUrl;

}



public class Prot5500

{

	public Prot5500 ()

	{

	}

	//协议类型
	public static sProt5500 doProtocol5500(JSONObject json, int code)

	{

		sProt5500	protItem = new sProt5500 ();


		protItem._playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln;

		// The JSON key is the lowercase "username", and "msg" fills _message.
		protItem._userName = json.GetField ("username", JSONObject.Type.NULL).str;

		protItem._message = json.GetField ("msg", JSONObject.Type.NULL).str;

		protItem._bulletinUrl = json.GetField ("bulletinUrl", JSONObject.Type.NULL).str;

		protItem._helpUrl = json.GetField ("helpUrl", JSONObject.Type.NULL).str;

		// Each field is read on its own, so the order of these reads does not matter.
		protItem._connectType = json.GetField ("connectType", JSONObject.Type.NULL).n;

		return protItem;
	}

}
