/*
 * Holds the state shared by pre-battle team rooms (room id, leader, chosen map, selectable maps
 * and members) and drives the matching-wait screen. A subclass fills _maps and _battlePlayerList
 * and reacts to server messages. The helpers here look players and maps up by id, merge repeated
 * player entries and keep the leader at index 0 of the member list. Init must run before any view
 * is opened because it loads the prefabs those views are spawned from. Clear puts the room fields
 * back to their starting values and closes any view that was opened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BattleRoom : MonoBehaviour
{
    /// <summary>
    /// Records whether the local player built the room or entered an existing one; Null is the
    /// value before a room exists and after Clear.
    /// </summary>
    public enum BattleRoomCreateType
    {
        BattleRoomCreateType_Null = -1,
        BattleRoomCreateType_Create = 0,
        BattleRoomCreateType_Join = 1
    };
    /// <summary>
    /// Countdown value handed to the matching-wait view in teamMatch; Clear sets it back to 300.
    /// </summary>
    protected int TotalTimeCount = 300;
    protected BattleType _battleType = BattleType.BATTLE_TYPE_NULL;
    protected SocialView _socialView = null;
    protected ShipChooseView _shipChooseView = null;
    protected MatchingWaitUI _matchWaitView = null;
    protected GameObject _socialViewPrefab = null;
    protected GameObject _shipChooseViewPrefab = null;
    protected GameObject _matchingWaitPrefab = null;
    protected UserInfo _userInfo;
    protected GameObject _motherAnchor = null;

    /// <summary>
    /// Selectable maps; GetMapInfo falls back to the entry with map id 0 when _mapId is not among
    /// them.
    /// </summary>
    public List<sProt5111Map> _maps = null;
    public BattleRoomCreateType _createType = BattleRoomCreateType.BattleRoomCreateType_Null;
    public long _roomId = -1;
    /// <summary>
    /// Room members, re-sorted after each add or removal so that the leader sits first.
    /// </summary>
    public List<BattlePlayer> _battlePlayerList = null;
    public int _mapId = 0;
    /// <summary>
    /// -1 marks the state before a room exists and after Clear.
    /// </summary>
    public long _leaderId = -1;
    public bool isMatching = false;
    /// <summary>
    /// Player chosen for kicking, held between the confirmation prompt and its answer; -1 when no
    /// kick is pending.
    /// </summary>
    protected long _KickOutPlayerId = -1;



    public abstract void ChangeState();
    public abstract void ChangeMap(int mapId);
    public abstract void kickOut(long playId);
    public abstract void onChooseShip(int shipPosition);
    public abstract void OpenInviteView();
    public abstract void CloseRoom();
    public abstract int GetBattleRoomPlayerCount();
    public abstract bool IsPlayerAllReady();
    public abstract void OpenChooseShipView();

    /**
     *得到战斗类型
     */
    public BattleType BattleType
    {
        get { return _battleType; }
    }
    /**初始化*/
    public virtual void Init(UserInfo userInfo, GameObject motherAnchor)
    {
        // Keeps the parent anchor that teamMatch and the subclass views are attached under. Each
        // prefab that is missing at its Resources path leaves its field null because of the as
        // cast.
        _motherAnchor = motherAnchor;
        _userInfo = userInfo;
        _socialViewPrefab = Resources.Load("UI/Views/SocialView") as GameObject;
        _shipChooseViewPrefab = Resources.Load("UI/Views/ShipChooseView") as GameObject;
        _matchingWaitPrefab = Resources.Load("UI/MatchingWaitUI/MatchingWaitUI") as GameObject;
    }

    /**重置*/
    public virtual void Clear()
    {
        // Fields are reset first, then each view is closed only if one was created; the view
        // references themselves are not set to null here.
        TotalTimeCount = 300;
        _battleType = BattleType.BATTLE_TYPE_NULL;
        _battlePlayerList.Clear();
        _maps.Clear();
        _createType = BattleRoomCreateType.BattleRoomCreateType_Null;
        _roomId = -1;
        _mapId = 0;
        _leaderId = -1;
        isMatching = false;
        if (null != _matchWaitView)
        {
            _matchWaitView.AutoClose();
        }
        if (null != _shipChooseView)
        {
            _shipChooseView.autoClose();
        }
        if (null != _socialView)
        {
            _socialView.autoClose();
        }
    }
    /**获取玩家*/
    public BattlePlayer GetPlayer(long playId)
    {
        // Linear search by player id; returns null when the list was never created or no member
        // has that id.
        if (null == _battlePlayerList)
        {
            return null;
        }
        foreach (BattlePlayer battlePlayer in _battlePlayerList)
        {
            if (playId == battlePlayer._playerId)
            {
                return battlePlayer;
            }
        }
        return null;
    }
    /**获取自己的队员*/
    public BattlePlayer MyBattlePlayer()
    {
        // Looks up the local player by the game's current player id; null if the local player is
        // not in the list.
        return GetPlayer(Game.getGame().playid);
    }
    /**添加玩家*/
    protected void AddPlayer(BattlePlayer battlePlayer)
    {
        // A repeated id updates the existing entry in place (ready flag, level, name, ship) and
        // returns without re-sorting, so this path never adds the same id twice.
        foreach (BattlePlayer player in _battlePlayerList)
        {
            if (battlePlayer._playerId == player._playerId)
            {
                player._isReady = battlePlayer._isReady;
                player._level = battlePlayer._level;
                player._nickName = battlePlayer._nickName;
                player._shipId = battlePlayer._shipId;
                player._shipType = battlePlayer._shipType;
                return;
            }
        }
        // The newcomer may be the leader, so the leader is moved back to index 0.
        _battlePlayerList.Add(battlePlayer);
        SortPlayerToLeader();
    }
    /**移除玩家*/
    protected void RemovePlayer(long playerId)
    {
        // Removes only the first member with that id; an unknown id leaves the list unchanged, but
        // the leader order is still re-checked, which matters when _leaderId was changed just
        // before the call.
        BattlePlayer tmpPlayer = null;
        foreach (BattlePlayer player in _battlePlayerList)
        {
            if (playerId == player._playerId)
            {
                tmpPlayer = player;
                break;
            }
        }
        if (null != tmpPlayer)
        {
            _battlePlayerList.Remove(tmpPlayer);
        }

        SortPlayerToLeader();
    }

    /**排序，把队长放到第一个*/
    protected void SortPlayerToLeader()
    {
        // Nothing to reorder with zero or one member, or when the leader already sits first.
        if ((null == _battlePlayerList) || (_battlePlayerList.Count <= 1))
        {
            return;
        }
        if (_battlePlayerList[0]._playerId == _leaderId)
        {
            return;
        }
        // Moves the leader to index 0 while the others keep their relative order, e.g. [A, B, L]
        // with leader L becomes [L, A, B]; if the leader id is not in the list nothing moves.
        BattlePlayer tmpPlayer = null;
        foreach (BattlePlayer player in _battlePlayerList)
        {
            if (_leaderId == player._playerId)
            {
                tmpPlayer = player;
                break;
            }
        }
        if (null != tmpPlayer)
        {
            _battlePlayerList.Remove(tmpPlayer);
            _battlePlayerList.Insert(0, tmpPlayer);
        }
    }
    /**获取同参战机的队员*/
    public List<BattlePlayer> GetBattlePlayerList(int shipType)
    {
        // Builds a new list on each call; an unmatched ship type gives an empty list.
        List<BattlePlayer> retList = new List<BattlePlayer>();
        foreach (BattlePlayer player in _battlePlayerList)
        {
            if (shipType == player._shipType)
            {
                retList.Add(player);
            }
        }
        return retList;
    }
    /**获取地图信息*/
    public sProt5111Map GetMapInfo()
    {
        // First pass looks for the chosen map; if _mapId is not listed, the second pass returns
        // the map with id 0, and null comes back only when neither is present.
        foreach (sProt5111Map map in _maps)
        {
            Debug.Log(map._mapId);
            if (_mapId == map._mapId)
            {
                return map;
            }
        }
        foreach (sProt5111Map map in _maps)
        {
            if (0 == map._mapId)
            {
                return map;
            }
        }

        return null;
    }

    public bool IsSelfLeader()
    {
        // True only when the leader id equals the local player's id.
        if (_leaderId == Game.getGame().playid)
            return true;
        else
            return false;
    }

    /**组队匹配*/
    public void teamMatch()
    {
        // Matching is marked as started before the wait screen is spawned under the mother anchor.
        isMatching = true;
        GameObject matchingWaitObj = NGUITools.AddChild(_motherAnchor, _matchingWaitPrefab);
        _matchWaitView = matchingWaitObj.GetComponent<MatchingWaitUI>();
        if (null != _matchWaitView)
        {
            sProt5111Map map = GetMapInfo();
            // Without map info the spawned view is left with no data and no timer.
            if (null == map)
                return;
            string desFstLang = (BattleType.BATTLE_TYPE_SQUAD == _battleType) ? Localization.instance.Get("MatchingWaitUI_Squad_Des") : Localization.instance.Get("MatchingWaitUI_Item_Des");
            string desSndLang = (BattleType.BATTLE_TYPE_SQUAD == _battleType) ? Localization.instance.Get("MatchingWaitUI_Squad_Des_1") : Localization.instance.Get("MatchingWaitUI_Item_Des_1");
            // Squad battles use the squad text keys and hide the change option; every other battle
            // type uses the item keys and shows it.
            bool isShowChange = (BattleType.BATTLE_TYPE_SQUAD == _battleType) ? false : true;
            // The image key is "Map_" plus the map's image id, e.g. image id 100 gives "Map_100".
            _matchWaitView.UpdateInitData("Map_" + map._imgId, desFstLang, TotalTimeCount, desSndLang, map._name, IsSelfLeader(), isShowChange);

            if (IsSelfLeader())//队长可以取消匹配
            {
                // Only the leader gets a cancel handler; it calls ChangeState, whose request is
                // chosen by the subclass.
                _matchWaitView.cancelEvent = new OnMatchCanel(ChangeState);
            }

            _matchWaitView.BeginTimer();
        }
    }
    protected void MatchCancel()
    {
        // Clears the matching flag and closes the wait view if one exists; the view reference is
        // kept.
        isMatching = false;
        if (null != _matchWaitView)
        {
            _matchWaitView.AutoClose();
        }
    }
}
