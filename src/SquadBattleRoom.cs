/*
 * Runs the client side of a four-player squad room. While enabled it registers handlers for server
 * events 5852–5866 and 5892, updates its player list from each event's data held on the game
 * object, and refreshes the TeamView child it creates. Local actions such as changing ship, map or
 * ready state, kicking and leaving are sent as JSON requests and take effect only when the
 * matching event comes back. When the leader creates a room, a timer counts the server-given
 * lifetime; its elapse, raised off the main thread, becomes a leave request in Update, and
 * matching pauses and resumes the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Timers;
using System;

public class SquadBattleRoom : BattleRoom {
	/// <summary>
	/// Room capacity; IsPlayerAllReady requires a full room.
	/// </summary>
	public const int SquadBattleRoomPlayerCount = 4;
	private TeamView _teamView;
	private GameObject _teamViewPrefab;

	private Timer _timer;
	/// <summary>
	/// Room lifetime in milliseconds from the create reply; zero or less means no timer is made.
	/// </summary>
	private long _createRoomTime;
	/// <summary>
	/// Set when the room is left because its time ran out, so the dissolve handler can tell the
	/// leader why.
	/// </summary>
	private bool _promptRoomTimeUp;
	/// <summary>
	/// Written from the timer thread, then read and cleared in Update on the main thread.
	/// </summary>
	private volatile bool _roomTimeUp;

	public override void Init(UserInfo userInfo, GameObject motherAnchor)	{
		base.Init (userInfo, motherAnchor);
		
		TotalTimeCount = 300;
		_teamViewPrefab = (GameObject)Resources.Load("UI/Views/TeamView");
	}

	/// <summary>
	/// Also runs when this player is kicked or leaves, or the room dissolves. StopTimer clears the
	/// timeout flags before disposal, so a timeout not yet handled is dropped.
	/// </summary>
	public override void Clear() {
		base.Clear ();
		if (_timer != null) {
			StopTimer();
			_timer.Dispose();
			_timer = null;
		}
		if (_teamView != null) {
			_teamView.Close();
		}
	}
	
	/// <summary>
	/// Serves both the create reply (5852) and the join reply (5862). It resets the maps and
	/// players, fills them from the matching server record, and builds a fresh TeamView bound to
	/// this room.
	/// </summary>
	private void CreateSquadBattleRoom(BattleRoomCreateType createType)	{
		_battleType = global::BattleType.BATTLE_TYPE_SQUAD; //组队模式
		_createType = createType; //创建模式
		isMatching = false;

		if (_maps == null) {
			_maps = new List<sProt5111Map> ();
		} else {
			_maps.Clear();
		}
		// The map list always starts with a random-map entry with id 0, followed by the server's
		// maps in order; a newly created room selects it through _mapId 0.
		sProt5111Map prot5111Item = new sProt5111Map();
		prot5111Item._mapId = 0;
		prot5111Item._imgId = 100;
		prot5111Item._name = Localization.instance.Get("TeamWar_Random");
		prot5111Item._description = Localization.instance.Get("TeamWar_RandomDes");
		_maps.Add(prot5111Item);

		if (_battlePlayerList == null) {
			_battlePlayerList = new List<BattlePlayer>();
		} else {
			_battlePlayerList.Clear();
		}

		foreach (sProt5111Map map in Game.getGame().info5111._mapList) {
			_maps.Add(map);
		}
		
		// The creator is the leader and the only member, not yet ready. Only this path starts the
		// lifetime timer, so joining players never hold one.
		if (createType == BattleRoom.BattleRoomCreateType.BattleRoomCreateType_Create) {
			_roomId = Game.getGame().info5852._squadId;
			_leaderId = Game.getGame().playid;
			_mapId = 0;
			
			BattlePlayer player = new BattlePlayer();
			player._isReady = 0;
			player._level = Game.getGame()._wsPlayerInfo._LV;
			player._playerId = Game.getGame()._wsPlayerInfo._playId;
			player._nickName = Game.getGame()._wsPlayerInfo._nickName;
			player._shipId = _userInfo.CurChooseShipid();
			player._shipType = Game.getGame().getShipType(player._shipId);
			_battlePlayerList.Add(player);
			//初始化房间定时器，以保证在创建房间n秒后，系统会自动解散房间
			_createRoomTime = Game.getGame().info5852._destroyTime;
			InitTimer();
		} else if (createType == BattleRoom.BattleRoomCreateType.BattleRoomCreateType_Join) {
			sProt5862 info5862 = Game.getGame().info5862;
			_roomId = info5862._roomId;
			_leaderId = info5862._masterId;
			_mapId = info5862._mapId;
			// Copies every teammate, including ready flags, as the server sent them.
			foreach(Teamate teamMate in info5862._teamates) {
				BattlePlayer player = new BattlePlayer();
				player._playerId = teamMate._playerId;
				player._nickName = teamMate._nickName;
				player._shipId = teamMate._shipId;
				player._shipType = teamMate._shipType;
				player._level = teamMate._level;
				player._isReady = (byte)teamMate._isReady;
				_battlePlayerList.Add(player);
			}
		}

		_teamView = NGUITools.AddChild(_motherAnchor, _teamViewPrefab).GetComponent<TeamView>();
		_teamView.initTeamView(this);
	}
	
	void OnEnable() {
		Game.getGame().setDelegate(5852, new OnEventWithNoArgs(callBack5852));
		Game.getGame().setDelegate(5853, new OnEventWithNoArgs(callBack5853));
		Game.getGame().setDelegate(5854, new OnEventWithNoArgs(callBack5854));
		Game.getGame().setDelegate(5855, new OnEventWithNoArgs(callBack5855));
		Game.getGame().setDelegate(5856, new OnEventWithNoArgs(callBack5856));
		Game.getGame().setDelegate(5860, new OnEventWithNoArgs(callBack5860));
		Game.getGame().setDelegate(5861, new OnEventWithNoArgs(callBack5861));
		Game.getGame().setDelegate(5862, new OnEventWithNoArgs(callBack5862));
		Game.getGame().setDelegate(5863, new OnEventWithNoArgs(callBack5863));
		Game.getGame().setDelegate(5864, new OnEventWithNoArgs(callBack5864));
		Game.getGame().setDelegate(5865, new OnEventWithNoArgs(callBack5865));
		Game.getGame().setDelegate(5866, new OnEventWithNoArgs(callBack5866));
		Game.getGame().setDelegate(5892, new OnEventWithNoArgs(callBack5892));
	}

	void OnDisable() {
		Game.getGame().cancelDelegate(5852, new OnEventWithNoArgs(callBack5852));
		Game.getGame().cancelDelegate(5853, new OnEventWithNoArgs(callBack5853));
		Game.getGame().cancelDelegate(5854, new OnEventWithNoArgs(callBack5854));
		Game.getGame().cancelDelegate(5855, new OnEventWithNoArgs(callBack5855));
		Game.getGame().cancelDelegate(5856, new OnEventWithNoArgs(callBack5856));
		Game.getGame().cancelDelegate(5860, new OnEventWithNoArgs(callBack5860));
		Game.getGame().cancelDelegate(5861, new OnEventWithNoArgs(callBack5861));
		Game.getGame().cancelDelegate(5862, new OnEventWithNoArgs(callBack5862));
		Game.getGame().cancelDelegate(5863, new OnEventWithNoArgs(callBack5863));
		Game.getGame().cancelDelegate(5864, new OnEventWithNoArgs(callBack5864));
		Game.getGame().cancelDelegate(5865, new OnEventWithNoArgs(callBack5865));
		Game.getGame().cancelDelegate(5866, new OnEventWithNoArgs(callBack5866));
		Game.getGame().cancelDelegate(5892, new OnEventWithNoArgs(callBack5892));
	}

	void callBack5892() {
		// A Stopped result is handled as a match cancel, so the room returns to waiting and the
		// leader's timer resumes.
		if (Game.getGame().info5892._result == Prot5892Result.Stopped) {
			callBack5866();
		}
	}

	void callBack5852() {
		WSLoadWaiting.Close();
		CreateSquadBattleRoom(BattleRoomCreateType.BattleRoomCreateType_Create); //创建组队模式
	}
	
	void callBack5853() { //组队模式 有玩家加入 1p->2p
		sProt5853 info5853 = Game.getGame().info5853;
		if (info5853._roomId != _roomId) {
			Debug.Log("5853 backcall roomId error roomId=" + info5853._roomId );
			return;
		}
		
		// Events for another room, or events that arrive before the player list exists, are logged
		// and dropped; a new player starts not ready.
		if (_battlePlayerList == null) {
			Debug.Log("5853 backcall \"teamBattlePlayerList\" is null");
			return;
		}

		BattlePlayer player = new BattlePlayer();
		player._playerId = info5853._playerId;
		player._nickName = info5853._nickName;
		player._shipId = info5853._shipId;
		player._shipType = info5853._shipType;
		player._level = info5853._level;
		player._isReady = 0;
		AddPlayer(player);
		_teamView.UpdateMembers();
	}
	
	void callBack5854() { //组队模式 有玩家加入后 自己选了一条船
		sProt5854 info5854 = Game.getGame().info5854;
		if (info5854._roomId != _roomId) {
			Debug.Log("5854 backcall roomId error roomId=" + info5854._roomId );
			return;
		}
		foreach (sProt5854Item item in info5854._playerList) {
			BattlePlayer player = GetPlayer(item._playId);
			if (player != null) {
				player._shipId = item._shipId;
				player._shipType = Game.getGame().getShipType(item._shipId);
				// Unknown players are skipped. A negative ship id also clears that player's ready
				// flag, so a player without a ship cannot stay ready.
				if (item._shipId < 0) {
					player._isReady = 0;
				}
			}
		}
		_teamView.UpdateMembers();
	}
	
	void callBack5855() {//组队模式改地图，地主5855
		_mapId = Game.getGame().info5855._mapId;
		_teamView.UpdateMap();
	}
	
	void callBack5856() {//组队模式 有玩家状态改变
		sProt5856 info5856 = Game.getGame().info5856;
		foreach (sProt5856Item item in info5856._playerList) {
			BattlePlayer player = GetPlayer(item._playId);
			if (player != null) {
				player._isReady = (byte)item._prepare;
			}
		}
		_teamView.UpdateMembers();
	}
	
	void callBack5860() { //组队模式 返回弹cancel提示框 5860
		WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), Game.getGame().info5860._msg, Localization.instance.Get("Sure"), null, false);
	}
	
	void callBack5861() {//组队强制踢人结果5861
		sProt5861 info5861 = Game.getGame().info5861;
		if (info5861._roomId != _roomId) {
			Debug.Log("5861 backcall roomId error roomId=" + info5861._roomId );
			return;
		}
		//如果你是被踢者（用自己的id来判断）清空下面节点
		if (Game.getGame().playid == info5861._playerId) {
			Clear();
		} else {
			RemovePlayer(info5861._playerId);
			_teamView.UpdateMembers();
		}
		// The server message goes to system info whether this player or someone else was kicked.
		Game.getGame().AddSysInfor(info5861._msg);
	}
	
	void callBack5862() {//自己被加入成功返回5862
		CreateSquadBattleRoom(BattleRoomCreateType.BattleRoomCreateType_Join);
	}
	
	void callBack5863() {//退出房间5863 返回结果
		sProt5863 info5863 = Game.getGame().info5863;
		if (info5863._roomId != _roomId) {
			Debug.Log("5863 backcall roomId error roomId=" + info5863._roomId );
			return;
		}
		if (Game.getGame().playid == info5863._playId) {
			Clear();
		} else {
			RemovePlayer(info5863._playId);
			_teamView.UpdateMembers();
		}
		Game.getGame().AddSysInfor(info5863._msg);
	}
	
	void callBack5864() {//房间解散
		sProt5864 info5864 = Game.getGame().info5864;
		if (info5864._roomId != _roomId) {
			Debug.Log("5864 backcall roomId error roomId=" + info5864._roomId );
			return;
		}
		Game.getGame().AddSysInfor(info5864._msg);
		// Only the leader, and only after a timeout, sees the time-up box; other members get the
		// system info alone.
		if (Game.getGame()._wsPlayerInfo._playId == _leaderId && _promptRoomTimeUp) {
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), Localization.instance.Get("Squad_View_CreateRoomTimeUp"), Localization.instance.Get("Sure"), null, false);
		}
		Clear();
	}
	
	void callBack5865() {//5865开始匹配
		// Only the leader holds the timer; pausing it while matching keeps the timeout from firing
		// during the search.
		if (_leaderId == Game.getGame()._wsPlayerInfo._playId) {
			StopTimer();
		}
		teamMatch();
	}

	void callBack5866() {//取消匹配
		MatchCancel();
		// Re-enabling the timer starts a full new interval rather than resuming the old one.
		if (_leaderId == Game.getGame()._wsPlayerInfo._playId) {
			BeginTimer();
		}
	}
	
	public void send5852() { //组队
		// The waiting modal stays up until callBack5852 closes it when the reply arrives.
		WSLoadWaiting.DoModal(-1);
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5852);
		jsonObj.AddField("armId", _userInfo.CurChooseShipid());
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
	
	/// <summary>
	/// Sends the request only; the local ship changes when 5854 comes back.
	/// </summary>
	public void send5854(int shipId) {//组队改变自身船
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5854);
		jsonObj.AddField("teamId", _roomId);
		jsonObj.AddField("armId", shipId);
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
		
	private void send5855(int mapId) {//5855 改变战斗地图
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5855);
		jsonObj.AddField("teamId", _roomId);
		jsonObj.AddField("mapId", mapId);
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
	
	private void send5856() {//状态改变
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5856);
		jsonObj.AddField("teamId", _roomId);
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
	
	private void send5861(long playerId) {//5861强制踢人
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5861);
		jsonObj.AddField("teamId", _roomId);
		jsonObj.AddField("targetId", playerId);
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
	
	private void send5863() {//退出房间
		JSONObject jsonObj = new JSONObject();
		jsonObj.AddField("cmd", 5863);
		jsonObj.AddField("teamId", _roomId);
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}

	/// <summary>
	/// Sends the request only; ready flags change when 5856 comes back.
	/// </summary>
	public override void ChangeState() {//改变状态
		send5856();
	}
	
	public override void ChangeMap(int mapId) {
		send5855(mapId);
	}
	
	public override void kickOut(long playId) {//踢人操作
		if (_leaderId == Game.getGame().playid) {
			// Stores the target so the confirmation callback knows whom to kick.
			_KickOutPlayerId = playId;
			BattlePlayer player = GetPlayer(playId);
			if (player == null) {
				return;
			}
			WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickOutPlayerSure,
		                     Localization.instance.Get("Public_Tip"),  string.Format(Localization.instance.Get("TeamWar_Wanna"), player._nickName) , 
		                     Localization.instance.Get("Public_Yes"),  Localization.instance.Get("Public_No"), false);
		}
	}
	
	//判断组队人员已都准备（除房主以外）

	public override bool IsPlayerAllReady() {
		// E.g. three players, all ready, still give false until a fourth joins; the leader's own
		// flag is never checked.
		if (_battlePlayerList.Count < SquadBattleRoomPlayerCount) {
			return false;
		}
		foreach (BattlePlayer player in _battlePlayerList) {
			if (player._playerId != _leaderId) {
				if (player._isReady == 0) {
					return false;
				}
			}
		}
		return true;
	}
	
	private void KickOutSure() {//踢人
		// Leadership is checked again, since the confirmation box may outlive a leader change.
		if (_leaderId == Game.getGame().playid) {
			send5861(_KickOutPlayerId); //发送踢人请求
		}
	}
	
	private void WSMessageBoxCallback(int userData, int btIndex) {
		Debug.Log("WSMessageBoxCallback==userData=" + userData + "btIndex=" + btIndex);
		WSMessageBoxTag tag = (WSMessageBoxTag)userData;
		switch (tag) 
		{
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickPlayer:
			Clear();
			break;	
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickOutPlayerSure:
			// Button index 0 is the "Yes" button. The stored target is reset to -1 whichever
			// button was pressed.
			if (btIndex == 0) {
				KickOutSure();
			}
			_KickOutPlayerId = -1;
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_SureExit:
			if (btIndex == 0) {
				send5863();
			}
			break;
		default:
			break;
		}
	}

	public override void OpenChooseShipView() {
		_shipChooseView = NGUITools.AddChild(_motherAnchor, _shipChooseViewPrefab).GetComponent<ShipChooseView>();
		_shipChooseView.initShipChooseView(_userInfo.CurChooseShipid());
		_shipChooseView.sureEvent += this.onChooseShip;
	}

	/// <summary>
	/// Stores the chosen slot first, so CurChooseShipid returns the ship just picked.
	/// </summary>
	public override void onChooseShip(int shipPosition) {
		_userInfo.setChooseShipPosition(shipPosition);
		send5854(_userInfo.CurChooseShipid());
	}

	public override void OpenInviteView() {
		_socialView = NGUITools.AddChild(_motherAnchor, _socialViewPrefab).GetComponent<SocialView>();
		_socialView.initSocialView(true, SocialView.InviteType.SquadWar, _roomId, this);
	}

	public override int GetBattleRoomPlayerCount() {
		return SquadBattleRoomPlayerCount;
	}
	
	public override void CloseRoom() {
		// The leader must confirm before leaving; other members leave at once.
		if (IsSelfLeader() == true) {
			WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_SureExit,
			                     Localization.instance.Get("Public_Tip"),  Localization.instance.Get("TeamWar_SureExit"), 
			                     Localization.instance.Get("Public_Yes"),  Localization.instance.Get("Public_No"), false);
		} else {
			send5863();
		}
	}

	/// <summary>
	/// The lifetime is used as the interval in milliseconds; with AutoReset on, the timer elapses
	/// again every interval until it is stopped.
	/// </summary>
	public void InitTimer() {
		if (_createRoomTime <= 0) {
			return;
		}
		_timer = new Timer(_createRoomTime);
		_timer.Elapsed += new ElapsedEventHandler(EndTime);
		BeginTimer();
	}

	/// <summary>
	/// Runs on a thread-pool thread, so it only raises the flag for Update.
	/// </summary>
	public void EndTime(object source, ElapsedEventArgs  e) {
		_roomTimeUp = true;
	}
	
	void Update() {
		// On the main thread this sends the leave request and marks the timeout, so the 5864
		// dissolve handler shows the time-up prompt to the leader.
		if (_roomTimeUp) {
			_roomTimeUp = false;
			send5863();
			_promptRoomTimeUp = true;
		}
	}

	public void BeginTimer() {
		if (_timer != null) {
			_timer.AutoReset = true;
			_timer.Enabled = true;
		}
	}

	/// <summary>
	/// Clearing both flags drops a timeout that elapsed but was not yet handled, and forgets an
	/// earlier one, so a later dissolve shows no time-up prompt.
	/// </summary>
	private void StopTimer() {
		if (_timer != null) {
			_timer.AutoReset = false;
			_timer.Enabled = false;
			_promptRoomTimeUp = false;
			_roomTimeUp = false;
		}
	}
}
