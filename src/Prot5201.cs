/*
 * Parses the player's item inventory. Each entry of "props" becomes an sProt5201Item pairing an
 * item id with the number held, stored in _tools in server order.
 */
using UnityEngine;
using System;
using System.Collections;

public class sProt5201 {
	public ArrayList _tools;

	public sProt5201(){}
}

public class sProt5201Item{
	public int _toolId;
	public int _toolNum;
}
public class Prot5201 {
	
	public Prot5201(){}
	

	public static sProt5201 doProtocol5201(JSONObject json,int code){
		sProt5201 prot = new sProt5201();
		JSONObject array = json.GetField("props",JSONObject.Type.NULL);
		prot._tools = new ArrayList(array.list.Count);
		
		for(int i=0 ; i<array.list.Count ; i++){
			JSONObject temJson = array.list[i];
			sProt5201Item item = new sProt5201Item();
			item._toolId = temJson.GetField("id",JSONObject.Type.NULL).n;
			// Only id and count are read, so showing an entry's name or price needs a separate
			// lookup by _toolId.
			item._toolNum = temJson.GetField("count",JSONObject.Type.NULL).n;
			prot._tools.Add(item);

		}
		return prot;
	}
}
