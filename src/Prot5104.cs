/*
 * Parses the match start message into an sProt5104: map size, counts, timing values and, for each
 * player, the ship, camp, position, hit points and equipped arms. Coordinates and map size pass
 * through Game.IntToFloat. Pay type and stock are read only for the local player's arms, matched
 * against Game.getGame().playid, so that id must be set before parsing.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Result of doProtocol5104; _playList holds sProt5104List entries, which VoiceSetting later reads
/// through Game.getGame().info5104.
/// </summary>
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
        // The key in the message is spelled shipToIslindId.
        info._shipToIsLindID = json.GetField("shipToIslindId", JSONObject.Type.NULL).n;
        JSONObject obj = json.GetField("players", JSONObject.Type.NULL);

        int PlayNum = obj.list.Count;
        info._playList = new System.Collections.ArrayList(PlayNum);
        for (int i = 0; i < PlayNum; ++i)
        {
            sProt5104List player;
            player = new sProt5104List();
            JSONObject child = obj.list[i];
            player._playId = child.GetField("playerId", JSONObject.Type.LONG).ln;
            player._shipId = child.GetField("shipId", JSONObject.Type.NULL).n;
            player._campId = child.GetField("camp", JSONObject.Type.NULL).n;

            player._x = Game.IntToFloat(child.GetField("x", JSONObject.Type.NULL).n);
            player._y = Game.IntToFloat(child.GetField("y", JSONObject.Type.NULL).n);
            player._shipHP = child.GetField("shipHp", JSONObject.Type.NULL).n;
            JSONObject arms = child.GetField("arms", JSONObject.Type.NULL);
            
            // Each player's arm list gets its initial size from the arms array and is filled in
            // array order.
            player._armList = new System.Collections.ArrayList(arms.list.Count);
            foreach (JSONObject armJson in arms.list)
            {
                sProt5104ArmList arm;
                arm = new sProt5104ArmList();
                arm._armId = armJson.GetField("skillId", JSONObject.Type.NULL).n;
                arm._order = armJson.GetField("order", JSONObject.Type.NULL).n;
                // Pay type is read only for the local player's own arms; for every other player,
                // _specialType and _count stay as a new sProt5104ArmList holds them.
                if (player._playId == Game.getGame().playid) //自己
                {
                    arm._specialType = armJson.GetField("payType", JSONObject.Type.NULL).n;
                    // count is read only when payType is 1; any other pay type leaves _count
                    // untouched.
                    if (arm._specialType == 1) //限量
                    {
                        arm._count = armJson.GetField("count", JSONObject.Type.NULL).n;
                    }
                }                
                
                player._armList.Add(arm);
            }            
            info._playList.Add(player);
        }
        Debug.Log("5104 end");
        return info;
    }
}
