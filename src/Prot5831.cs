/*
 * Reads a room state refresh: the 64-bit room and player ids, the nickname, armId as _shipId, the
 * level, and armType as _shipType.
 */
using System;
using UnityEngine;

// 房间状态刷新通知
public class Prot5831 : MonoBehaviour

{



public Prot5831 ()
{
}

public static sProt5831 doProtocol5831(JSONObject json, int code)

{
				// Here armType is stored without a byte cast, and roomId stays 64-bit.
				return new sProt5831 () {
				
			_roomId = json.GetField ("roomId", JSONObject.Type.LONG).ln,
			_playerId = json.GetField ("playerId", JSONObject.Type.LONG).ln,
			_nickName = json.GetField ("nickName", JSONObject.Type.NULL).str,
			_shipId = json.GetField ("armId", JSONObject.Type.NULL).n,
			
			_level = json.GetField ("level", JSONObject.Type.NULL).n,
			_shipType = json.GetField ("armType", JSONObject.Type.NULL).n,
			

				

	};
}

}
