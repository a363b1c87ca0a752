/*
 * Parses the end-of-battle report into an sProt5118. It reads the elapsed time, the battle type
 * and win type (each cast straight to its enum), an optional squad list, and one sProt5118Item per
 * team. Teams are stored in _team in JSON order, and each carries its own _playList of
 * sProt5118PlayItem results. Flags in the data decide which fields are read: hasSquad gates the
 * squad list, and a team's type chooses between merLeft and merDied.
 */
using UnityEngine;
using System;
using System.Collections;

public class sProt5118
{
	public int _size;
	public long _useTime;
	public WinType _winType;
	public BattleType5118 _battleType;	
    /// <summary>
    /// Stays null unless hasSquad is 1, so readers must null-check _squadList before iterating it.
    /// </summary>
    public ArrayList _squadList;
	public ArrayList _team;
}

public class Prot5118
{
	public Prot5118()
	{
		
	}

	public static sProt5118 doProtocol5118(JSONObject json, int code)
	{	
	
		sProt5118 prot = new sProt5118();
		
		// useTime is read with Type.LONG and .ln, unlike the int fields around it.
		prot._useTime = json.GetField("useTime",JSONObject.Type.LONG).ln;
		
		//战斗类型
		prot._battleType = (BattleType5118)json.GetField("battleType",JSONObject.Type.NULL).n;	
		//输赢状态
		prot._winType = (WinType)json.GetField("winType", JSONObject.Type.NULL).n;

		//判断是否有战队比赛
		if(json.GetField("hasSquad", JSONObject.Type.NULL).n == 1)
		{          
            JSONObject squadArray = json.GetField("squadList", JSONObject.Type.NULL);
            prot._squadList = new ArrayList(squadArray.list.Count);
            foreach (JSONObject js in squadArray.list)
            {
                sProt5118Squad item;
                item = new sProt5118Squad();

                //战队信息
                item._squadId = js.GetField("squadId", JSONObject.Type.NULL).n;
                item._squadName = js.GetField("squadName", JSONObject.Type.NULL).str;
                //战队比赛名次
                item._squadRank = js.GetField("squadRank", JSONObject.Type.NULL).n;
                //输赢情况
                item._isWinner = (js.GetField("winner", JSONObject.Type.NULL).n == 0)?false:true;
                //变化等级
                item._squalLevelAdd = js.GetField("changeLevel", JSONObject.Type.NULL).n;
                //之前等级
                item._squadLevel = js.GetField("oldLevel", JSONObject.Type.NULL).n;



                prot._squadList.Add(item);
            }
		}

		//战斗队信息助理
		JSONObject team = json.GetField("team", JSONObject.Type.NULL);
		// _size mirrors the team count, and _team is sized to match.
		prot._size = team.list.Count;
		prot._team = new ArrayList(team.list.Count);
		
		foreach(JSONObject jsTeam in team.list)
		{
			sProt5118Item item;
			item = new sProt5118Item();
			//左队为0，右队为1，设计用于展示左右排列，左右图的资源等等
			item._type = jsTeam.GetField("type", JSONObject.Type.NULL).n;
			// Type 0 reads only merLeft and type 1 reads only merDied. Any other type value reads
			// neither, and both stay 0.
			if(item._type == 0)   
			{
				//左队倒计时复活的时时间
				item._merLeft = jsTeam.GetField("merLeft", JSONObject.Type.NULL).n;
			}
			if(item._type == 1)
			{
				//该阵营战队被消灭时间，0为未结束，单位为秒，但是该值为结束服务器时间，客户端需要自用结束时间减去开始时间即可
				item._merDied = jsTeam.GetField("merDied", JSONObject.Type.NULL).n;
			}
			item._kill = jsTeam.GetField("kill", JSONObject.Type.NULL).n;
			//胜利队标识，1为如无队1胜利，0为队0胜利，-1为平局情况或者这两队都没胜利
			item._result = jsTeam.GetField("result", JSONObject.Type.NULL).str;
			item._leftPlayer = jsTeam.GetField("leftPlayer", JSONObject.Type.NULL).n;
		
			JSONObject listArr = jsTeam.GetField("list", JSONObject.Type.NULL);
			item._playList = new ArrayList(listArr.list.Count);
		
			foreach(JSONObject jsList in listArr.list)
			{
				sProt5118PlayItem itemPlay;
				itemPlay = new sProt5118PlayItem();

				// playerId uses the LONG read as useTime does; every other player field is an int
				// or a string.
				itemPlay._playerId = jsList.GetField("playerId", JSONObject.Type.LONG).ln;

				itemPlay._armId = jsList.GetField("armId", JSONObject.Type.NULL).n;
				itemPlay._beforeLevel = jsList.GetField("beforeLevel", JSONObject.Type.NULL).n;
				itemPlay._level = jsList.GetField("level", JSONObject.Type.NULL).n;

				itemPlay._camp = jsList.GetField("camp", JSONObject.Type.NULL).n;
				itemPlay._coin = jsList.GetField("coin", JSONObject.Type.NULL).n;

				itemPlay._exp = jsList.GetField("exp", JSONObject.Type.NULL).n;

                itemPlay._beforeExp = jsList.GetField("beforeExp", JSONObject.Type.NULL).n;
				
				itemPlay._nickName = jsList.GetField("nickName", JSONObject.Type.NULL).str;
				itemPlay._online = jsList.GetField("online", JSONObject.Type.NULL).n;
				itemPlay._alive = jsList.GetField("alive", JSONObject.Type.NULL).n;
				itemPlay._bExpx2 = jsList.GetField("bExpx2", JSONObject.Type.NULL).n;
				itemPlay._bMoneyx2 = jsList.GetField("bMoneyx2", JSONObject.Type.NULL).n;

				itemPlay._hurt = jsList.GetField("hurt", JSONObject.Type.NULL).n;
				itemPlay._durable = jsList.GetField("durable", JSONObject.Type.NULL).n;

				itemPlay._spy = jsList.GetField("spy", JSONObject.Type.NULL).n;
				itemPlay._attack = jsList.GetField("attack", JSONObject.Type.NULL).n;

				item._playList.Add(itemPlay);
			}
			prot._team.Add(item);
		}
		return prot;
	}
}
