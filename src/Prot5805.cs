/*
 * Reads only the new "mapId" into sProt5805 for a team map change.
 */
using System;
using UnityEngine;

// 队伍切换地图通知
public class Prot5805 : MonoBehaviour

{



public Prot5805 ()
{
}

public static sProt5805  doProtocol5805(JSONObject json, int code)

{
	sProt5805 protItem = new sProt5805 ();
	protItem._mapId = json.GetField ("mapId", JSONObject.Type.NULL).n;
	return protItem;

}
}
