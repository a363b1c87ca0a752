/*
 * Reads the id of the joined team into sProt5802.
 */
using System;
using UnityEngine;

// 队伍入队结果
public class sProt5802
{
/// <summary>
/// Filled from the JSON key "teamId".
/// </summary>
public int _roomId;
}

public class Prot5802 : MonoBehaviour

{

public Prot5802 ()
{
}

public static sProt5802 doProtocol5802(JSONObject json, int code)

{

	return new sProt5802 () { 
		_roomId = json.GetField ("teamId", JSONObject.Type.NULL).n,

	};
}

}
