/*
 * Reads the "msg" text and the "state" integer into a new sProt5800; nothing else is parsed.
 */
using System;
using UnityEngine;

// 队伍列表刷新通知
public class Prot5800 : MonoBehaviour

{



public Prot5800 ()
{
}

public static sProt5800 doProtocol5800(JSONObject json, int code)

{

	return new sProt5800 () {
		_msg = json.GetField ("msg", JSONObject.Type.NULL).str,
		_state = json.GetField ("state", JSONObject.Type.NULL).n,

	};
}

}
