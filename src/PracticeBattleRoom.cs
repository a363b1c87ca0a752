/*
 * Runs the practice-battle room from server messages. OnEnable registers a callback per message id
 * and OnDisable removes the same set; each callback reads the matching info object on the game
 * singleton and updates the room. A 5830 reply (room created by the local player) or a 5840 reply
 * (room joined) rebuilds the map and member lists and opens the practice view, which later
 * callbacks refresh through UpdateMembers and UpdateMap. Player actions go out as send58xx
 * requests whose results come back through those callbacks, and kicking or a leader's exit first
 * pass through a confirm box answered in WSMessageBoxCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 *开战房间 
 */
public class PracticeBattleRoom : BattleRoom
{
    /// <summary>
    /// GetBattleRoomPlayerCount reports this fixed cap, not the current number of members.
    /// </summary>
    public const int PracticeBattleRoomPlayerCount = 8;//房间最大8个人
    /// <summary>
    /// Created by CreatePracticeBattleRoom; the callbacks that refresh it expect a room to have
    /// been created first.
    /// </summary>
    private PractiseView _practiseView = null;//界面
    private GameObject _practiseViewPrefab = null;

    public PracticeBattleRoom()
    {

    }
    public override void Init(UserInfo userInfo, GameObject motherAnchor)
    {
        // Base loading runs first; the practice view prefab loaded here is the one
        // CreatePracticeBattleRoom spawns, so Init must precede room creation.
        base.Init(userInfo, motherAnchor);
        TotalTimeCount = 300;
        _practiseViewPrefab = Resources.Load("UI/Views/PractiseView") as GameObject;
    }
    /**重置*/
    public override void Clear()
    {
        // The practice view is closed after the shared reset.
        base.Clear();
        if (null != _practiseView)
            _practiseView.Close();
    }

    private void CreatePracticeBattleRoom(BattleRoomCreateType createType)
    {
        // Shared by the create and join replies; existing lists are cleared and reused, and only
        // created when still null.
        _battleType = BattleType.BATTLE_TYPE_PRACTICE;
        _createType = createType;
        isMatching = false;
        if (null == _maps)
            _maps = new List<sProt5111Map>();
        else
            _maps.Clear();

        // A random-map entry with id 0 is put first; it is also what GetMapInfo returns when
        // _mapId is not found.
        sProt5111Map randomMap = new sProt5111Map();
        randomMap._mapId = 0;
        randomMap._imgId = 100;
        randomMap._name = Localization.instance.Get("PractiseWar_Random");
        randomMap._description = Localization.instance.Get("PractiseWar_RandomDes");
        _maps.Add(randomMap);

        if (null == _battlePlayerList)
            _battlePlayerList = new List<BattlePlayer>();
        else
            _battlePlayerList.Clear();

        // The server's map list is appended after the random entry.
        foreach (sProt5111Map map in Game.getGame().info5111._mapList)
        {
            _maps.Add(map);
        }

        // Creating: the local player becomes leader and the only member, not ready, on the random
        // map, with the currently chosen ship.
        if (BattleRoomCreateType.BattleRoomCreateType_Create == createType)//创建
        {
            _roomId = Game.getGame().info5830._roomId;
            _leaderId = Game.getGame().playid;
            _mapId = 0;
            BattlePlayer battlePlayer = new BattlePlayer();
            battlePlayer._isReady = 0;
            battlePlayer._level = Game.getGame()._wsPlayerInfo._LV;
            battlePlayer._playerId = Game.getGame()._wsPlayerInfo._playId;
            battlePlayer._nickName = Game.getGame()._wsPlayerInfo._nickName;
            battlePlayer._shipId = _userInfo.CurChooseShipid();
            battlePlayer._shipType = Game.getGame().getShipType(battlePlayer._shipId);
            _battlePlayerList.Add(battlePlayer);
        }
        else if (BattleRoomCreateType.BattleRoomCreateType_Join == createType)//加入
        {
            // Joining: room, leader, map and every teammate come from the 5840 data; each ready
            // flag is cast to byte.
            sProt5840 info5840 = Game.getGame().info5840;
            _roomId = info5840._roomId;
            _leaderId = info5840._masterId;
            _mapId = info5840._mapId;

            Debug.Log("5840 playerlist count = " + info5840._teamates.Count);
            foreach (Teamate teamate in info5840._teamates)
            {
                BattlePlayer battlePlayer = new BattlePlayer();
                battlePlayer._playerId = teamate._playerId;
                battlePlayer._nickName = teamate._nickName;
                battlePlayer._shipId = teamate._shipId;
                battlePlayer._shipType = teamate._shipType;
                battlePlayer._level = teamate._level;
                battlePlayer._isReady = (byte)teamate._isReady;
                _battlePlayerList.Add(battlePlayer);
            }
        }


        // A new practice view is spawned on each call and handed this room.
        GameObject practiseViewObj = NGUITools.AddChild(_motherAnchor, _practiseViewPrefab);
        _practiseView = practiseViewObj.GetComponent<PractiseView>();
        _practiseView.initPractiseView(this);
    }
    //*收到协议的反馈*/
    private void OnEnable()
    {
        // Callbacks are registered only while the component is enabled; OnDisable cancels the same
        // ids with the same delegates.
        Game.getGame().setDelegate(5830, callBack5830);//创建或加入开战链接服务器
        Game.getGame().setDelegate(5831, callBack5831);//通知新加入者信息
        Game.getGame().setDelegate(5833, callBack5833);//通知状态变化
        Game.getGame().setDelegate(5834, callBack5834);//通知地图变化
        Game.getGame().setDelegate(5835, callBack5835);//通知房间队员准备
        Game.getGame().setDelegate(5837, callBack5837);//踢人
        Game.getGame().setDelegate(5838, callBack5838);//队长通知队员离开
        Game.getGame().setDelegate(5840, callBack5840);//通知进入房间需要的信息
        Game.getGame().setDelegate(5841, callBack5841);//拥有方信息

        Game.getGame().setDelegate(5892, callBack5892);
    }

