/*
 * Client-side models for the player profile, the matchmaking queue hall, ships with medals and
 * squads, filled from server replies. WSPlayerInfo copies typed sProt replies into its fields and
 * rebuilds its ship, item, friend and blacklist lists in place. It looks up static base data
 * through Game.getGame(). WSQueueHall is shared through Game.getGame()._wsQueueHall; its static
 * protocol handlers create it on demand, refill it from JSON and sort entries by queue time.
 * WSSquadInfo orders its members by online state and puts the leader at the head.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSItemInfo {
	
	public int _itemId;
	public int _count;

	public WSItemInfo(){
	}
	
	/// <summary>
	/// Looks up the static item definition for _itemId on every call; nothing is cached.
	/// </summary>
	public sProt5113Item ItemInfoBase() {
		return Game.getGame().getItemInfoBase(_itemId);
	}
}


public class WSPlayerInfo{
	
	public long _playId;	
	public string _nickName;			
	public int _reputation;
	public int _money;
	public int _diamond;
	public int _battleCount;
	public int _winBattleCount;
	public int _escapeBattleCount;
	public int _warBattleCount;
	public int _warWinBattleCount;
	public int _subBattleCount;
	public int _subWinBattleCount;

	/// <summary>
	/// _EXP gets the server's _empiricalCount and _nextLvCurExp its _empirical; _nextLvExp holds
	/// the exp table value for the next level.
	/// </summary>
	public int _EXP;
	public int _nextLvExp;
	public int _nextLvCurExp;
	
	public int _LV;
	public int _icon;
	
	/// <summary>
	/// Raw deadline strings copied from sProt5200 without parsing.
	/// </summary>
	public string _moneyx2SurplusTime;
	public string _expx2SurplusTime;
	
	public bool _isHaveSquad;
	public int _squadId;
	
	public List<WSShipInfo> _shipList = new List<WSShipInfo>();
	public List<WSItemInfo> _itemList = new List<WSItemInfo>();
	
	public List<WSFriendPlayerInfo> _friendPlayerList = new List<WSFriendPlayerInfo>();
	public List<WSBlacklistPlayerInfo> _blackListPlayerList = new List<WSBlacklistPlayerInfo>();
	
	public WSPlayerInfo()
	{
	}
	
	public void setPlayerId(long playerId){
		_playId = playerId;
	}
	
	/// <summary>
	/// Counts ships whose cached base data has this ship type. Returns -1 only when the list is
	/// null and 0 when nothing matches. Each entry needs _shipInfoBase, which UpdatePlayerShips
	/// sets.
	/// </summary>
	public int GetShipListCount(int shipType) {
		int count = 0;
		if(_shipList == null) {
			return -1;
		}
		
		foreach(WSShipInfo shipInfo in _shipList) {
			if(shipInfo._shipInfoBase._shipType == shipType) {
				count++;
			}
		}

		return count;
	}
	
	/// <summary>
	/// Returns the id of the first owned ship, in list order, whose base data matches type, or -1
	/// when none does. It looks the base data up through Game instead of reading the cached
	/// _shipInfoBase.
	/// </summary>
	public int FristShipId(enumShipType type = enumShipType.SHIPTYPE_WARSHIP) {
		foreach(WSShipInfo shipInfo in _shipList) {
			sProt5109List shipbase = Game.getGame().getShipInfoBase(shipInfo._shipId);

			if(shipbase._shipType == (int)type) {
				return shipInfo._shipId;
			}
		}
		
		return -1;
	}
		
	/// <summary>
	/// Linear search by id; null when the ship isn't owned.
	/// </summary>
	public WSShipInfo GetShipInfo(int shipId) {
		foreach(WSShipInfo shipInfo in _shipList) {
			if(shipInfo._shipId == shipId) {
				return shipInfo;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Copies the 5200 profile reply field by field. Some names change on the way: _gem becomes
	/// _diamond, the destroyer counts become the war counts and _headImageId becomes _icon.
	/// </summary>
	public void UpdatePlayerInfo(sProt5200 sp5200)
	{
		_nickName = sp5200._nickname;			
		_reputation = sp5200._reputation;
		_money = sp5200._money;
		_diamond = sp5200._gem;
		_battleCount = sp5200._battleCount;
		_winBattleCount = sp5200._winCount;
		_escapeBattleCount = sp5200._escapeCount;
		_warBattleCount = sp5200._destroyerBattleCount;
		_warWinBattleCount = sp5200._destroyerWinCount;
		_subBattleCount = sp5200._submarineBattleCount;
		_subWinBattleCount = sp5200._submarineWinCount;
		_EXP = sp5200._empiricalCount;
		
		_nextLvCurExp = sp5200._empirical;
		_LV = sp5200._level;
		
		// Any nonzero flag means the player has a squad.
		if(sp5200._isHaveSquad == 0){
			_isHaveSquad = false;
		}else{ 
			_isHaveSquad = true;
		}
		_squadId = sp5200._squadId;
		
		// At level 10 this asks GetExp(11); a -1 result is stored as 0.
		int nextLvExp = Game.getGame().GetExp(_LV+1);
		if(nextLvExp == -1){
			_nextLvExp = 0;
		}else{
			_nextLvExp = nextLvExp;
		}
		
		_icon = sp5200._headImageId;
		_moneyx2SurplusTime = sp5200._moneyDeadline;
		_expx2SurplusTime = sp5200._expDeadline;
	}
	
	/// <summary>
	/// Rebuilds the ship list from the 5204 docks. An existing list instance is reused and cleared,
	/// so anything holding the reference sees the new contents.
	/// </summary>
	public void UpdatePlayerShips(sProt5204 sp5204)
	{
		int count = sp5204._docks.Count;
		if(_shipList == null)
		{
			_shipList = new List<WSShipInfo>();
		}else{
			_shipList.Clear();
		}
		foreach(sProt5204Item item in sp5204._docks)
		{
			WSShipInfo playShipInfo = new WSShipInfo();
			playShipInfo._shipId = item._shipId;
			playShipInfo._curMedalId = item._curMedalId;
			// Each medal also gets its static definition looked up by medal id.
			playShipInfo._medalList = new List<ShipMedalInfo>(item._medalList.Count);
			foreach(ShipMedalItem medalItem in item._medalList)
			{
				ShipMedalInfo shipMadelInfo = new ShipMedalInfo();
				shipMadelInfo._medalId = medalItem._medalId;
				shipMadelInfo._time = medalItem._time;
				shipMadelInfo._medalItemBase = Game.getGame().getShipMedalInfoBase(medalItem._medalId);
				playShipInfo._medalList.Add(shipMadelInfo);
			}
			// Base data is resolved once here, so GetShipListCount and SuperShipType can read it
			// directly.
			playShipInfo._shipInfoBase = Game.getGame().getShipInfoBase(playShipInfo._shipId);
			_shipList.Add(playShipInfo);
		}
	}
	
	/// <summary>
	/// Same rebuild-in-place pattern as UpdatePlayerShips, mapping each tool id and count to an
	/// item entry.
	/// </summary>
	public void UpdatePlayerItems(sProt5201 sp5201)
	{
		int count = sp5201._tools.Count;
		if(_itemList == null)
		{
			_itemList = new List<WSItemInfo>(count);
		}else{
			_itemList.Clear();
		}
		foreach(sProt5201Item item in sp5201._tools)
		{
			WSItemInfo playItemInfo = new WSItemInfo();
			playItemInfo._itemId = item._toolId;
			playItemInfo._count = item._toolNum;
			_itemList.Add(playItemInfo);
		}
	}	
	
	/// <summary>
	/// Rebuilds both lists in place. Friends carry level, icon and state, with the int state cast
	/// to PlayerGameState. Blacklist entries keep only id and name.
	/// </summary>
	public void UpdatePlayerFriendAndBlack(sProt5402 sp5402)
	{
		int friendCount = sp5402._friends.Count;
		int blackCount = sp5402._blacks.Count;
		if(_friendPlayerList == null)
		{
			_friendPlayerList = new List<WSFriendPlayerInfo>(friendCount);
		}else{
			_friendPlayerList.Clear();
		}
		if(_blackListPlayerList == null)
		{
			_blackListPlayerList = new List<WSBlacklistPlayerInfo>(blackCount);
		}else{
			_blackListPlayerList.Clear();
		}
		foreach(sProt5402Item item in sp5402._friends)
		{
			WSFriendPlayerInfo fInfo = new WSFriendPlayerInfo();
			fInfo._playId = item._Id;
			fInfo._nickName = item._nickName;
			fInfo._LV = item._level;
			fInfo._icon = item._headImageId;
			fInfo._state = (PlayerGameState)item._state;
			_friendPlayerList.Add(fInfo);
		}
		foreach(sProt5402Item item in sp5402._blacks)
		{
			WSBlacklistPlayerInfo bInfo = new WSBlacklistPlayerInfo();
			bInfo._playId = item._Id;
			bInfo._nickName = item._nickName;
			_blackListPlayerList.Add(bInfo);
		}
	}
	
	public void UpdateLeagueInfo()
	{
		
	}
	
	/// <summary>
	/// Resets every field for reuse and clears the lists instead of dropping them, so later updates
	/// refill the same instances.
	/// </summary>
	public void Clear()
	{
		_playId	= 0;

		_nickName = null;
		_reputation = 0;
		_money = 0;
		_diamond = 0;
		_battleCount = 0;
		_winBattleCount = 0;
		_escapeBattleCount = 0;
		_warBattleCount = 0;
		_warWinBattleCount = 0;
		_subBattleCount = 0;
		_subWinBattleCount = 0;
		_EXP = 0;
		_nextLvExp = 0;
		_nextLvCurExp = 0;
		_LV = 0;
		_icon = 0;
		
		_isHaveSquad = false;
		_squadId = 0;
		
		_moneyx2SurplusTime = null;
		_expx2SurplusTime = null;
		
		if(_shipList != null)
		{
			_shipList.Clear();
		}
		
		if(_itemList != null)
		{
			_itemList.Clear();
		}
		
		if(_friendPlayerList != null)
		{
			_friendPlayerList.Clear();
		}
		
		if(_blackListPlayerList != null)
		{
			_blackListPlayerList.Clear();
		}
		
		_isHaveSquad = false;
		_squadId = 0;
	}
	
	/// <summary>
	/// Returns the count of the first entry with this itemId, or 0 when the item isn't held.
	/// </summary>
	public int GetDepotItemCount(int itemId)
	{
		foreach(WSItemInfo itemInfo in _itemList)
		{
			if(itemInfo._itemId == itemId)
			{
				return itemInfo._count;
			}
		}
		return 0;
	}
	
	public bool CheckHaveShip(int shipId)
	{
		foreach(WSShipInfo itemInfo in _shipList)
		{
			if(itemInfo._shipId == shipId)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The player's own id counts as a friend, but only once the friend list exists; a null list
	/// gives false even for self.
	/// </summary>
	public bool IsMyFriend(long playerId)
	{
		if(_friendPlayerList == null)
		{
			return false;
		}
		if(playerId == _playId)
		{
			return true;
		}
		foreach(WSFriendPlayerInfo plInfo in _friendPlayerList)
		{
			if(plInfo._playId == playerId)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The player's own id is never treated as blacklisted.
	/// </summary>
	public bool IsMyBlack(long playerId)
	{
		if(_blackListPlayerList == null)
		{
			return false;
		}
		if(playerId == _playId)
		{
			return false;
		}
		foreach(WSBlacklistPlayerInfo plInfo in _blackListPlayerList)
		{
			if(plInfo._playId == playerId)
			{
				return true;
			}
		}
		return false;
	}
}

public class WSFriendPlayerInfo{
	
	public long _playId;	
	public string _nickName;	
	public int _icon;
	public int _LV;
	public PlayerGameState _state;
	
	public WSFriendPlayerInfo()
	{
		
	}
}

public class WSBlacklistPlayerInfo{
	
	public long _playId;	
	public string _nickName;
	
	public WSBlacklistPlayerInfo()
	{
		
	}
}
/// <summary>
/// One queued player; Sort puts smaller _time values first.
/// </summary>
public class QueuePlayerInfo{
	public long _playerId;
	public string _nickName;
	public int _shipType;
	public long _time;
	public QueuePlayerInfo()
	{
		
	}
	
}

/// <summary>
/// Queued team; doProtocol5540 copies the team's ship type and time onto each member.
/// </summary>
public  class QueueTeamInfo{
	public long _teamId;
	public long _time;
	public int _shipType;
	public long _leaderId;
	public List<QueuePlayerInfo> _playerList;
	public QueueTeamInfo() {
		
	}
}

public class WSQueueHall{
	public List<QueuePlayerInfo> _presonalList;
	public List<QueueTeamInfo> _teamList;
	/// <summary>
	/// Player ids from the latest 5542 message; each message replaces the previous set.
	/// </summary>
	public List<long> _removeTempList;
	public long _waitTimeTotal;//等待时间 舰种1
	public long _waitTimeTotal2;//等待时间 舰种2
	public WSQueueHall()
	{
		if(_presonalList==null){
			_presonalList = new List<QueuePlayerInfo>();
		}
		if(_teamList==null){
			_teamList = new List<QueueTeamInfo>();
		}
		if(_removeTempList == null){
			_removeTempList = new List<long>();
		}
		_waitTimeTotal = 0;
		_waitTimeTotal2 = 0;
	}
	/// <summary>
	/// Counts queued warship players: each personal entry counts one and each team adds its member
	/// count. Two personal entries plus a three-member team give 5. Team member lists must not be
	/// null.
	/// </summary>
	public int GetQueueHallWarCount(){
		int num = 0;
		foreach(QueuePlayerInfo item in _presonalList){
			if(item._shipType==(int)enumShipType.SHIPTYPE_WARSHIP){
				num++;
			}
		}
		foreach(QueueTeamInfo item in _teamList){
			if(item._shipType==(int)enumShipType.SHIPTYPE_WARSHIP){
				num+=item._playerList.Count;
			}
		}
		return num;
	}
	/// <summary>
	/// Same count as GetQueueHallWarCount, for submarines.
	/// </summary>
	public int GetQueueHallSubCount(){
		int num = 0;
		foreach(QueuePlayerInfo item in _presonalList){
			if(item._shipType==(int)enumShipType.SHIPTYPE_SUBMARINE){
				num++;
			}
		}
		foreach(QueueTeamInfo item in _teamList){
			if(item._shipType==(int)enumShipType.SHIPTYPE_SUBMARINE){
				num+=item._playerList.Count;
			}
		}
		return num;
	}
	/// <summary>
	/// Gives the local player's place in the team queues: 2 as team leader, 1 as a member, 0
	/// otherwise. Personal entries aren't checked, so a solo queued player also gives 0.
	/// </summary>
	public int GetSelfInQueueType(){
		foreach(QueueTeamInfo item in _teamList){
			foreach (QueuePlayerInfo item2 in item._playerList) {
				if(item2._playerId == Game.getGame().playid)	{
					if(item._leaderId == Game.getGame().playid)
						return 2;
					else
						return 1;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Orders both lists by ascending _time, with null entries first.
	/// </summary>
	public void Sort(){
		if(_presonalList!=null){
			_presonalList.Sort(Compare_QueuePlayerInfo);
		}
		if(_teamList!=null){
			_teamList.Sort(Compare_QueueTeamInfo);
		}
	}
	
	public void Clear(){
		_waitTimeTotal = 0;
		_waitTimeTotal2 = 0;
		if(_presonalList!=null){
			_presonalList.Clear();
		}
		if(_removeTempList != null){
			_removeTempList.Clear();
		}
		if(_teamList!=null){
			_teamList.Clear();
		}
	}
	
	/// <summary>
	/// Null sorts before non-null; otherwise the larger _time sorts later. Times 30 and 10 compare
	/// as 1, so 10 comes first.
	/// </summary>
	private int Compare_QueueTeamInfo(QueueTeamInfo x, QueueTeamInfo y)
	{		
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if (y == null)
			{
				return 1;
			}
			else
			{
				if (x._time > y._time)
					return 1;
				else if(y._time > x._time)
					return -1;
				else
					return 0;
			}
		}
	}

	/// <summary>
	/// Same ordering as Compare_QueueTeamInfo, applied to single players.
	/// </summary>
	private int Compare_QueuePlayerInfo(QueuePlayerInfo x, QueuePlayerInfo y)
	{		
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if (y == null)
			{
				return 1;
			}
			else
			{
				if (x._time > y._time)
					return 1;
				else if(y._time > x._time)
					return -1;
				else
					return 0;
			}
		}
	}
	
	/// <summary>
	/// Handles message 5540. It creates the shared hall if needed, replaces both queue lists from
	/// personalList and teamList, sets the wait totals from waitTime1 and waitTime2, then sorts.
	/// Both list fields must be present with list contents.
	/// </summary>
	public static void doProtocol5540(JSONObject json, int code)
	{
		if(Game.getGame()._wsQueueHall==null){
			Game.getGame()._wsQueueHall = new WSQueueHall();
		}
		WSQueueHall queueHall = Game.getGame()._wsQueueHall;
		
		if(queueHall._presonalList == null)
		{
			queueHall._presonalList = new List<QueuePlayerInfo>();
		}
		else
		{
			queueHall._presonalList.Clear();
		}
		
		JSONObject personalList = json.GetField("personalList",JSONObject.Type.NULL);
		foreach(JSONObject item in personalList.list){
			QueuePlayerInfo plInfo = new QueuePlayerInfo();
			plInfo._playerId = item.GetField("playerId",JSONObject.Type.LONG).ln; 
			plInfo._nickName = item.GetField("nickName",JSONObject.Type.NULL).str; 
			plInfo._shipType = item.GetField("type",JSONObject.Type.NULL).n; 
			plInfo._time = item.GetField("time",JSONObject.Type.LONG).ln; 
			queueHall._presonalList.Add(plInfo);
		}
		if(queueHall._teamList == null)
		{
			queueHall._teamList = new List<QueueTeamInfo>();
		}
		else
		{
			// Both branches create a new team list, so earlier references keep the old teams.
			queueHall._teamList = new List<QueueTeamInfo>();
		}
		
		JSONObject teamList = json.GetField("teamList",JSONObject.Type.NULL);
		foreach(JSONObject item in teamList.list){
			QueueTeamInfo teamInfo = new QueueTeamInfo();
			teamInfo._teamId = item.GetField("teamId",JSONObject.Type.LONG).ln; 
			teamInfo._leaderId = item.GetField("leaderId",JSONObject.Type.LONG).ln; 
			teamInfo._shipType = item.GetField("type",JSONObject.Type.NULL).n; 
			teamInfo._time =  item.GetField("time",JSONObject.Type.LONG).ln; 
			JSONObject teamMemberList = item.GetField("teamMemberList",JSONObject.Type.NULL);
			int count = teamMemberList.list.Count;
			teamInfo._playerList = new List<QueuePlayerInfo>(count);
			
			foreach(JSONObject item2 in teamMemberList.list)
			{
				QueuePlayerInfo plInfo = new QueuePlayerInfo();
			
				plInfo._playerId = item2.GetField("playerId",JSONObject.Type.LONG).ln; 
				plInfo._nickName = item2.GetField("nickName",JSONObject.Type.NULL).str; 
				// Members inherit the team's ship type and time, so counting and sorting treat
				// them like the team.
				plInfo._shipType = teamInfo._shipType; 
				plInfo._time = teamInfo._time; 
				teamInfo._playerList.Add(plInfo);
			}
			queueHall._teamList.Add(teamInfo);
		}
		queueHall._waitTimeTotal = json.GetField("waitTime1",JSONObject.Type.LONG).ln; 
		queueHall._waitTimeTotal2 = json.GetField("waitTime2",JSONObject.Type.LONG).ln; 
		
		queueHall.Sort();
	}
	
	/// <summary>
	/// Handles message 5542. It stores the ids from playerIds in _removeTempList, replacing the
	/// previous set, and leaves the queue lists unchanged.
	/// </summary>
	public static void doProtocol5542(JSONObject json, int code) 
	{
		if(Game.getGame()._wsQueueHall==null){
			Game.getGame()._wsQueueHall = new WSQueueHall();
		}
		WSQueueHall queueHall = Game.getGame()._wsQueueHall;
		
		if(queueHall._removeTempList == null) {
			queueHall._removeTempList = new List<long>();
		} else {
			queueHall._removeTempList.Clear();
		}
		
		JSONObject personalList = json.GetField("playerIds",JSONObject.Type.NULL);
		foreach(JSONObject item in personalList.list){
			
			// Each array element is a bare value, read as a long.
			long id = item.GetValue(JSONObject.Type.LONG).ln; 
			Debug.Log("remove playerid=" + id);
			queueHall._removeTempList.Add(id);
		}
	}
}

public class ShipMedalInfo{
	
	public int _medalId;
	public long _time;
	
	public MedalItemBase _medalItemBase;
	public ShipMedalInfo() {
		
	}
}

public class WSShipInfo{
	public int _shipId;
	public sProt5109List _shipInfoBase;	
	
	public int _curMedalId;
	public List<ShipMedalInfo> _medalList;
	
	public WSShipInfo(){}
	
	/// <summary>
	/// Casts the base data's _superShipType, so _shipInfoBase must already be set.
	/// </summary>
	public SuperShipType SuperShipType() {
		return (SuperShipType)_shipInfoBase._superShipType;
	}
}
public class WSSquadPlayerInfo{
	
	public long _playId;	
	public string _nickName;	
	public int _icon;
	public int _LV;
	public PlayerGameState _state;
	
	public int _totalVictoryNum;
	public int _totalDefeatNum;
	
	public int _warVictoryNum;
	public int _warDefeatNum;
	
	public int _subVictoryNum;
	public int _subDefeatNum;
	
	public int _weekVictoryNum;
	public int _weekDefeatNum;
	
	public int _warWeekVictoryNum;
	public int _warWeekDefeatNum;
	
	public int _subWeekVictoryNum;
	public int _subWeekDefeatNum;
	
	public WSSquadPlayerInfo()
	{
		
	}
}

/// <summary>
/// _squadPlayerList isn't created here; AddPlayer and GetPlayerInfo need it assigned first.
/// </summary>
public class WSSquadInfo{
	public int _squadId;
	public string _squadName;	
	public long _leaderId;
	public string _leaderName;	

	public bool _isDisbanding;
	public string _disbandTime;
	
	public int _totalRanking;
	public int _totalRankingFloat;
	public int _totalLv;
	public int _warRanking;
	public int _warRankingFloat;
	public int _warLv;
	public int _subRanking;
	public int _subRankingFloat;
	public int _subLv;
	
	public int _totalVictoryNum;
	public int _totalDefeatNum;
	
	public int _warVictoryNum;
	public int _warDefeatNum;
	
	public int _subVictoryNum;
	public int _subDefeatNum;
	
	public int _weekVictoryNum;
	public int _weekDefeatNum;
	
	public int _warWeekVictoryNum;
	public int _warWeekDefeatNum;
	
	public int _subWeekVictoryNum;
	public int _subWeekDefeatNum;
	
	public List<WSSquadPlayerInfo> _squadPlayerList;
	public WSSquadInfo()
	{
		
	}
	
	/// <summary>
	/// Strings reset to empty rather than null, and the member list is cleared in place.
	/// </summary>
	public void Clear()
	{
		_squadId = 0;
		_squadName = string.Empty;	
		_leaderId = 0;
		_leaderName = string.Empty;	
		_isDisbanding = false;
		_disbandTime = string.Empty;
		
		_totalRanking = 0;
		_totalRankingFloat = 0;
		_totalLv = 0;
		_warRanking = 0;
		_warRankingFloat = 0;
		_warLv = 0;
		_subRanking = 0;
		_subRankingFloat = 0;
		_subLv = 0;
		
		_totalVictoryNum = 0;
		_totalDefeatNum = 0;
		
		_warVictoryNum = 0;
		_warDefeatNum = 0;
		
		_subVictoryNum = 0;
		_subDefeatNum = 0;
		
		_weekVictoryNum = 0;
		_weekDefeatNum = 0;
		
		_warWeekVictoryNum = 0;
		_warWeekDefeatNum = 0;
		
		_subWeekVictoryNum = 0;
		_subWeekDefeatNum = 0;

		if(_squadPlayerList != null)
		{
			_squadPlayerList.Clear();
		}
	}	
	
	/// <summary>
	/// True when the local player's id equals _leaderId.
	/// </summary>
	public bool IsMyLeader()
	{
		return Game.getGame()._wsPlayerInfo._playId == _leaderId;
	}
	
	public WSSquadPlayerInfo GetPlayerInfo(long playId)
	{
		foreach(WSSquadPlayerInfo item in _squadPlayerList)
		{
			if(item._playId == playId)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A member with the same id gets only name, level, icon and state updated, and the list is not
	/// re-sorted. A new member is appended and the whole list is then sorted.
	/// </summary>
	public void AddPlayer(WSSquadPlayerInfo playerInfo)
	{
		foreach(WSSquadPlayerInfo item in _squadPlayerList)
		{
			if(item._playId == playerInfo._playId)
			{
				item._nickName = playerInfo._nickName;
				item._LV = playerInfo._LV;
				item._icon = playerInfo._icon;
				item._state = playerInfo._state;
				return;
			}
		}
		if(_squadPlayerList != null)
		{
			_squadPlayerList.Add(playerInfo);
		}
		this.Sort();
	}
	
	public void Sort()
	{
		if(_squadPlayerList != null)
		{
			_squadPlayerList.Sort(Compare_onLine);
			SortPlayerToLeader(_leaderId);
		}
	}
	/// <summary>
	/// Moves the leader to index 0 after the state sort. With leader L, [A online, L combating, B
	/// offline] becomes [L, A, B]. Does nothing for 0 or 1 members, when the leader is already
	/// first, or when the leader isn't listed.
	/// </summary>
	private void SortPlayerToLeader(long leaderId){
		if(_squadPlayerList == null || _squadPlayerList.Count <= 1){
			return;
		}
		if(_squadPlayerList[0]._playId == leaderId){
			return;
		}
		WSSquadPlayerInfo leaderPlayerInfo = null;
		foreach (WSSquadPlayerInfo item in _squadPlayerList) {
			if(leaderId == item._playId){
				leaderPlayerInfo = item;
				break;
			}
		}
		if(leaderPlayerInfo != null){
			_squadPlayerList.Remove(leaderPlayerInfo);
			_squadPlayerList.Insert(0,leaderPlayerInfo);
		}
	}
	
	/// <summary>
	/// Ranks online members first, combating second and any other state last; equal states compare
	/// as 0.
	/// </summary>
	public int Compare_onLine(WSSquadPlayerInfo x, WSSquadPlayerInfo y)
	{		
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if (y == null)
			{
				return 1;
			}
			else
			{
				if (x._state == y._state)
					return 0;
				else if(x._state == PlayerGameState.PLAYER_GAME_STATE_ONLINE) {
					return -1;
				} else if(x._state == PlayerGameState.PLAYER_GAME_STATE_COMBATING) {
					if(y._state == PlayerGameState.PLAYER_GAME_STATE_ONLINE) {
						return 1;
					}
					return -1;
				} else {
					return 1;
				}
			}
		}
	}
}
