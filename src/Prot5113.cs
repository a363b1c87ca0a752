/*
 * Parses the item catalogue from "props" into an sProt5113 whose _tools list holds one
 * sProt5113Item per entry, in server order. Each item copies the id, name, type, description, sell
 * price, store type, image id, cooldown and duration.
 */
using UnityEngine;
using System;
using System.Collections;

public class sProt5113 
{
	public ArrayList _tools;
	public sProt5113(){}
}

public class sProt5113Item {
	public int _toolId;
	public string _toolName;
	public int _toolType;
	public string _Description;
    public int _price;
	public int _storeType;
	/// <summary>
	/// The image id is kept as a string read via .str, unlike the integer image ids in the other
	/// replies.
	/// </summary>
	public string _imageId;
    public long _freezeTime;
    public long _duration;
}
public class Prot5113 
{
	
	public Prot5113()
	{
		
	}

	public static sProt5113 doProtocol5113(JSONObject json, int code)
	{
		sProt5113 prot = new sProt5113();
		JSONObject array = json.GetField("props",JSONObject.Type.NULL);
		prot._tools = new ArrayList(array.list.Count);

		for(int i=0 ; i<array.list.Count ; i++){
			JSONObject temJson = array.list[i];
			sProt5113Item item = new sProt5113Item();
			item._toolId = temJson.GetField("id",JSONObject.Type.NULL).n;
			item._toolName = temJson.GetField("name",JSONObject.Type.NULL).str;
			item._toolType = temJson.GetField("type",JSONObject.Type.NULL).n;
			item._Description = temJson.GetField("des",JSONObject.Type.NULL).str;
            item._price = temJson.GetField("sellPrice", JSONObject.Type.NULL).n;
			item._storeType = temJson.GetField("storeType",JSONObject.Type.NULL).n;
			item._imageId = temJson.GetField("imgId",JSONObject.Type.NULL).str;
            // coolDown and duration are read through .n into long fields, so their range is that
            // of .n, not the wider .ln reads used for player ids.
            item._freezeTime = temJson.GetField("coolDown", JSONObject.Type.NULL).n;
            item._duration = temJson.GetField("duration", JSONObject.Type.NULL).n;
            
			prot._tools.Add(item);

		}
		return prot;
	}
}
