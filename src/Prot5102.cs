/*
 * Parses the room status update sent when a player enters into an sProt5102. It reads the room id,
 * map id, counts, entry status and the id in mainPlayerId, then builds one sProt5102List per
 * players element with id, ready state and order, in array order.
 */
using System.Collections;
using UnityEngine;
using System;

public class Prot5102
{
	public Prot5102 ()
	{
	}

    //进入房间状态更新-返回玩家列表
    static public sProt5102 doProtocol5102(JSONObject json, int code)
    {

        sProt5102 info;
        info = new sProt5102();
        info._roomID = json.GetField("roomId", JSONObject.Type.LONG).ln;
        // mapId is narrowed to a byte, so only its low eight bits are kept.
        info._mapID = (byte)json.GetField("mapId", JSONObject.Type.NULL).n;
        info._roomCount = json.GetField("roomCount", JSONObject.Type.NULL).n;
        info._playerSize = json.GetField("playerSize", JSONObject.Type.NULL).n;
        info._enterStat = (byte)json.GetField("enterStat", JSONObject.Type.NULL).n;
        info._mainPlayerId = json.GetField("mainPlayerId", JSONObject.Type.LONG).ln;
        JSONObject obj = json.GetField("players", JSONObject.Type.NULL);

        int PlayNum = obj.list.Count;


        info._playList = new System.Collections.ArrayList(PlayNum);
        for (int i = 0; i < PlayNum; ++i)
        {
            sProt5102List player;
            player = new sProt5102List();
            JSONObject child = obj.list[i];
            player._playId = child.GetField("playerId", JSONObject.Type.LONG).ln;
            // prepareState is the one per-player field this message adds beyond the entry reply
            // that doProtocol5101 parses.
            player._prepareState = (byte)child.GetField("prepareState", JSONObject.Type.NULL).n;
            player._order = child.GetField("order", JSONObject.Type.NULL).n;
            info._playList.Add(player);
        }



        return info;
    }
}
