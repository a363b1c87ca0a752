/*
 * Reads a member departure: the team id, the leaving player's 64-bit id into _playId, and a
 * message string.
 */
using System;
using UnityEngine;

// 队伍成员离开广播
public class sProt5813
{
	/// <summary>
	/// Filled from "teamId".
	/// </summary>
	public int _roomId;
public long _playId;
public string _msg;
}

public class Prot5813 : MonoBehaviour

{



public Prot5813 ()
{
}

public static sProt5813 doProtocol5813(JSONObject json, int code)

{

	return new sProt5813 () {
			_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,
				_msg = json.GetField ("msg", JSONObject.Type.NULL).str,
		_playId = json.GetField ("playerId", JSONObject.Type.LONG).ln,

		};
}

}
