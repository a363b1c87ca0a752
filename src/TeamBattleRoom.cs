/*
 * A four-player team battle room on top of BattleRoom. The send methods post team commands to the
 * server. The callbacks registered in OnEnable read each reply or push from the matching Game info
 * field and update the room state, meaning the player list, leader, room id and map. The TeamView
 * is then refreshed. A room is built either by this player creating it (send5802 then
 * callBack5802) or by joining (callBack5812). Most pushes are ignored unless their room id matches
 * _roomId. Commands 5815, 5816 and 5892 open and close the matchmaking queue view, and isMatching
 * tracks whether it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamBattleRoom : BattleRoom
{
		
	//ui
	private TeamView _teamView;
	private GameObject _teamViewPrefab;
	private QueueHallUI _queueHallView;
	private GameObject _queueHallUIPrefab;
		
	/// <summary>
	/// Required room size; IsPlayerAllReady and GetBattleRoomPlayerCount both depend on it.
	/// </summary>
	public const int TeamBattleRoomPlayerCount = 4;
		
	public TeamBattleRoom ()
	{
	}
		
	public override void Init (UserInfo userInfo, GameObject motherAnchor)
	{
		base.Init (userInfo, motherAnchor);
		// TotalTimeCount is set after base.Init, so it replaces any value that base.Init assigned.
		TotalTimeCount = 300;
		_teamViewPrefab = (GameObject)Resources.Load ("UI/Views/TeamView");
		_queueHallUIPrefab = (GameObject)Resources.Load ("UI/QueueHallUI");
	}
		
	public override void Clear ()
	{
		base.Clear ();
		if (_teamView != null) {
			_teamView.Close ();
		}
	}
	
	/// <summary>
	/// Rebuilds the room from scratch for either create type. The lists are cleared and reused
	/// rather than appended to, so repeated creation does not pile up old maps or players. A new
	/// TeamView is added under _motherAnchor each time.
	/// </summary>
	private void CreateTeamBattleRoom (BattleRoomCreateType createType)
	{
		_battleType = BattleType.BATTLE_TYPE_TEAM;
		this._createType = createType;
		this.isMatching = false;

		if (_maps == null) {
			_maps = new List<sProt5111Map>();
		} else {
			_maps.Clear();
		}
		// The first map entry is a synthetic "random" choice with map id 0. A created room starts
		// on that entry.
		sProt5111Map randommap = new sProt5111Map();
		randommap._mapId = 0;
		randommap._imgId = 100;
		randommap._name = Localization.instance.Get("TeamWar_Random");
		randommap._description = Localization.instance.Get("TeamWar_RandomDes");
		_maps.Add(randommap);

		if (_battlePlayerList == null) {
			_battlePlayerList = new List<BattlePlayer> ();
		} else {
			_battlePlayerList.Clear ();
		}
		
		// The server maps follow the random entry. Command 5111 is one of the requests that
		// LoadResource sends during startup.
		foreach (sProt5111Map itemMapInfo in Game.getGame().info5111._mapList) {
			_maps.Add(itemMapInfo);
		}
		
		// When creating, this player is the leader and the only member, and starts not ready,
		// using the currently chosen ship.
		if (createType == BattleRoomCreateType.BattleRoomCreateType_Create) {
			_roomId = Game.getGame().info5802._roomId;
			_leaderId = Game.getGame ().playid;
			_mapId = 0;

			BattlePlayer battlePlayer = new BattlePlayer ();
			battlePlayer._isReady = 0;
			battlePlayer._level = Game.getGame ()._wsPlayerInfo._LV;
			battlePlayer._playerId = Game.getGame ()._wsPlayerInfo._playId;
			battlePlayer._nickName = Game.getGame ()._wsPlayerInfo._nickName;
			battlePlayer._shipId = _userInfo.CurChooseShipid ();
			battlePlayer._shipType = Game.getGame().getShipType(battlePlayer._shipId);
			_battlePlayerList.Add (battlePlayer);
			
		} else if (createType == BattleRoomCreateType.BattleRoomCreateType_Join) {
			sProt5812 info5812 = Game.getGame().info5812;
			_roomId = info5812._roomId;
			_leaderId = info5812._masterId;
			_mapId = info5812._mapId;
			foreach (Teamate itemPlayInfo in info5812._teamates) {
				BattlePlayer battlePlayer = new BattlePlayer ();
				battlePlayer._playerId = itemPlayInfo._playerId;
				battlePlayer._nickName = itemPlayInfo._nickName;
				battlePlayer._shipId = itemPlayInfo._shipId;
				battlePlayer._shipType = itemPlayInfo._shipType;
				battlePlayer._level = itemPlayInfo._level;
				battlePlayer._isReady = (byte)itemPlayInfo._isReady;
				_battlePlayerList.Add (battlePlayer);
			}
		}
			
		_teamView = NGUITools.AddChild (_motherAnchor, _teamViewPrefab).GetComponent<TeamView> ();
		_teamView.initTeamView (this);
	}

	void OnEnable ()
	{
		Game.getGame ().setDelegate (5802, new OnEventWithNoArgs (callBack5802));
		Game.getGame ().setDelegate (5803, new OnEventWithNoArgs (callBack5803));
		Game.getGame ().setDelegate (5804, new OnEventWithNoArgs (callBack5804));
		Game.getGame ().setDelegate (5805, new OnEventWithNoArgs (callBack5805));
		Game.getGame ().setDelegate (5806, new OnEventWithNoArgs (callBack5806));
		Game.getGame ().setDelegate (5810, new OnEventWithNoArgs (callBack5810));
		Game.getGame ().setDelegate (5811, new OnEventWithNoArgs (callBack5811));
		Game.getGame ().setDelegate (5812, new OnEventWithNoArgs (callBack5812));
		Game.getGame ().setDelegate (5813, new OnEventWithNoArgs (callBack5813));
		Game.getGame ().setDelegate (5814, new OnEventWithNoArgs (callBack5814));
		Game.getGame ().setDelegate (5815, new OnEventWithNoArgs (callBack5815));
		Game.getGame ().setDelegate (5816, new OnEventWithNoArgs (callBack5816));
		Game.getGame ().setDelegate (5892, new OnEventWithNoArgs (callBack5892));
		
	}

	void OnDisable ()
	{
		Game.getGame ().cancelDelegate (5802, new OnEventWithNoArgs (callBack5802));
		Game.getGame ().cancelDelegate (5803, new OnEventWithNoArgs (callBack5803));
		Game.getGame ().cancelDelegate (5804, new OnEventWithNoArgs (callBack5804));
		Game.getGame ().cancelDelegate (5805, new OnEventWithNoArgs (callBack5805));
		Game.getGame ().cancelDelegate (5806, new OnEventWithNoArgs (callBack5806));
		Game.getGame ().cancelDelegate (5810, new OnEventWithNoArgs (callBack5810));
		Game.getGame ().cancelDelegate (5811, new OnEventWithNoArgs (callBack5811));
		Game.getGame ().cancelDelegate (5812, new OnEventWithNoArgs (callBack5812));
		Game.getGame ().cancelDelegate (5813, new OnEventWithNoArgs (callBack5813));
		Game.getGame ().cancelDelegate (5814, new OnEventWithNoArgs (callBack5814));
		Game.getGame ().cancelDelegate (5815, new OnEventWithNoArgs (callBack5815));
		Game.getGame ().cancelDelegate (5816, new OnEventWithNoArgs (callBack5816));
		Game.getGame ().cancelDelegate (5892, new OnEventWithNoArgs (callBack5892));
	}

	/// <summary>
	/// A 5892 result of Stopped is handled like 5816, which closes the matchmaking view if it is
	/// open.
	/// </summary>
	void callBack5892()
	{
		if (Game.getGame().info5892._result == Prot5892Result.Stopped) {
						callBack5816 ();
				}
	}
		
	/// <summary>
	/// Closes the waiting overlay that send5802 opened, then builds the room as its creator.
	/// </summary>
	void callBack5802 ()
	{
		WSLoadWaiting.Close ();
		CreateTeamBattleRoom (BattleRoomCreateType.BattleRoomCreateType_Create);
	}
		
	/// <summary>
	/// A new member always arrives not ready.
	/// </summary>
	void callBack5803 ()
	{
		sProt5803 info5803 = Game.getGame ().info5803;
		if (info5803._roomId != _roomId) {
			Debug.Log ("5803 backcall roomId error roomId=" + info5803._roomId);
			return;
		}
		if (_battlePlayerList == null) {
			Debug.Log ("5803 backcall \"teamBattlePlayerList\" is null");
			return;
		}
		
		BattlePlayer battlePlayerInfo = new BattlePlayer ();
		battlePlayerInfo._playerId = info5803._playerId;
		battlePlayerInfo._nickName = info5803._nickName;
		battlePlayerInfo._shipId = info5803._shipId;
		battlePlayerInfo._shipType = info5803._shipType;
		battlePlayerInfo._level = info5803._level;
		battlePlayerInfo._isReady = 0;
		AddPlayer (battlePlayerInfo);
		_teamView.UpdateMembers ();
	}
		
	/// <summary>
	/// Applies ship changes only to players already in the list. A negative ship id also clears
	/// that player's ready flag, so they must ready up again after choosing a ship.
	/// </summary>
	void callBack5804 ()
	{
		sProt5804 info5804 = Game.getGame ().info5804;
		if (info5804._roomId != _roomId) {
			Debug.Log ("5804 backcall roomId error roomId=" + info5804._roomId);
			return;
		}
		foreach (sProt5804Item playerItem in info5804._playerList) {
			BattlePlayer player = GetPlayer (playerItem._playId);
			if (player != null) {
				player._shipId = playerItem._shipId;
				player._shipType = Game.getGame().getShipType(playerItem._shipId);
				if (playerItem._shipId < 0) {
					player._isReady = 0;
				}
			}
		}
		_teamView.UpdateMembers ();
	}
		
	void callBack5805 ()
	{
		_mapId = Game.getGame ().info5805._mapId;
		_teamView.UpdateMap ();
	}
		
	/// <summary>
	/// Copies each listed player's ready flag from the 5806 data; unknown player ids are skipped.
	/// </summary>
	void callBack5806 ()
	{
		sProt5806 info5806 = Game.getGame ().info5806;
		foreach (sProt5806Item playerItem in info5806._playerList) {
			BattlePlayer player = GetPlayer (playerItem._playId);
			if (player != null) {
				player._isReady = (byte)(playerItem._prepare);
			}
		}
		if (_teamView != null) {
			_teamView.UpdateMembers ();
		}
	}
		
	void callBack5810 ()
	{
		WSMessageBox.DoModal (null, -1, Localization.instance.Get ("Public_Tip"), Game.getGame ().info5810._msg, Localization.instance.Get ("Sure"), null, false);
	}
		
	/// <summary>
	/// If the removed player is this player, the whole room is cleared through Clear. Otherwise
	/// only that member is removed and the view is refreshed. The server message is added to the
	/// system info in both cases.
	/// </summary>
	void callBack5811 ()
	{
		sProt5811 info5811 = Game.getGame ().info5811;
		if (info5811._roomId != _roomId) {
			Debug.Log ("5811 backcall roomId error roomId=" + info5811._roomId);
			return;
		}
		if (Game.getGame ().playid == info5811._playerId) {
			this.Clear ();
		} else {
			RemovePlayer (info5811._playerId);
			_teamView.UpdateMembers ();
		}
		Game.getGame ().AddSysInfor(info5811._msg);
	}
		
	void callBack5812 ()
	{
		CreateTeamBattleRoom (BattleRoomCreateType.BattleRoomCreateType_Join);
	}
		
	/// <summary>
	/// Same handling as 5811: this player's own departure clears the room, and anyone else's
	/// departure just removes that member.
	/// </summary>
	void callBack5813 ()
	{
		sProt5813 info5813 = Game.getGame ().info5813;
		if (info5813._roomId != _roomId) {
			Debug.Log ("5813 backcall roomId error roomId=" + info5813._roomId);
			return;
		}
		if (Game.getGame().playid == info5813._playId) {
			this.Clear ();
		} else {
			RemovePlayer (info5813._playId);
			_teamView.UpdateMembers ();
		}	
		Game.getGame().AddSysInfor(info5813._msg);
	}
		
	/// <summary>
	/// Clears the room for everyone when the pushed room id matches this room.
	/// </summary>
	void callBack5814 ()
	{
		int roomId = Game.getGame ().info5814._roomId;
		if (roomId != _roomId) {
			Debug.Log ("5814 backcall roomId error roomId=" + roomId);
			return;
		}
		Game.getGame ().AddSysInfor(Game.getGame ().info5814._msg);
		this.Clear ();
	}
		
	/// <summary>
	/// Opens the 4v4 queue hall view and starts its timer. ChangeState is passed as the cancel
	/// callback, so cancelling matching sends 5806 for this room.
	/// </summary>
	void callBack5815 ()
	{
		GameObject queueHall = NGUITools.AddChild (this._motherAnchor.gameObject, _queueHallUIPrefab);
		_queueHallView  =  queueHall.GetComponent<QueueHallUI> ();
		if (_queueHallView != null) {
			WSShipInfo shipInfo = Game.getGame()._wsPlayerInfo.GetShipInfo(this._userInfo.CurChooseShipid());
			_queueHallView.Init (APresonBattleType.APresonBattleType_4v4, new OnMatchCanel (ChangeState), null, shipInfo._shipInfoBase._shipName);	
		}
		 											
		this.isMatching = true;
		_queueHallView.BeginTimer ();
	}
		
	/// <summary>
	/// The isMatching guard makes repeated 5816 or stopped-5892 events harmless: only the first one
	/// closes the queue view.
	/// </summary>
	void callBack5816 ()
	{
		if (this.isMatching == false) {
			return;
		}
		this.isMatching = false;
		if (_queueHallView != null) {
			_queueHallView.AutoClose ();
		}
	}
		
	/// <summary>
	/// Opens a waiting overlay that callBack5802 closes when the room is created.
	/// </summary>
	public void send5802 ()
	{
		WSLoadWaiting.DoModal ();
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5802);
		jsonData.AddField ("armId", _userInfo.CurChooseShipid ());
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
		
	public void send5804 (int shipId)
	{
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5804);
		jsonData.AddField ("teamId", _roomId);
		jsonData.AddField ("armId", shipId);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
		
	void send5805 (int mapId)
	{
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5805);
		jsonData.AddField ("teamId", _roomId);
		jsonData.AddField ("mapId", mapId);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
		
	void send5806 ()
	{
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5806);
		jsonData.AddField ("teamId", _roomId);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
		
	void send5811 (long playerId)
	{
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5811);
		jsonData.AddField ("teamId", _roomId);
		jsonData.AddField ("targetId", playerId);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	void send5813 ()
	{
		JSONObject jsonData = new JSONObject ();
		jsonData.AddField ("cmd", 5813);
		jsonData.AddField ("teamId", _roomId);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
		
	public override void ChangeState ()
	{
		send5806 ();
	}
		
	public override void ChangeMap (int mapId)
	{
		send5805 (mapId);
	}
		
	/// <summary>
	/// Only the leader can kick. The target id is kept in _KickOutPlayerId while a Yes/No
	/// confirmation is shown. Unknown players produce no dialog.
	/// </summary>
	public override void kickOut (long playId)
	{
		if (_leaderId == Game.getGame ().playid) {
			_KickOutPlayerId = playId;
			BattlePlayer player = GetPlayer (playId);
			if (player == null) {
				return;
			}
			WSMessageBox.DoModal (WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickOutPlayerSure, Localization.instance.Get ("Public_Tip"), string.Format (Localization.instance.Get ("TeamWar_Wanna"), player._nickName), Localization.instance.Get ("Public_Yes"), Localization.instance.Get ("Public_No"), false);
		}
	}
		
	/// <summary>
	/// The room must hold all four players, and every player except the leader must be ready. For
	/// example, with four members, an unready leader and three ready members give true, while three
	/// members give false whatever their flags.
	/// </summary>
	public override bool IsPlayerAllReady ()
	{
				if (_battlePlayerList.Count < TeamBattleRoomPlayerCount) {
		    			return false;
		    		} else {
						foreach (BattlePlayer playerItem in _battlePlayerList) {
								if (playerItem._playerId == _leaderId) {
										continue;
								}
								if (playerItem._isReady == 0) {
										return false;
								}
						}
						return true;
				}
	}
		
	/// <summary>
	/// The leader is checked again here before sending 5811 for the stored target.
	/// </summary>
	private void KickOutSure ()
	{
		if (_leaderId == Game.getGame ().playid) {
			send5811 (_KickOutPlayerId);
		}
	}
		
	/// <summary>
	/// Button index 0 is the Yes button of the dialogs opened in kickOut and CloseRoom. The stored
	/// kick target is reset to -1 whichever button was pressed.
	/// </summary>
	private void WSMessageBoxCallback (int userData, int btIndex)
	{
		Debug.Log ("WSMessageBoxCallback==userData=" + userData + "btIndex=" + btIndex);
		switch ((WSMessageBoxTag)userData) {
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickPlayer:
			this.Clear ();
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_KickOutPlayerSure:
			if (btIndex == 0) {
				KickOutSure ();
			}
			_KickOutPlayerId = -1;
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_SureExit:
			if (btIndex == 0) {
				send5813 ();
			}
			break;
		default:
			break;
		}
	}
		
	/// <summary>
	/// The chosen ship is sent through onChooseShip. The room's view of that player's ship changes
	/// only when the 5804 reply reaches callBack5804.
	/// </summary>
	public override void OpenChooseShipView ()
	{
		_shipChooseView = NGUITools.AddChild (_motherAnchor, this._shipChooseViewPrefab).GetComponent<ShipChooseView> ();
		_shipChooseView.initShipChooseView (_userInfo.CurChooseShipid ());
		_shipChooseView.sureEvent += new OnEventWithInt (this.onChooseShip);
	}
		
	public override void onChooseShip (int  shipPosition)
	{
		_userInfo.setChooseShipPosition (shipPosition);
		this.send5804 (_userInfo.CurChooseShipid ());
	}
		
	public override void OpenInviteView ()
	{
		_socialView = NGUITools.AddChild (_motherAnchor, _socialViewPrefab).GetComponent<SocialView> ();
		_socialView.initSocialView (true, SocialView.InviteType.TeamWar, _roomId, this);
	}
		
	public override int  GetBattleRoomPlayerCount ()
	{
		return TeamBattleRoomPlayerCount;
	}	
		
    /// <summary>
    /// The leader must confirm before leaving. Other members send the leave command 5813 at once.
    /// </summary>
    public override void CloseRoom()
    {
		if (IsSelfLeader ()) {
			WSMessageBox.DoModal (WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_TeamBattleRoom_SureExit, Localization.instance.Get ("Public_Tip"), Localization.instance.Get ("TeamWar_SureExit"), Localization.instance.Get ("Public_Yes"), Localization.instance.Get ("Public_No"), false);
		} else {
			send5813 ();
		}
    }
}
