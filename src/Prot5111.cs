/*
 * Reads the map list reply. Each entry of "mapList" becomes an sProt5111Map with its id, image,
 * name, weather and description. The map also gets a _barrierList of sProt5111Barrier placements
 * built from its "islands" array. Barrier positions go through Game.IntToFloat and scale goes
 * through Game.IntToFloat100, while the angle stays an int.
 */
using UnityEngine;
using System;
using System.Collections;

public class sProt5111Map
{
	public int _mapId;
	public int _imgId;
	public string _name;
	public string _weather;
	public string _description;
	public ArrayList _barrierList;
	
}
public class Prot5111 
{
	public Prot5111()
	{
		
	}

	/// <summary>
	/// Maps keep the order of mapList, and each map's barriers keep the order of that map's islands
	/// array.
	/// </summary>
	public static sProt5111 doProtocol5111(JSONObject json, int code)
	{
		sProt5111 prot;
		prot = new sProt5111();
		JSONObject array = json.GetField("mapList",JSONObject.Type.NULL);
		
		prot._mapList = new ArrayList(array.list.Count);
		for(int i=0 ; i<array.list.Count ; i++)
		{
			JSONObject temJson = array.list[i];
			sProt5111Map node = new sProt5111Map();
			node._mapId = temJson.GetField("mapId",JSONObject.Type.NULL).n;
			node._imgId = temJson.GetField("img",JSONObject.Type.NULL).n;
			node._name = temJson.GetField("name",JSONObject.Type.NULL).str;
			node._weather = temJson.GetField("weather",JSONObject.Type.NULL).str;
			node._description = temJson.GetField("des",JSONObject.Type.NULL).str;
			JSONObject islands = temJson.GetField("islands",JSONObject.Type.NULL);
			node._barrierList = new ArrayList(islands.list.Count);
			
			for(int j = 0; j < islands.list.Count ; j++){
				
				JSONObject islandJson = islands.list[j];
				sProt5111Barrier item;
				item = new sProt5111Barrier();
				item._barrierId = islandJson.GetField("barrierId",JSONObject.Type.NULL).n;
				
				// X and Y use Game.IntToFloat but scale uses Game.IntToFloat100, so the two
				// conversions are not interchangeable; barrierAngle is stored unconverted.
				item._barrierX      = Game.IntToFloat(islandJson.GetField("barrierX",    JSONObject.Type.NULL).n);
				item._barrierY      = Game.IntToFloat(islandJson.GetField("barrierY",    JSONObject.Type.NULL).n);
				item._barrierAngle  =                 islandJson.GetField("barrierAngle",JSONObject.Type.NULL).n;
				item._barrierScale  = Game.IntToFloat100(islandJson.GetField("barrierScale",JSONObject.Type.NULL).n);
						
				node._barrierList.Add(item);
			}
			prot._mapList.Add(node);
		}
		return prot;
	}	
}
