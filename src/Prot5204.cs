/*
 * Parses the dock list from "data". Each entry becomes an sProt5204Item for one player's ship: its
 * ship id from "armId", its state from "expeditions", the current medal, and a typed list of
 * ShipMedalItem records. Each medal record pairs a medal id with a long time value. Player ids and
 * medal times use LONG reads; everything else is an int.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class sProt5204 {
	public ArrayList _docks;
	public sProt5204(){}
}

public class sProt5204Item{
    public long _playerId;
	public int _shipId;
	public int _shipState;
    public int _curMedalId;
    /// <summary>
    /// Built fresh for each dock, so an empty medalList array gives an empty list, not null.
    /// </summary>
    public List<ShipMedalItem> _medalList;
}

public class ShipMedalItem
{
    public int _medalId;
    public long _time;
}

public class Prot5204 {
	
	public Prot5204(){}
	
	public static sProt5204 doProtocol5204(JSONObject json,int code){
		sProt5204 prot = new sProt5204();
		JSONObject array = json.GetField("data",JSONObject.Type.NULL);
		prot._docks = new ArrayList(array.list.Count);
		
		for(int i=0 ; i<array.list.Count ; i++){
			JSONObject temJson = array.list[i];
			sProt5204Item item = new sProt5204Item();
            item._playerId = temJson.GetField("playerId", JSONObject.Type.LONG).ln;
			item._shipId = temJson.GetField("armId",JSONObject.Type.NULL).n;
			// _shipState takes whatever number the server sends under "expeditions".
			item._shipState = temJson.GetField("expeditions",JSONObject.Type.NULL).n;
            item._curMedalId = temJson.GetField("curMedalId", JSONObject.Type.NULL).n;
            JSONObject medalArray = temJson.GetField("medalList", JSONObject.Type.NULL);
            item._medalList = new List<ShipMedalItem>(medalArray.list.Count);
            for (int j = 0; j < medalArray.list.Count; j++)
            {
                JSONObject medalJson = medalArray.list[j];
                ShipMedalItem temNode = new ShipMedalItem();
                temNode._medalId = medalJson.GetField("medalId", JSONObject.Type.NULL).n;
                // time is read with Type.LONG and .ln, so values beyond the int range are kept.
                temNode._time = medalJson.GetField("time", JSONObject.Type.LONG).ln;
                item._medalList.Add(temNode);
            }
			prot._docks.Add(item);
		}
		return prot;
	}
}
