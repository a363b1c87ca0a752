/*
 * Parses a team member list: the team id, then one sProt5804Item for each "playerList" element,
 * carrying only playerId and armId, in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 队伍成员列表返回
public class sProt5804
{
	public int _roomId;
	public List<sProt5804Item> _playerList;
}

public class Prot5804 : MonoBehaviour

{



public Prot5804 ()
{
}

public static sProt5804 doProtocol5804(JSONObject json, int code)

{	sProt5804 protItem = new sProt5804 ();

	protItem._roomId = json.GetField ("teamId", JSONObject.Type.NULL).n;
	
	
	JSONObject playerArray = json.GetField ("playerList", JSONObject.Type.NULL);
	
	
	// The capacity equals the array count, so three members give capacity 3 and three items.
	protItem._playerList = new List<sProt5804Item>(playerArray.list.Count);
	
	for (int i = 0; i < playerArray.list.Count; i++) {
		

			JSONObject itemJson = playerArray.list [i];


				sProt5804Item item ;

				item = new sProt5804Item ();
			

				// The item field is spelled _playId and receives the 64-bit playerId.
				item._playId = itemJson .GetField ("playerId", JSONObject.Type.LONG).ln;

													
				item._shipId = itemJson .GetField ("armId", JSONObject.Type.NULL).n;
		
				
				protItem._playerList.Add (item);


		}


	return protItem;
}

}
