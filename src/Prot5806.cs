/*
 * Parses the pre-battle sync: each "playerList" element becomes an sProt5806Item with a 64-bit
 * player id and an integer "prepare" value, kept in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 队伍战斗前同步
public class sProt5806
{
	public List<sProt5806Item> _playerList;
}

public class Prot5806 : MonoBehaviour

{



public Prot5806 ()
{
}

public static sProt5806  doProtocol5806(JSONObject json, int code)

{	sProt5806 protItem = new sProt5806 ();


	JSONObject playerArray = json.GetField ("playerList", JSONObject.Type.NULL);
	
	
	protItem._playerList = new List<sProt5806Item>(playerArray.list.Count);
	
	for (int i = 0; i < playerArray.list.Count; i++) {
		
		JSONObject itemJson = playerArray.list [i];
		
		
		sProt5806Item item ;
		
		item = new sProt5806Item ();
		
		
		item._playId = itemJson .GetField ("playerId", JSONObject.Type.LONG).ln;
	
		
		// prepare is stored as the raw integer; nothing here maps it to bool.
		item._prepare = itemJson .GetField ("prepare", JSONObject.Type.NULL).n;
		
		
		protItem._playerList.Add (item);
		
		
	}
	
	
	return protItem;
}

}
