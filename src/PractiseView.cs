/*
 * Shows a practice battle room as two team rows, the current map with previous and next arrows,
 * and one start or ready button whose label and state depend on whether the local player leads the
 * room. initPractiseView must run first, to store the room and load the two cell prefabs.
 * Reloading the table then builds its single PractiseViewCell in configCellAtIndex, which hands
 * this view the team containers, map widgets and arrow buttons that UpdateMembers and UpdateMap
 * write to. Button and cell clicks go back to the room object as map changes, state changes,
 * invites, kicks or ship choice, and Close plays the scale tween backwards and then destroys the
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PractiseView : UIViewBase,OWTableViewDelegate {
	
	public OWTableView practiseTable;
	public UIImageButton startBtn;
	public UILabel startLabel;
	public TweenScale tweenS;
	
	//战舰队
	private Transform warShipTeamTable;
	
	//潜艇队
	private Transform submarineTeamTable;
	
	//地图名称
	private UILabel mapName;
	
	//地图图片
	private UISprite mapPic;
	
	//上一张地图
	private UIImageButton lastBtn;
	
	//下一张地图
	private UIImageButton nextBtn;
	
	//地图简介
	private UILabel mapDetail;
	
	/// <summary>
	/// Room given to initPractiseView; every member, map and button action reads from or calls into
	/// it.
	/// </summary>
	private PracticeBattleRoom _practiceBattleRoom;
	/// <summary>
	/// Set by UpdateMembers and copied to the start button's collider, here and again in
	/// waitForClicking.
	/// </summary>
	private bool canReadyOrStart = false;
	/// <summary>
	/// Position in the room's _maps list that the arrows step through; lastMap and nextMap keep it
	/// within 0 to Count-1.
	/// </summary>
	private int curMapIndex = 0;
	private GameObject _practiseViewCellPrefab;
	private GameObject _practiseCellPrefab;
	
	public void initPractiseView (PracticeBattleRoom practiceBattleRoom)
	{
		_practiceBattleRoom = practiceBattleRoom;
		
		transform.localPosition = new Vector3 (0, 0, -100f);
		_practiseViewCellPrefab = (GameObject)Resources.Load ("UI/Views/PractiseViewCell");
		_practiseCellPrefab = (GameObject)Resources.Load ("UI/TableViewCells/PractiseCell");
		
		// First-run flag: a missing key is seeded with 0, the check below then opens the mode
		// description once and stores 1, so later openings skip it.
		if (!PlayerPrefs.HasKey ("IsOpenPractiseDescribe")) {
			PlayerPrefs.SetInt ("IsOpenPractiseDescribe", 0);	
		} 
		
		//打开模式介绍界面
		if (PlayerPrefs.GetInt ("IsOpenPractiseDescribe") == 0) {
			PlayerPrefs.SetInt ("IsOpenPractiseDescribe", 1);	
			StartCoroutine (OpenDescribeViewWait (0.2f));
		}
	}
	
	public void Close ()
	{
		// The tween calls "destroy" on this object by name when the reversed play finishes, so
		// that string must match the private method below.
		tweenS.eventReceiver = gameObject;
		tweenS.callWhenFinished = "destroy";
		tweenS.Play (false);
	}
	
	private void destroy ()
	{
		// Clears the game's in-team flag before the view object is removed.
		Game.getGame ().inTeam = false;
		Destroy (gameObject);
	}
	
	private void reloadView ()
	{
		// Skipped while the view's x scale is 0.5 or less, such as while the scale tween has it
		// shrunk.
		if (transform.localScale.x > 0.5f) {
			// Order matters: reloadData creates the cell through configCellAtIndex, which fills
			// warShipTeamTable and the map widgets that UpdateMembers and UpdateMap use next.
			practiseTable.setDelegate (this);
			practiseTable.reloadData ();
			UpdateMembers ();
			UpdateMap ();
		}
	}
	
	//更新队伍显示
	public void UpdateMembers ()
	{
		// Slots per side are half the room size with integer division, e.g. 6 players give 3 per
		// side and 5 give 2.
		int cap = _practiceBattleRoom.GetBattleRoomPlayerCount () / 2;
		
		
		List<BattlePlayer> warShipMembers = new List<BattlePlayer> ();
		List<BattlePlayer> submarineMembers = new List<BattlePlayer> ();
		
		// First pass puts each player on the side of their ship type; once that side holds cap
		// players the rest spill to the other side, so with cap 2 a third warship player lands in
		// the submarine list.
		foreach (BattlePlayer player in _practiceBattleRoom._battlePlayerList) {
			if (player._shipType == (int)enumShipType.SHIPTYPE_WARSHIP) {
				if (warShipMembers.Count < cap) {
					warShipMembers.Add (player);	
				} else {
					submarineMembers.Add (player);	
				}
			} else if (player._shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) {
				if (submarineMembers.Count < cap) {
					submarineMembers.Add (player);	
				} else {
					warShipMembers.Add (player);	
				}
			}
		}
		
		
		// Second pass places players with a negative ship type (no ship yet) on the warship side
		// until it is full, then on the submarine side. Spill-over can push a list past cap; only
		// the first cap entries of each are drawn below.
		foreach (BattlePlayer player in _practiceBattleRoom._battlePlayerList) { 
			if (player._shipType < 0) {
				if (warShipMembers.Count < cap) {
					warShipMembers.Add (player);	
				} else {
					submarineMembers.Add (player);	
				}
			}	
		}	
		
	
		int warMemberCount = warShipMembers.Count;
		int submarineMemberCount = submarineMembers.Count;
	
		Debug.Log ("war count=" + warMemberCount + "sub Count =" + submarineMemberCount);
		
		//判断是否是开始还是准备
		if (_practiceBattleRoom.IsSelfLeader()) {
			//训练房间
		
			//两边都有人且是所有人都准备
			if (warMemberCount >= 1 && submarineMemberCount >= 1 && _practiceBattleRoom.IsPlayerAllReady()) {
				startLabel.text = Localization.instance.Get ("PractiseWar_Start");	
				startBtn.setImageName("Button_Popup1","Button_Popup2");
				canReadyOrStart = true;
			} else {
				startLabel.text = Localization.instance.Get ("PractiseWar_Start");	
				startBtn.setImageName("Button_PopupGrey","Button_PopupGrey");	
				canReadyOrStart = false;
			}
			
		} else {
			//准备房间
			BattlePlayer player = _practiceBattleRoom.MyBattlePlayer ();
			// A member who is ready gets cancel-ready; one with no ship (_shipId below 0) gets a
			// grey ready button; anyone else gets an active ready button.
			if (player._isReady == 1) { //是否已经准备
				startLabel.text = Localization.instance.Get ("PractiseWar_CancelReady");	
				startBtn.setImageName("Button_PopupChoose1","Button_PopupChoose1");
				canReadyOrStart = true;
			} else if (player._shipId < 0) {
				startLabel.text = Localization.instance.Get ("PractiseWar_Ready");	
				startBtn.setImageName("Button_PopupGrey","Button_PopupGrey");	
				canReadyOrStart = false;
			} else { 
				startLabel.text = Localization.instance.Get ("PractiseWar_Ready");	
				startBtn.setImageName("Button_Popup1","Button_Popup2");
				canReadyOrStart = true;
			}
		}	
		
		// The clickable collider sits on the label's parent, so turning it off blocks the button
		// when the action is not allowed.
		startLabel.gameObject.transform.parent.collider.enabled = canReadyOrStart;
		
		
		//清除显示数据
		foreach (PractiseCell cell in warShipTeamTable.GetComponentsInChildren<PractiseCell>()) {
			GameObject.Destroy (cell.gameObject);	
		}
		
		foreach (PractiseCell cell in submarineTeamTable.GetComponentsInChildren<PractiseCell>()) {
			GameObject.Destroy (cell.gameObject);	
		}
		
	
		//刷新UI
		for (int i = 0; i < cap; i++) {
			
			//WarTable
			GameObject warTableCell = NGUITools.AddChild (warShipTeamTable.gameObject, _practiseCellPrefab);
			PractiseCell warCell = warTableCell.GetComponent<PractiseCell> ();
			warTableCell.transform.localPosition = new Vector3 (-315 + i * 210, 0, 0);
			
			//subTable	
			GameObject subTableCell = NGUITools.AddChild (submarineTeamTable.gameObject, _practiseCellPrefab);
			PractiseCell subCell = subTableCell.GetComponent<PractiseCell> ();
			subTableCell.transform.localPosition = new Vector3 (-315 + i * 210, 0, 0);
			
			
			//warTable
			if (i < warMemberCount) {
				BattlePlayer player = warShipMembers [i];
				bool isLeader = player._playerId == _practiceBattleRoom._leaderId;
				bool isSelf = player._playerId == Game.getGame ()._wsPlayerInfo._playId;
				
				string portrait = "Icon_ShipNull";
				if (player._shipId > 0) {
					portrait = "ship_thumb_" + Game.getGame ().getShipInfo (player._shipId)._shipModelId;
				}
				
				warCell.configPractiseCell (player._playerId.ToString (), false, false, isSelf, isLeader, player._isReady, portrait, player._nickName, player._level);
				warCell.clickCotentEvent += new OnEventWithStr (onClickContent);
			} else {
				
				// An empty slot gets id "-1"; only the leader's empty slots are set up for
				// inviting and hooked to onInvite.
				if (_practiceBattleRoom.IsSelfLeader ()) {
					warCell.configPractiseCell ("-1", true, true, false, false, 0, string.Empty, string.Empty, 0);
					warCell.inviteEvent += new OnEventWithStr (onInvite);
					} else {
					warCell.configPractiseCell ("-1", true, false, false, false, 0, string.Empty, string.Empty, 0);	
				}
			}
			
			
			//subTanle
			if (i < submarineMemberCount) {
				BattlePlayer player = submarineMembers [i];
				bool isLeader = player._playerId == _practiceBattleRoom._leaderId;
				bool isSelf = player._playerId == Game.getGame ()._wsPlayerInfo._playId;
				
				string portrait = "Icon_ShipNull";
				if (player._shipId > 0) {
					portrait = "ship_thumb_" + Game.getGame ().getShipInfo (player._shipId)._shipModelId;
				}
				
				subCell.configPractiseCell (player._playerId.ToString (), false, false, isSelf, isLeader, player._isReady, portrait, player._nickName, player._level);
				subCell.clickCotentEvent += new OnEventWithStr (onClickContent);
			} else {
				if (_practiceBattleRoom.IsSelfLeader ()) {
					subCell.configPractiseCell ("-1", true, true, false, false, 0, string.Empty, string.Empty, 0);		
					subCell.inviteEvent += new OnEventWithStr (onInvite);
					} else {
					subCell.configPractiseCell ("-1", true, false, false, false, 0, string.Empty, string.Empty, 0);		
				}
			}
		}
	}
	
	//更新地图
	public void UpdateMap ()
	{
		sProt5111Map map = _practiceBattleRoom.GetMapInfo ();
		// With no map info the map widgets and arrows keep their previous state.
		if (map == null) {
			return;
		}
		
		mapName.text = map._name;
		mapDetail.text = map._description;
		mapPic.spriteName = "Map_" + map._imgId;
		
		if (_practiceBattleRoom.IsSelfLeader ()) {
			Debug.Log ("UpdateMap");
			
			// For the leader both arrows start enabled, then index 0 disables previous and the
			// last index disables next; with one map both end disabled. Members never get arrows.
			setHasLastEnabled (true);
			setHasNextEnabled (true);
			
			if (curMapIndex <= 0) {
				setHasLastEnabled (false);
				setHasNextEnabled (true);
			}
			
			if (curMapIndex >= _practiceBattleRoom._maps.Count - 1) {
				setHasNextEnabled (false);
				setHasLastEnabled (curMapIndex > 0);
			}
		} else {
			setHasLastEnabled (false);
			setHasNextEnabled (false);	
		}
	}
	
	
	//上一张地图
	private void lastMap ()
	{
		
		// Steps back, clamps to the list and asks the room to switch to that map's id; curMapIndex
		// changes here, and UpdateMap reads it for the arrow state.
		curMapIndex --;
		
		if (curMapIndex < 0) {
			curMapIndex = 0;
		} else if (curMapIndex >= _practiceBattleRoom._maps.Count) {
			curMapIndex = _practiceBattleRoom._maps.Count - 1;
		}
		
		
		_practiceBattleRoom.ChangeMap (_practiceBattleRoom._maps [curMapIndex]._mapId);
	}
	//下一张地图
	private void nextMap ()
	{
		// Steps forward with the same clamp as lastMap before requesting the map change.
		curMapIndex ++;
		
		if (curMapIndex < 0) {
			curMapIndex = 0;
		} else if (curMapIndex >= _practiceBattleRoom._maps.Count) {
			curMapIndex = _practiceBattleRoom._maps.Count - 1;
		}
		
		_practiceBattleRoom.ChangeMap (_practiceBattleRoom._maps [curMapIndex]._mapId);
	}
	
	//上一张箭头是否可点击
	public void setHasLastEnabled (bool has)
	{	
		// Disabling UIButtonMessage keeps the click from reaching lastMap; the grey sprites only
		// show that state.
		UIButtonMessage btnMessage=lastBtn.GetComponent<UIButtonMessage>();
		if (has) {
			lastBtn.setImageName("Button_LastR1","Button_LastR2");
			
			if(btnMessage!=null){
				btnMessage.enabled=true;
				}
		} else {
			lastBtn.setImageName("Button_LastRGrey","Button_LastRGrey");	
			
			if(btnMessage!=null){
				btnMessage.enabled=false;
				}
		}
	}
	
	//下一张箭头是否可点击
	public void setHasNextEnabled (bool has)
	{
		
		// Same as setHasLastEnabled, for the button that sends nextMap.
		UIButtonMessage btnMessage=nextBtn.GetComponent<UIButtonMessage>();
		if (has) {
			nextBtn.setImageName("Button_NextR1","Button_NextR2");
			
			if(btnMessage!=null){
				btnMessage.enabled=true;
				}
		} else {
			nextBtn.setImageName("Button_NextRGrey","Button_NextRGrey");	
			
			if(btnMessage!=null){
				btnMessage.enabled=false;
				}
		}
	}
	
	
	//一键开始
	private void readyOrStart ()
	{
		// One call serves both the leader's start and a member's ready toggle.
		_practiceBattleRoom.ChangeState ();
	}
	
	private IEnumerator waitForClicking ()
	{
		// After three seconds the collider is set from canReadyOrStart as it stands at that
		// moment.
		yield return new WaitForSeconds (3);
		
		startLabel.gameObject.transform.parent.collider.enabled = canReadyOrStart;
	}
	
	//邀请
	private void onInvite (string rel)
	{
		_practiceBattleRoom.OpenInviteView ();
	}
	
	//点击cell
	private void onClickContent (string rel)
	{
		// rel is the id string passed to configPractiseCell; only filled cells hook this handler,
		// and long.Parse throws on non-numeric text.
		long playerId = long.Parse (rel);
		BattlePlayer player = _practiceBattleRoom.GetPlayer (playerId);
		
		if (player == null) {
			return;
		} 
		
		// Ready players can neither change ship nor be kicked.
		if (player._isReady == 1) {
			return;
		}
		
		//选择自己
		if (player._playerId == Game.getGame ().playid) {
			_practiceBattleRoom.OpenChooseShipView ();
		} else if (_practiceBattleRoom.IsSelfLeader ()) { //踢人 (房主)
			_practiceBattleRoom.kickOut (player._playerId);	
		} 
	}
	
	private void sureClose ()
	{
		_practiceBattleRoom.CloseRoom ();
	}
	
	#region OWTableViewDelegate 
	
	public int numberOfCellInTableView (UITable table)
	{
		// The whole room layout is one table cell.
		return 1;
	}
	
	public OWTableViewCell configCellAtIndex (UITable table, int index)
	{	
		
		// The widget fields are taken from this new cell, so they stay null until the table has
		// been reloaded once.
		PractiseViewCell cell = NGUITools.AddChild (table.gameObject, _practiseViewCellPrefab).GetComponent<PractiseViewCell> ();
		
		warShipTeamTable = cell.warShipTeamTable;
		submarineTeamTable = cell.submarineTeamTable;
		mapName = cell.mapName;
		mapPic = cell.mapPic;
		lastBtn = cell.lastBtn;
		nextBtn = cell.nextBtn;
		mapDetail = cell.mapDetail;
				
		
		//地图上一关
		UIButtonMessage message = lastBtn.GetComponent<UIButtonMessage> ();
		// The arrows send "lastMap" and "nextMap" by name to this object, which reaches these
		// private methods.
		message.target = gameObject;
		message.functionName = "lastMap";
		
		
		//地图下一关
		message = nextBtn.GetComponent<UIButtonMessage> ();
		message.target = gameObject;
		message.functionName = "nextMap";
		
		return cell;
	}
	
	#endregion
	
	
	//打开玩法介绍界面
	private void OpenDescribeView ()
	{
		// Opens the same description box as the first-run check, with no delay.
		StartCoroutine (OpenDescribeViewWait (0));
	}
	
	//打开玩法介绍界面
	private IEnumerator OpenDescribeViewWait (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		WSDescribeBox.DoModal (Localization.instance.Get ("Explain_Title"), Localization.instance.Get ("Explain_Practise_Des"));
	}
}
