/*
 * Reads "roomId" into sProt5830.
 */
using System;
using UnityEngine;

// 队伍列表返回
public class sProt5830
{
	public long _roomId;
}

public class Prot5830 : MonoBehaviour

{



public Prot5830 ()
{
}

public static sProt5830 doProtocol5830(JSONObject json, int code)

{

	// The 64-bit value is cast to int first; in an unchecked context 2147483648 becomes
	// -2147483648 before it is widened back.
	return new sProt5830 () { 
		_roomId =(int) json.GetField ("roomId", JSONObject.Type.LONG).ln

	};
}

}
