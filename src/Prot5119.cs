/*
 * Parses the level table reply. Each entry of "levels" becomes an sProt5119Item holding a level
 * number and its exp value, stored in _levels in JSON order, with _size as the count.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Game/Protocol/Prot5119")]

public class Prot5119 : MonoBehaviour
{
	public Prot5119()
	{
		
	}
	
    /// <summary>
    /// The method is static, so it is called without an instance even though the class derives from
    /// MonoBehaviour.
    /// </summary>
    public static sProt5119 doProtocol5119(JSONObject json, int code)
	{
		sProt5119 prot;
		prot = new sProt5119();
		JSONObject array = json.GetField("levels",JSONObject.Type.NULL);
		prot._size = array.list.Count;
		prot._levels = new ArrayList(prot._size);
		
		for(int i=0 ; i<prot._size ; i++)
		{
			sProt5119Item item ;
			item = new sProt5119Item() ;
			JSONObject temJson = array.list[i];
			item._level = temJson.GetField("level",JSONObject.Type.NULL).n;
			item._exp = temJson.GetField("exp",JSONObject.Type.NULL).n;
			
			prot._levels.Add(item);
			
		}
		return prot;
	}
}
