/*
 * Parses equipment states. Each entry of "equipnents" becomes an sProt5203List holding only an
 * equipment id and its state number, in server order.
 */
using UnityEngine;
using System;
using System.Collections;

public class Prot5203 {

	
	public Prot5203(){}
	
	public static sProt5203 doProtocol5203(JSONObject json,int code){
		sProt5203 prot;
		prot = new sProt5203();

		JSONObject array = json.GetField("equipnents",JSONObject.Type.NULL);
		prot._equipnentList = new ArrayList(array.list.Count);

		for(int i=0 ; i<array.list.Count ; i++){
			JSONObject temJson = array.list[i];
			sProt5203List item;
			item = new sProt5203List();
			item._equipnentId = temJson.GetField("equipnentId",JSONObject.Type.NULL).n;
			// Only id and state are read. Names and prices sit in sProt5202List records, which use
			// the same _equipnentId field name.
			item._state = temJson.GetField("state",JSONObject.Type.NULL).n;
			prot._equipnentList.Add(item);
		}
		return prot;
	}
}
