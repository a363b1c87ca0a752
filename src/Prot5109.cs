/*
 * Turns a server ship-list reply into an sProt5109. Each entry of "armArray" becomes an
 * sProt5109List holding the ship's stats, three name/value property pairs and a nested list of
 * per-state records, and each state record carries its own list of arm numbers. The method is
 * static and keeps no state. Every ArrayList is sized from the JSON count it is built from, so
 * each stored count matches its list length. Radii, speeds and scopes pass through
 * Game.IntToFloat, while the other numbers are copied as integer .n values.
 */
using UnityEngine;
using System;
using System.Collections;

public class Prot5109
{
    public Prot5109()
    {
        
    }
	/// <summary>
	/// Builds the whole result in one pass and never reads code. Entries keep the JSON order, so
	/// index i of _shipList matches index i of armArray.
	/// </summary>
	public static sProt5109 doProtocol5109(JSONObject json,int code)
	{
		sProt5109 prot = new sProt5109();
		JSONObject array = json.GetField("armArray",JSONObject.Type.NULL);
		// _shipNum is taken from the array before the loop and then bounds the loop, so it equals
		// the final _shipList count.
		prot._shipNum 		= array.list.Count;
		prot._shipList		= new ArrayList(prot._shipNum);		
		
		for(int i=0 ; i<prot._shipNum ; i++){
			sProt5109List item = new sProt5109List() ;
			JSONObject temJson = array.list[i];
			item._shipID 		= temJson.GetField("shipId",JSONObject.Type.NULL).n;
			item._shipName  	= temJson.GetField("shipName",JSONObject.Type.NULL).str;
			
			item._shipKeyNum 	= temJson.GetField("keyNum",JSONObject.Type.NULL).n;
			// When Game.ISEDITOR is set, the received keyNum is overwritten with 120 for every
			// ship, so editor runs ignore the server value.
			if(Game.ISEDITOR){
				item._shipKeyNum = 120	;
			}
			item._shipMaxOP 	= temJson.GetField("shipOp",JSONObject.Type.NULL).n;
			// shipR goes through Game.IntToFloat, as the state speed and scope fields below do;
			// the remaining ship stats stay integers.
			item._shipRadius 	= Game.IntToFloat(temJson.GetField("shipR",JSONObject.Type.NULL).n);
			item._shipMaxHP 	= temJson.GetField("shipHp",JSONObject.Type.NULL).n;
			item._shipType 		= temJson.GetField("shipType",JSONObject.Type.NULL).n;
			item._superShipType = temJson.GetField("superShipType",JSONObject.Type.NULL).n;
			
			item._shipSkillNum 	= temJson.GetField("skillNum",JSONObject.Type.NULL).n;
			item._shipModelId 	= temJson.GetField("modelId",JSONObject.Type.NULL).n;
			item._shipSellPrice = temJson.GetField("sellPrice",JSONObject.Type.NULL).n;
			item._shipNeedLevel = temJson.GetField("needLevel",JSONObject.Type.NULL).n;
			item._armor			= temJson.GetField("armor",JSONObject.Type.NULL).n;
			item._sunderArmor   = temJson.GetField("sunderArmor",JSONObject.Type.NULL).n;
			item._fatalProbability       = temJson.GetField("fatalProbability",JSONObject.Type.NULL).n;
			item._structure     = temJson.GetField("structure",JSONObject.Type.NULL).n;
			item._shipTwoType 	= temJson.GetField("shipFeature",JSONObject.Type.NULL).n;
			
			// The property slots pair up by number: property1/ability1 fill
			// _propertyName/_propertyVale, property2/ability2 fill the 1-suffixed fields, and
			// property3/ability3 fill the 2-suffixed fields.
			item._propertyName 	= temJson.GetField("property1",JSONObject.Type.NULL).str;
			item._propertyVale  = temJson.GetField("ability1",JSONObject.Type.NULL).n;
			item._propertyName1 = temJson.GetField("property2",JSONObject.Type.NULL).str;
			item._propertyVale1 = temJson.GetField("ability2",JSONObject.Type.NULL).n;
			item._propertyName2 = temJson.GetField("property3",JSONObject.Type.NULL).str;
			item._propertyVale2 = temJson.GetField("ability3",JSONObject.Type.NULL).n;
            
            item._shipQualityType = temJson.GetField("shipQualityType",JSONObject.Type.NULL).n;
			
			JSONObject arrayState = temJson.GetField("stateArray",JSONObject.Type.NULL);
			// Uses the same count-then-fill pattern as the ship list, so _shipStateNum equals the
			// number of sProt5109StateList nodes added.
			item._shipStateNum = arrayState.list.Count;
			item._shipStateList = new ArrayList(item._shipStateNum);		
			
			for(int j=0 ; j< item._shipStateNum ; j++){
				JSONObject temStateJson = arrayState.list[j];
				
				sProt5109StateList node ;
				node = new sProt5109StateList();
				node._shipOpValue = temStateJson.GetField("anoxia",JSONObject.Type.NULL).n;
				node._shipStateHedge = temStateJson.GetField("dodge",JSONObject.Type.NULL).n;
				node._shipStateHit = temStateJson.GetField("hit",JSONObject.Type.NULL).n;
				node._shipStateMoveSpeed = Game.IntToFloat(temStateJson.GetField("speed",JSONObject.Type.NULL).n);
				node._shipStateWhellTime = temStateJson.GetField("veerSpeed",JSONObject.Type.NULL).n;
				
				node._shipStateType = temStateJson.GetField("state",JSONObject.Type.NULL).n;
				node._shipStateName = temStateJson.GetField("stateName",JSONObject.Type.NULL).str;
				node._shipStateSonarRadius = Game.IntToFloat(temStateJson.GetField("scoutScope",JSONObject.Type.NULL).n);
                //新的状态属性
                node._shipBasalScope = Game.IntToFloat(temStateJson.GetField("basalScope", JSONObject.Type.NULL).n);
                node._shipScope = Game.IntToFloat(temStateJson.GetField("scope", JSONObject.Type.NULL).n);
                node._shipStateDefence = temStateJson.GetField("defense", JSONObject.Type.NULL).n;

				JSONObject arms = temStateJson.GetField("arms",JSONObject.Type.NULL);
				// Each state's arms are stored as boxed ints in JSON order. An empty arms array
				// gives an empty list, not null.
				node._shipStateArms = new ArrayList(arms.list.Count);
				for(int k = 0; k < arms.list.Count ; k++){
					node._shipStateArms.Add(arms.list[k].n);
				}
				item._shipStateList.Add(node);
			}
			prot._shipList.Add(item);
			
		}
		
		return prot;
	}
	
}
