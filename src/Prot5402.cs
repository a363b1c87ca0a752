/*
 * Parses the friend reply into an sProt5402 with two capacity limits and two lists of
 * sProt5402Item: "buddyList" for friends and "blackList" for blocked players. Both lists keep JSON
 * order and share one item type, but friend entries fill more fields than blocked ones.
 */
using UnityEngine;
using System;
using System.Collections;

//获取好友列表

public class sProt5402{
	public int _friendsMax;
	public ArrayList _friends;
	public int _blacksMax;
	public ArrayList _blacks;
}

public class sProt5402Item{
	public long _Id;
	public string _nickName;
	public int _headImageId;
	/// <summary>
	/// doProtocol5402 never fills _relationShip or _level, so both stay 0.
	/// </summary>
	public int _relationShip;
	public int _state;
	public int _level;
}


public class Prot5402
{
	public Prot5402()
	{
		
	}
	
    public static sProt5402 doProtocol5402(JSONObject json, int code)
	{
		sProt5402 prot;
		prot = new sProt5402();
		
		// The max sizes are read separately from the lists and are not compared with their
		// lengths.
		prot._friendsMax = json.GetField("buddyMaxSize",JSONObject.Type.NULL).n;
		JSONObject buddyArr = json.GetField("buddyList",JSONObject.Type.NULL);
		prot._friends = new ArrayList(buddyArr.list.Count);
		for(int i=0 ; i < buddyArr.list.Count ; i++)
		{
			sProt5402Item node = new sProt5402Item();
			JSONObject temJson = buddyArr.list[i];
			node._Id = temJson.GetField("targetId",JSONObject.Type.LONG).ln;
			node._nickName = temJson.GetField("targetNickName",JSONObject.Type.NULL).str;
			node._headImageId = temJson.GetField("gravatar",JSONObject.Type.NULL).n;
			// Friend entries get an id, nickname, avatar and state.
			node._state = temJson.GetField("state",JSONObject.Type.NULL).n;
			prot._friends.Add(node);
		}
		prot._blacksMax = json.GetField("blackMaxSize",JSONObject.Type.NULL).n;
		
		JSONObject blackArr = json.GetField("blackList",JSONObject.Type.NULL);
		prot._blacks = new ArrayList(blackArr.list.Count);
		for(int i=0 ; i < blackArr.list.Count ; i++)
		{
			sProt5402Item node = new sProt5402Item();
			JSONObject temJson = blackArr.list[i];
			// Blocked entries get only an id and nickname, so their _headImageId and _state stay
			// 0.
			node._Id = temJson.GetField("targetId",JSONObject.Type.LONG).ln;
			node._nickName = temJson.GetField("targetNickName",JSONObject.Type.NULL).str;
			prot._blacks.Add(node);
		}
		
		return prot;
	}
}
