/*
 * Parses a room-list reply into an sProt5100. It reads the current and total page numbers, then
 * builds one sProt5100List per entry of the rooms array, each holding the room id, password flag,
 * player count and capacity.
 */
using System.Collections;
using UnityEngine;
using System;

public class Prot5100
{
	public Prot5100 ()
	{
	}

    /**
     *   房间列表
     */
    static public sProt5100 doProtocol5100(JSONObject json, int code)
    {
        sProt5100 info;
        info = new sProt5100();

        info._currentPage = json.GetField("page", JSONObject.Type.NULL).n;
        info._allPage = json.GetField("allPage", JSONObject.Type.NULL).n;

        JSONObject obj = json.GetField("rooms", JSONObject.Type.NULL);
        // The room count is the length of the rooms array and also sets the initial size of
        // _roomList, so an empty array gives zero rooms and an empty list.
        info._roomNum = obj.list.Count;
        info._roomList = new System.Collections.ArrayList(info._roomNum);
        for (int i = 0; i < info._roomNum; ++i)
        {
            sProt5100List room;
            room = new sProt5100List();
            JSONObject child = obj.list[i];
            room._roomID = child.GetField("roomId", JSONObject.Type.LONG).ln;
            // hasPassword is read as a number and narrowed to a byte flag.
            room._hasPassword = (byte)child.GetField("hasPassword", JSONObject.Type.NULL).n;
            room._num = child.GetField("playerSize", JSONObject.Type.NULL).n;
            room._maxNum = child.GetField("admitSize", JSONObject.Type.NULL).n;
            info._roomList.Add(room);
        }
        return info;
    }
}