    private void OnDisable()
    {
        Game.getGame().cancelDelegate(5830, callBack5830);//创建或加入开战链接服务器
        Game.getGame().cancelDelegate(5831, callBack5831);//通知新加入者信息
        Game.getGame().cancelDelegate(5833, callBack5833);//通知状态变化
        Game.getGame().cancelDelegate(5834, callBack5834);//通知地图变化
        Game.getGame().cancelDelegate(5835, callBack5835);//通知房间队员准备
        Game.getGame().cancelDelegate(5837, callBack5837);//踢人
        Game.getGame().cancelDelegate(5838, callBack5838);//队长通知队员离开
        Game.getGame().cancelDelegate(5840, callBack5840);//通知进入房间需要的信息
        Game.getGame().cancelDelegate(5841, callBack5841);//拥有方信息

        Game.getGame().cancelDelegate(5892, callBack5892);
    }

    private void callBack5892()
    {
    }
    /*5830回调函数 队长建立房间后的反馈*/
    private void callBack5830()
    {
        // Dismisses the waiting overlay opened by send5830, then builds the room as its creator.
        WSLoadWaiting.Close();
        CreatePracticeBattleRoom(BattleRoomCreateType.BattleRoomCreateType_Create);
    }
    /*5840回调函数 加入房间的信息 需要房间ID,地图，队员的信息*/
    private void callBack5840()
    {
        // Builds the room from the joining data in info5840.
        CreatePracticeBattleRoom(BattleRoomCreateType.BattleRoomCreateType_Join);
    }
    /*5831回调函数 通知有新成员加入 需要房间ID， 玩家ID，昵称，战机id */
    private void callBack5831()
    {
        sProt5831 info5831 = Game.getGame().info5831;
        // Notices for another room id are ignored.
        if (info5831._roomId != _roomId)//防止意外
        {
            Debug.Log("5831 backcall roomId error roomId=" + info5831._roomId);
            return;
        }
        if (null == _battlePlayerList)
        {
            Debug.Log("i5831 backcall \"teamBattlePlayerList\" is null");
            return;
        }
        BattlePlayer battlePlayer = new BattlePlayer();
        battlePlayer._playerId = info5831._playerId;
        battlePlayer._nickName = info5831._nickName;
        battlePlayer._shipId = info5831._shipId;
        battlePlayer._shipType = info5831._shipType;
        battlePlayer._level = info5831._level;
        // A newcomer starts not ready; AddPlayer merges it if the id is already present and keeps
        // the leader first.
        battlePlayer._isReady = 0;

        Debug.Log("5831 " + info5831._playerId + "  " + info5831._shipType);
        AddPlayer(battlePlayer);
        _practiseView.UpdateMembers();
    }
    /*5833回调函数 状态变化*/
    private void callBack5833()
    {
        sProt5833 info5833 = Game.getGame().info5833;
        if (info5833._roomId != _roomId)//防止意外
        {
            Debug.Log("i5833 backcall roomId error roomId=" + info5833._roomId);
            return;
        }
        // Only known players are updated; ship type is derived from the ship id, and a negative
        // ship id also clears that player's ready flag.
        foreach (sProt5833Item item in info5833._playerList)
        {
            BattlePlayer battlePlayer = GetPlayer(item._playId);
            if (null != battlePlayer)
            {
                battlePlayer._shipId = item._shipId;
                battlePlayer._shipType = Game.getGame().getShipType(item._shipId);
                if (item._shipId < 0)
                {
                    battlePlayer._isReady = 0;
                }
            }
        }
        _practiseView.UpdateMembers();
    }

