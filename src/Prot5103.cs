/*
 * Parses the room status update sent when a player leaves into an sProt5103. It reads the room id,
 * room and player counts and entry status, then builds one sProt5103List per players element with
 * that player's id and order.
 */
using System.Collections;
using UnityEngine;
using System;

public class Prot5103
{
	public Prot5103 ()
	{
	}

    //离开房间状态更新-返回玩家列表
    static public sProt5103 doProtocol5103(JSONObject json, int code)
    {

        sProt5103 info;
        info = new sProt5103();
        info._roomID = json.GetField("roomId", JSONObject.Type.LONG).ln;
        info._roomCount = json.GetField("roomCount", JSONObject.Type.NULL).n;
        info._playerSize = json.GetField("playerSize", JSONObject.Type.NULL).n;
        info._enterStat = (byte)json.GetField("enterStat", JSONObject.Type.NULL).n;
        JSONObject obj = json.GetField("players", JSONObject.Type.NULL);

        // Unlike doProtocol5102, no map id or main player id is read here; the list follows the
        // order of the players array.
        int PlayNum = obj.list.Count;


        info._playList = new System.Collections.ArrayList(PlayNum);
        for (int i = 0; i < PlayNum; ++i)
        {
            sProt5103List player;
            player = new sProt5103List();
            JSONObject child = obj.list[i];
            player._playId = child.GetField("playerId", JSONObject.Type.LONG).ln;
            player._order = child.GetField("order", JSONObject.Type.NULL).n;
            info._playList.Add(player);
        }



        return info;
    }
}
