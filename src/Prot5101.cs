/*
 * Parses the reply to entering a room into an sProt5101. It reads the room id, password flag, room
 * and player counts and entry status, then builds one sProt5101List per element of players,
 * holding that player's id and order.
 */
using System.Collections;
using UnityEngine;
using System;

public class Prot5101
{
	public Prot5101 ()
	{
	}

    //进入房间
    static public sProt5101 doProtocol5101(JSONObject json, int code)
    {
        sProt5101 info;
        info = new sProt5101();
        info._roomID = json.GetField("roomId", JSONObject.Type.LONG).ln;
        info._hasPassword = (byte)json.GetField("hasPassword", JSONObject.Type.NULL).n;
        info._roomCount = json.GetField("roomCount", JSONObject.Type.NULL).n;
        info._playerSize = json.GetField("playerSize", JSONObject.Type.NULL).n;
        info._enterStat = (byte)json.GetField("enterStat", JSONObject.Type.NULL).n;
        JSONObject obj = json.GetField("players", JSONObject.Type.NULL);

        // The list is sized from the players array and filled in the array's order; an empty array
        // gives an empty list.
        int PlayNum = obj.list.Count;


        info._playList = new System.Collections.ArrayList(PlayNum);
        for (int i = 0; i < PlayNum; ++i)
        {
            sProt5101List player;
            player = new sProt5101List();
            JSONObject child = obj.list[i];
            player._playId = child.GetField("playerId", JSONObject.Type.LONG).ln;
            player._order = child.GetField("order", JSONObject.Type.NULL).n;
            info._playList.Add(player);
        }



        return info;
    }
}
