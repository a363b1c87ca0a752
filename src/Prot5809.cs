/*
 * Reads a team invitation into sProt5809: the inviter's id and nickname, the invite time, the team
 * id and the map id.
 */
using System;
using UnityEngine;

// 队伍邀请广播
public class sProt5809
{
	public long _playerId;	//邀请者	INT64	
public string _nickName;	//邀请者	STRING	
/// <summary>
/// The time is kept as the raw string from the JSON, not parsed into a date.
/// </summary>
public string _time;	//	邀请时间	TIME	
public int _teamId;	//队伍Id	INT		

public int _mapId;
	}

public class Prot5809 : MonoBehaviour

{



public Prot5809 ()
{
}

public static sProt5809 doProtocol5809(JSONObject json, int code)

{

	return new sProt5809 () {
		_playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln,
		_nickName = json.GetField ("nickName", JSONObject.Type.NULL).str,
		_time = json.GetField ("time", JSONObject.Type.NULL).str,
		_teamId = json.GetField ("teamId", JSONObject.Type.NULL).n,
		_mapId = json.GetField ("mapId", JSONObject.Type.NULL).n,
	};
}

}
