/*
 * Builds the battlefield opening state: three integers (battleState, curBout, boutTime), then four
 * arrays parsed in turn. "cdSkills" entries become sProt5531CdSkillItem, "paySkills" entries
 * become sProt5531PaySkillItem, "flags" entries become positioned sProt5401 objects, and
 * "playerList" entries become sProt5531PlayerInfo. Each list is presized from the count of its
 * JSON array and filled in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 战场开场状态通知
public class sProt5531
{
	public int _battleState;			//战场状态	INT	0：商战开始战斗中 1：商战开始战斗中
public int _curBout;				//	当前回合	INT	
public int _boutTime;				//	当前回合剩余时间	INT	
/// <summary>
/// Holds sProt5531CdSkillItem objects; readers cast each element to that type.
/// </summary>
public ArrayList _cdSkilllist;  // 技能CD信息
/// <summary>
/// Holds sProt5531PaySkillItem objects.
/// </summary>
public ArrayList _paySkillList; // 可购买技能信息
/// <summary>
/// Holds sProt5401 flag objects with converted float coordinates.
/// </summary>
public ArrayList _flagList;		// 旗子列表
/// <summary>
/// Unlike the three ArrayList fields, players are kept in a typed list.
/// </summary>
public List<sProt5531PlayerInfo> _playerList;
}


public class sProt5531PlayerInfo
{
	public long _playerId;
	public int _isDie;// 是否死亡 0:否 1:是
}

public class Prot5531 : MonoBehaviour

{

	public Prot5531 ()
	{
	}

	//协议类型
	public static sProt5531 doProtocol5531(JSONObject json, int code)

	{

		sProt5531	protItem = new sProt5531 ();

		protItem._battleState = json.GetField ("battleState", JSONObject.Type.NULL).n;
		protItem._curBout = json.GetField ("curBout", JSONObject.Type.NULL).n;
		protItem._boutTime = json.GetField ("boutTime", JSONObject.Type.NULL).n;

		JSONObject cdSkillArray = json.GetField ("cdSkills", JSONObject.Type.NULL);
		// Two cdSkills entries give capacity 2 and two items.
		protItem._cdSkilllist = new ArrayList (cdSkillArray.list.Count);
		for (int i = 0; i < cdSkillArray.list.Count; i++) 
		{
			sProt5531CdSkillItem item;
			item = new sProt5531CdSkillItem ();

			JSONObject itemJson = cdSkillArray.list [i];

			item._skillId = itemJson .GetField ("skillId", JSONObject.Type.NULL).n;
			// The short key "surT" fills _cdSurplusKey.
			item._cdSurplusKey = itemJson .GetField ("surT", JSONObject.Type.NULL).n;
			protItem._cdSkilllist.Add (item);
		}


		JSONObject paySkillArray = json.GetField ("paySkills", JSONObject.Type.NULL);
		protItem._paySkillList = new ArrayList (paySkillArray.list.Count);
		for (int i = 0; i < paySkillArray.list.Count; i++) 
		{
			sProt5531PaySkillItem item;
			item = new sProt5531PaySkillItem ();

			JSONObject itemJson = paySkillArray.list [i];

			item._skillId = itemJson .GetField ("skillId", JSONObject.Type.NULL).n;
			// The short key "surC" fills _userNum.
			item._userNum = itemJson .GetField ("surC", JSONObject.Type.NULL).n;
			protItem._paySkillList.Add (item);
		}

			JSONObject flagsArray = json.GetField ("flags", JSONObject.Type.NULL);
		protItem._flagList = new ArrayList (flagsArray.list.Count);
		for (int i = 0; i < flagsArray.list.Count; i++) {
			sProt5401 item;
			item = new sProt5401 ();

			JSONObject itemJson = flagsArray .list [i];

			item._flagId = itemJson .GetField ("flagId", JSONObject.Type.NULL).n;
			item._playerId = itemJson .GetField ("playerId", JSONObject.Type.LONG).ln;
			// Coordinates arrive as integers and pass through Game.IntToFloat, so _x and _y hold
			// its converted values, not the raw numbers.
			item._x = Game.IntToFloat (itemJson .GetField ("x", JSONObject.Type.NULL).n);
			item._y = Game.IntToFloat (itemJson .GetField ("y", JSONObject.Type.NULL).n);
			item._type = itemJson .GetField ("type", JSONObject.Type.NULL).n;
			// type and effective are kept as raw integers.
			item._effective = itemJson .GetField ("effective", JSONObject.Type.NULL).n;




			protItem._flagList.Add (item);

		}


		JSONObject playerArray = json.GetField ("playerList", JSONObject.Type.NULL);

		protItem._playerList = new List<sProt5531PlayerInfo> (playerArray.list.Count);

		for (int i = 0; i < playerArray.list.Count; i++) 
		{
			sProt5531PlayerInfo item = new sProt5531PlayerInfo();

			JSONObject itemJson = playerArray.list [i];

			item._playerId = itemJson .GetField ("playerId", JSONObject.Type.LONG).ln;
			// "die" is kept as an int flag, not converted to bool.
			item._isDie = itemJson .GetField ("die", JSONObject.Type.NULL).n;


			protItem._playerList.Add (item);

		}

		return protItem;

	}

}
