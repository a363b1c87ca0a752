/*
 * Parses the equipment catalogue. Each entry of "equipnents" becomes an sProt5202List with its id,
 * arm id, name, coin and gem prices, a byte type and a description. It also gets a list of the
 * numbers in its "rely" array. A log line is written once the loop ends.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

[AddComponentMenu("Game/Protocol/Prot5202")]

public class Prot5202{
	public Prot5202(){}
	

	public static sProt5202 doProtocol5202(JSONObject json,int code){
		sProt5202 prot;
		prot = new sProt5202();

		// The key is spelled "equipnents" and must match the server string exactly.
		JSONObject array = json.GetField("equipnents",JSONObject.Type.NULL);
		prot._equipnentList = new ArrayList(array.list.Count);

		for(int i=0 ; i<array.list.Count ; i++){
			JSONObject temJson = array.list[i];
			sProt5202List item;
			item = new sProt5202List();
			item._equipnentId = temJson.GetField("equipnentId",JSONObject.Type.NULL).n;
			item._armId = temJson.GetField("armId",JSONObject.Type.NULL).n;
			item._name = temJson.GetField("name",JSONObject.Type.NULL).str;
			item._price = temJson.GetField("price",JSONObject.Type.NULL).n;
			item._gemPrice = temJson.GetField("gemPrice",JSONObject.Type.NULL).n;
			// In the default unchecked context, the cast to byte keeps only the low 8 bits, so a
			// type of 300 would be stored as 44.
			item._type = (byte)temJson.GetField("type",JSONObject.Type.NULL).n;
			item._des = temJson.GetField("des",JSONObject.Type.NULL).str;


			JSONObject rely = temJson.GetField("rely",JSONObject.Type.NULL);
			item._relyList = new ArrayList(rely.list.Count);
			// rely values are stored as boxed ints in JSON order; an empty array gives an empty
			// list.
			foreach(JSONObject js in rely.list){
				item._relyList.Add(js.n);
			}
			prot._equipnentList.Add(item);
			
		}
		Debug.Log("5202 End");
		return prot;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
