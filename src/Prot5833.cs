/*
 * Parses a room player list: the 64-bit roomId, then one sProt5833Item for each "playerList"
 * element with its player id and armId, in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//房间玩家列表返回
public class sProt5833

{

	public long _roomId;
	public List<sProt5833Item> _playerList;

}



public class Prot5833 : MonoBehaviour



{



public Prot5833 ()

{

}



public static sProt5833 doProtocol5833(JSONObject json, int code)



{

	sProt5833	protItem = new sProt5833 ();



	protItem._roomId = json.GetField ("roomId", JSONObject.Type.LONG).ln;


	JSONObject playerArray = json.GetField ("playerList", JSONObject.Type.NULL);
	
	
	// Presized to the array count; an empty array gives an empty, non-null list.
	protItem._playerList = new List<sProt5833Item>(playerArray.list.Count);
	
	for (int i = 0; i < playerArray.list.Count; i++) {
		
		JSONObject itemJson = playerArray.list [i];
		
		
		sProt5833Item item ;
		
		item = new sProt5833Item ();
		
		
		// The 64-bit playerId goes into the field spelled _playId.
		item._playId = itemJson .GetField ("playerId", JSONObject.Type.LONG).ln;

		
		item._shipId = itemJson .GetField ("armId", JSONObject.Type.NULL).n;
		
		
		protItem._playerList.Add (item);
		
		
	}
	
	
	

	return protItem;



}

}
