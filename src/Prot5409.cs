/*
 * Copies one team chat broadcast into sProt5409: the channel, the sender's id and nickname, a
 * 64-bit time and two voice strings.
 */
using System;

// 队伍聊天广播
public class Prot5409
{

	public Prot5409 ()
	{
	}

		public static sProt5409  doProtocol5409(JSONObject json, int code)

	{

		sProt5409	protItem = new sProt5409 ();



		protItem._channelId= json.GetField ("channelId", JSONObject.Type.NULL).n;

		// The player id and the time go through the LONG accessor (.ln), which keeps them 64-bit.
		protItem._playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln;

		protItem._nickName = json.GetField ("nickName", JSONObject.Type.NULL).str;

		protItem._time =json.GetField ("time", JSONObject.Type.LONG).ln;

		protItem._voice=json.GetField ("voice", JSONObject.Type.NULL).str;

		// The voice length arrives under "len" and is kept as a string, not converted to a number.
		protItem._voicePeriod=json.GetField ("len", JSONObject.Type.NULL).str;

		return protItem;



	}
}



public class sProt5409 
{
	public int _channelId;			//频道	INT	
public long _playerId;	//队员Id	INT64	
public string _nickName;	//昵称	STRING	
public long _time;	//时间	INT64	
public string _voice;
public string _voicePeriod;


	public sProt5409 ()
	{
	}
}
