/*
 * Builds a team info broadcast: the team id, the leader id as _masterId, the map id and the
 * message, plus teammates parsed from "playerList" by Game.getGame().parseTeamateList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 队伍信息广播
public class sProt5812
{
	public int _roomId;
	public long _masterId;
	public int _mapId;
	public string _msg;
	public List<Teamate> _teamates;
}

public class Prot5812 : MonoBehaviour

{



public Prot5812 ()
{
}

//协议类型
public static sProt5812 doProtocol5812(JSONObject json, int code)

{

	// Member parsing is handed to the shared game instance, so parseTeamateList defines the
	// teammate layout.
	return new sProt5812 () {
				_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,
				_masterId = json.GetField ("leaderId", JSONObject.Type.LONG).ln,
				_mapId = json.GetField ("mapId", JSONObject.Type.NULL).n,
				_msg = json.GetField ("msg", JSONObject.Type.NULL).str,
				_teamates = Game.getGame().parseTeamateList(json.GetField ("playerList", JSONObject.Type.NULL))
		};

}

}
