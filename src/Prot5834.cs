/*
 * Reads only "mapId" into a new sProt5834 for a room map change.
 */
using System;
using UnityEngine;

// 房间切换地图通知
public class Prot5834 : MonoBehaviour

{



public Prot5834 ()
{
}

public static sProt5834 doProtocol5834(JSONObject json, int code)

{

	return new sProt5834 () {
			_mapId = json.GetField ("mapId", JSONObject.Type.NULL).n,
	};
}

}
