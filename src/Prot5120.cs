/*
 * Parses the map flag list. "intervalTime" fills _cdTime, and each entry of "flagList" becomes an
 * sProt5120Item with its flag id and flag type, kept in JSON order in _flagsList.
 */
using UnityEngine;
using System;
using System.Collections;

//<5120 地图旗子列表>
public class Prot5120
{
	public Prot5120()
	{
		
	}
	
    public static sProt5120 doProtocol5120(JSONObject json, int code)
	{
		sProt5120 prot;
		prot = new sProt5120();
        // _cdTime comes from the top-level intervalTime key, so it is one value shared by all
        // flags.
        prot._cdTime = json.GetField("intervalTime", JSONObject.Type.NULL).n;
		JSONObject arr = json.GetField("flagList",JSONObject.Type.NULL);
		prot._flagsList = new ArrayList(arr.list.Count);
		
		for(int i=0 ; i<arr.list.Count ; i++)
		{
			JSONObject temJson = arr.list[i];
            sProt5120Item item;
            item = new sProt5120Item();
            item._flagId = temJson.GetField("flagId", JSONObject.Type.NULL).n;
            item._flagType = temJson.GetField("flagType", JSONObject.Type.NULL).n;

			prot._flagsList.Add(item);
			
		}
		return prot;
	}
	
}
