/*
 * Parses one received map marker into an sProt5401: the flag id, the placing player's id, its x/y
 * position, its type and an effective flag, all from top-level keys.
 */
using UnityEngine;
using System;

//星标接收

public class sProt5401{
	public int _flagId;
	public long _playerId;
	public float _x;
	public float _y;
	public int _type;
	public int _effective;
}

[AddComponentMenu("Game/Protocol/Prot5401")]

public class Prot5401 : MonoBehaviour{
	
	public Prot5401(){}
	
	public static sProt5401 doProtocol5401(JSONObject json, int code)
	{
		sProt5401 prot;
		prot = new sProt5401();
		prot._flagId = json.GetField("flagId",JSONObject.Type.NULL).n;
		prot._playerId = json.GetField("playerId",JSONObject.Type.LONG).ln;
		// x and y both pass through Game.IntToFloat, the same conversion Prot5111 applies to
		// barrier positions.
		prot._x =  Game.IntToFloat(json.GetField("x",JSONObject.Type.NULL).n);
		prot._y =  Game.IntToFloat(json.GetField("y",JSONObject.Type.NULL).n);
		prot._type = json.GetField("type",JSONObject.Type.NULL).n;
		prot._effective = json.GetField("effective", JSONObject.Type.NULL).n;
		return prot;
	}
}
