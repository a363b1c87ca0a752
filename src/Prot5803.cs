/*
 * Reads a joining member's team, player, name, ship and level into sProt5803.
 */
using System;
using UnityEngine;

// 队伍成员进入广播
public class Prot5803 : MonoBehaviour

{

public Prot5803 ()
{
}

public static sProt5803 doProtocol5803(JSONObject json, int code)

{

	// armType is cast to byte; in the default unchecked context 300 becomes 44, since only the low
	// 8 bits survive.
	return new sProt5803 () {
		_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,
		_playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln,
		_nickName = json.GetField ("nickName", JSONObject.Type.NULL).str,
		_shipId = json.GetField ("armId", JSONObject.Type.NULL).n,
		_shipType = (byte)(json.GetField ("armType", JSONObject.Type.NULL).n),
		_level = json.GetField ("level", JSONObject.Type.NULL).n
	};
}

}
