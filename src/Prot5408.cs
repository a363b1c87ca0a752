/*
 * Parses a team battle broadcast into sProt5408. It reads two top-level counters, then builds one
 * sProt5408ShipInfItem for each element of "unitInfoList" and appends it to _shipInfs in the same
 * order as the JSON array.
 */
using System;
using System.Collections;

// 队伍战斗信息广播
public class sProt5408ShipInfItem
{
public long _playerId;//玩家Id	INT64	
public int _shipId;//战船Id	INT	
public string _nickName;//昵称	STRING	
public int _state;//状态	INT	
public int _killCount;//击杀数	INT	
public int _hp;
public int _maxHp;
}

public class sProt5408

{
	public int _merchantmanNumber;//剩余商船个数	INT	
	public int _roundLeft;//剩余回合数	INT	
	/// <summary>
	/// An untyped list; every element that doProtocol5408 adds is an sProt5408ShipInfItem, so
	/// readers cast to that type.
	/// </summary>
	public ArrayList _shipInfs;//信息列表	SHIPINF
}


public class Prot5408

{

	public Prot5408 ()
	{
	}



	public static  sProt5408 doProtocol5408(JSONObject json, int code)

	{

		sProt5408	protItem = new sProt5408 ();



		protItem._merchantmanNumber = json.GetField ("merchantShipLeft", JSONObject.Type.NULL).n;

		protItem._roundLeft = json.GetField ("boutLeft", JSONObject.Type.NULL).n;



		JSONObject list = json.GetField ("unitInfoList", JSONObject.Type.NULL);



		// The capacity and the loop bound both come from list.list.Count, so two elements give
		// capacity 2 and two items.
		protItem._shipInfs = new ArrayList (list .list.Count);

		for (int i = 0; i < list .list.Count; i++) {



			JSONObject itemJson = list.list [i];



			sProt5408ShipInfItem	item = new sProt5408ShipInfItem ();



			item._playerId = itemJson.GetField("playerId", JSONObject.Type.LONG).ln;

			// The JSON key "armId" fills _shipId.
			item._shipId = itemJson.GetField("armId", JSONObject.Type.NULL).n;

			item._nickName = itemJson.GetField("nickName", JSONObject.Type.NULL).str;

			item._state = itemJson.GetField("state", JSONObject.Type.NULL).n;

			item._killCount = itemJson.GetField("killCount", JSONObject.Type.NULL).n;



			item._hp = itemJson.GetField("hp", JSONObject.Type.NULL).n;

			item._maxHp = itemJson.GetField("maxHp", JSONObject.Type.NULL).n;



			protItem._shipInfs.Add(item);

		}



		return protItem;



	}

}
