/*
 * Plain data holders for a queue room and its players, with two lookups that scan the player list
 * and treat a null list as empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class QueueRoomPlayerInfo
{
    public long _playerId;//玩家id
    public string _nickName;//玩家昵称
    public int _shipType;//战机类型
    public long _time;//开战3分钟框比较用
    public bool _isTeam;//是否是组队加入的
}
/**排队房间类*/
public class QueueRoomInfo
{
    public int _roomId;//房间id
    public QueueRoomshow _queueRoomshow;
    /*房间中玩家列表*/
    public List<QueueRoomPlayerInfo> _playerList = null;

    /**得到当前房间中的某种战机的数量*/
    public int GetCurShipTypeCount(int shipType)
    {
        // Counts members whose ship type equals the given one, so an unmatched type gives 0.
        int count = 0;
        if (null == _playerList)
        {
            return count;
        }
        foreach (QueueRoomPlayerInfo playerInfo in _playerList)
        {
            if (playerInfo._shipType == shipType)
            {
                ++count;
            }
        }

        return count;
    }
    /*获取玩家是否在房间*/
    public bool IsPlayerInRoom(long playerId)
    {
        // The scan stops at the first member with that id.
        if (null == _playerList)
        {
            return false;
        }
        foreach (QueueRoomPlayerInfo playerInfo in _playerList)
        {
            if (playerInfo._playerId == playerId)
            {
                return true;
            }
        }
        return false;
    }
}