    private void callBack5834()
    {
        // The map change is applied without a room id check, then the view shows the new map.
        _mapId = Game.getGame().info5834._mapId;
        _practiseView.UpdateMap();
    }
    /*5835回调函数 队员准备状态变化*/
    private void callBack5835()
    {
        sProt5835 info5835 = Game.getGame().info5835;
        // Copies each listed player's ready state; ids not in the room are skipped.
        foreach (sProt5835Item item in info5835._playerList)
        {
            BattlePlayer battlePlayer = GetPlayer(item._playId);
            if (null != battlePlayer)
            {
                battlePlayer._isReady = (byte)item._prepare;
            }
        }

        _practiseView.UpdateMembers();
    }
    /*5810回调函数 错误信息*/
    private void callBack5810()
    {
        // Shows the server's message in a one-button tip box with no callback.
        WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), Game.getGame().info5810._msg, Localization.instance.Get("Sure"), null, false);
    }
    /*5837回调函数 被踢出*/
    private void callBack5837()
    {
        sProt5837 info5837 = Game.getGame().info5837;
        if (info5837._roomId != _roomId)//防止意外
        {
            Debug.Log("5837 backcall roomId error roomId=" + info5837._roomId);
            return;
        }
        // If the local player was kicked the whole room is reset and its views closed; otherwise
        // only that member is removed and the list refreshed.
        if (Game.getGame().playid == info5837._playerId)//自己被踢
        {
            Clear();
        }
        else//他人被踢
        {
            RemovePlayer(info5837._playerId);
            _practiseView.UpdateMembers();
        }
        // The server's message is posted as system info in both cases.
        Game.getGame().AddSysInfor(info5837._msg);

    }
    /*5838回调函数 玩家离开*/
    private void callBack5838()
    {
        sProt5838 info5838 = Game.getGame().info5838;
        if (info5838._roomId != _roomId)//防止意外
        {
            Debug.Log("5813 backcall roomId error roomId=" + info5838._roomId);
            return;
        }
        // The local player's own departure resets the room.
        if (Game.getGame().playid == info5838._playerId)//自己
        {
            Clear();
        }
        else//他人
        {
            // The new leader id is taken before RemovePlayer, so its re-sort puts the right player
            // at index 0.
            _leaderId = info5838._leaderId;
            RemovePlayer(info5838._playerId);
            _practiseView.UpdateMap();
            _practiseView.UpdateMembers();
        }

    }


    /*5841回调函数 得到拥有方信息*/
    private void callBack5841()
    {
        // Shows the server's message in a one-button tip box with no callback.
        WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), Game.getGame().info5841._msg, Localization.instance.Get("Sure"), null, false);
    }
    /*创建房间*/
    public void send5830()
    {
        // Opens a blocking wait overlay that callBack5830 closes, and sends the currently chosen
        // ship id.
        WSLoadWaiting.DoModal(-1);
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5830);
        jb.AddField("armId", _userInfo.CurChooseShipid());
        Game.getGame().getRequest().SendGet(jb, null);
    }


    /*改变战机状态*/
    public void send5833(int shipId)
    {
        // Only the ship id is sent; the result comes back through callBack5833.
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5833);
        jb.AddField("armId", shipId);
        Game.getGame().getRequest().SendGet(jb, null);
    }
    /*5834改变地图状态*/
    private void send5834(int mapId)
    {
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5834);
        jb.AddField("teamId", _roomId);
        jb.AddField("mapId", mapId);
        Game.getGame().getRequest().SendGet(jb, null);
    }
    /*5835改变准备状态*/
    private void send5835()
    {
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5835);
        jb.AddField("teamId", _roomId);
        Game.getGame().getRequest().SendGet(jb, null);
    }
    /*5837踢人*/
    private void send5837(long playerId)
    {
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5837);
        jb.AddField("targetId", playerId);
        Game.getGame().getRequest().SendGet(jb, null);
    }
    /*5838离开房间*/
    private void send5838()
    {
        JSONObject jb = new JSONObject();
        jb.AddField("cmd", 5838);
        jb.AddField("teamId", _roomId);
        Game.getGame().getRequest().SendGet(jb, null);
    }

    public override void ChangeState()
    {
        // Requests a ready-state change; the new state arrives later through callBack5835.
        send5835();
    }

    /**得到开战房间成员的数量*/
    public override int GetBattleRoomPlayerCount()
    {
        return PracticeBattleRoomPlayerCount;
    }

    public override void ChangeMap(int mapId)
    {
        // The map is not changed locally; _mapId updates when the 5834 notice arrives.
        send5834(mapId);
    }

    public override void kickOut(long playId)
    {
        // Only the leader gets the prompt; the target id is stored so the box's answer can act on
        // it, and an id not in the room shows nothing.
        if (_leaderId == Game.getGame().playid)//自己是队长才能踢人
        {
            _KickOutPlayerId = playId;
            BattlePlayer battlePlayer = GetPlayer(playId);
            if (null == battlePlayer)
            {
                return;
            }
            WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_PracticeBattleRoom_KickOutPlayerSure, Localization.instance.Get("Public_Tip"), string.Format(Localization.instance.Get("TeamWar_Wanna"), battlePlayer._nickName), Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
        }
    }

    /**检查是否除队长外所有队员都准备了*/
    public override bool IsPlayerAllReady()
    {
        // The leader is skipped; any other member with ready flag 0 makes the result false, so a
        // room holding only the leader counts as all ready.
        foreach (BattlePlayer player in _battlePlayerList)
        {
            if (player._playerId == _leaderId)
            {
                continue;
            }
            else if (0 == player._isReady)
            {
                return false;
            }
        }
        return true;
    }

    /*踢人*/
    private void KickOutSure()
    {
        // Leadership is checked again when the confirmation arrives, before the kick request is
        // sent.
        if (_leaderId == Game.getGame().playid)//自己是队长才能踢人
        {
            send5837(_KickOutPlayerId);
        }
    }

    /**消息框回调*/
    private void WSMessageBoxCallback(int userData, int btIndex)
    {
        // userData carries the tag the box was opened with; button index 0 is taken as
        // confirmation.
        Debug.Log("WSMessageBoxCallback==userData=" + userData + "btIndex=" + btIndex);
        switch ((WSMessageBoxTag)userData)
        {
            case WSMessageBoxTag.WSMessageBox_Tag_PracticeBattleRoom_KickPlayer:
                {
                    // This tag resets the room whichever button was pressed.
                    Clear();
                    break;
                }
            case WSMessageBoxTag.WSMessageBox_Tag_PracticeBattleRoom_KickOutPlayerSure:
                {
                    if (0 == btIndex)
                    {
                        KickOutSure();
                    }
                    // The pending kick target is dropped whatever button was pressed.
                    _KickOutPlayerId = -1;
                    break;
                }
            case WSMessageBoxTag.WSMessageBox_Tag_PracticeBattleRoom_SureExit:
                {
                    if (0 == btIndex)
                    {
                        send5838();
                    }
                    break;
                }
        }
    }
    /**打开选择战机界面*/
    public override void OpenChooseShipView()
    {
        // Spawns a new choose view preselected with the current ship; its confirm event calls
        // onChooseShip with the picked position.
        GameObject shipChooseViewObj = NGUITools.AddChild(_motherAnchor, _shipChooseViewPrefab);
        _shipChooseView = shipChooseViewObj.GetComponent<ShipChooseView>();
        _shipChooseView.initShipChooseView(_userInfo.CurChooseShipid());
        _shipChooseView.sureEvent += new OnEventWithInt(onChooseShip);

    }
    /**选择战机*/
    public override void onChooseShip(int shipPosition)
    {
        // Saves the chosen position first, so the ship id sent is the one that position now
        // resolves to.
        _userInfo.setChooseShipPosition(shipPosition);
        send5833(_userInfo.CurChooseShipid());
    }

    /**打开邀请界面*/
    public override void OpenInviteView()
    {
        GameObject socialViewObj = NGUITools.AddChild(_motherAnchor, _socialViewPrefab);
        _socialView = socialViewObj.GetComponent<SocialView>();
        // Opens the invite view for this room id, with this room passed along.
        _socialView.initSocialView(true, SocialView.InviteType.PracticeWar, _roomId, this);
    }

    /**离开房间，队长需要确认*/
    public override void CloseRoom()
    {
        // A leader must confirm leaving through the SureExit box; other members leave at once.
        if (IsSelfLeader())
            WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_PracticeBattleRoom_SureExit, Localization.instance.Get("Public_Tip"), Localization.instance.Get("TeamWar_SureExit"), Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
        else
            send5838();
    }
}
