using System.Collections;
using UnityEngine;
using System;

public class sProt5104
{
	public int _playerCount;
    public float _mapW;
    public float _mapH;
    public int _selfSideCount;
    public long _time;
    public long _waitTime;
    public int _keyTime;
    public int _shipToIsLindID;
    public ArrayList _playList;
}

public class LimitSkillUse
{
    public int _skillId;
    public int _limitCount;
    public int _curUseCount;
    public int _depotSkillCount;
}
public class Prot5104 : MonoBehaviour
{
	public Prot5104 ()
	{
	}

    //开局下发玩家船只信息 
    static public sProt5104 doProtocol5104(JSONObject json, int code)
    {
        sProt5104 info = new sProt5104();

        info._playerCount = json.GetField("playerCount", JSONObject.Type.NULL).n;
        info._mapW = Game.IntToFloat(json.GetField("mapW", JSONObject.Type.NULL).n);
        info._mapH = Game.IntToFloat(json.GetField("mapH", JSONObject.Type.NULL).n);
        info._selfSideCount = json.GetField("selfSideCount", JSONObject.Type.NULL).n;
        info._time = json.GetField("time", JSONObject.Type.LONG).ln;
        info._waitTime = json.GetField("waitTime", JSONObject.Type.LONG).ln;
        info._keyTime = json.GetField("keyTime", JSONObject.Type.NULL).n;
        info._shipToIsLindID = json.GetField("shipToIslindId", JSONObject.Type.NULL).n;
        JSONObject obj = json.GetField("players", JSONObject.Type.NULL);

        int PlayNum = obj.list.Count;
        info._playList = new System.Collections.ArrayList(PlayNum);
        for (int i = 0; i < PlayNum; ++i)
        {
            sProt5104List info2;
            info2 = new sProt5104List();
            JSONObject child = obj.list[i];
            info2._playId = child.GetField("playerId", JSONObject.Type.LONG).ln;
            info2._shipId = child.GetField("shipId", JSONObject.Type.NULL).n;
            info2._campId = child.GetField("camp", JSONObject.Type.NULL).n;

            info2._x = Game.IntToFloat(child.GetField("x", JSONObject.Type.NULL).n);
            info2._y = Game.IntToFloat(child.GetField("y", JSONObject.Type.NULL).n);
            info2._shipHP = child.GetField("shipHp", JSONObject.Type.NULL).n;
            JSONObject obj2 = child.GetField("arms", JSONObject.Type.NULL);
            
            info2._armList = new System.Collections.ArrayList(obj2.list.Count);
            foreach (JSONObject JSON_child in obj2.list)
            {
                sProt5104ArmList info3;
                info3 = new sProt5104ArmList();
                info3._armId = JSON_child.GetField("skillId", JSONObject.Type.NULL).n;
                info3._order = JSON_child.GetField("order", JSONObject.Type.NULL).n;
                if (info2._playId == Game.getGame().playid) //自己
                {
                    info3._specialType = JSON_child.GetField("payType", JSONObject.Type.NULL).n;
                    if (info3._specialType == 1) //限量
                    {
                        info3._count = JSON_child.GetField("count", JSONObject.Type.NULL).n;
                    }
                }                
                
                info2._armList.Add(info3);
            }            
            info._playList.Add(info2);
        }
        Debug.Log("5104 end");
        return info;
    }
}
