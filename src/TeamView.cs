/*
 * Runs the lobby view for a team or squad battle room. initTeamView stores the BattleRoom, loads
 * the member-cell prefab, may show a one-time help box and marks the game as in a team; every
 * other method reads that room, so it must run first. UpdateMembers rebuilds the member cells and
 * sets the start/ready button, and UpdateMap shows the selected map and greys the arrows at either
 * end of the map list. Button and cell handlers only forward requests to the room (ChangeMap,
 * ChangeState, invite, kick, choose ship). Close plays the scale tween backwards, and its finish
 * calls destroy, which clears the in-team flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class TeamView : UIViewBase {
	public UILabel _lbTitle;
	public UISprite teamIcon;
	public UISprite teamBack;
	public Transform teamTable;
	public UILabel mapName;
	public UISprite mapPic;
	public UIImageButton lastBtn;
	public UIImageButton nextBtn;
	public UILabel mapDetail;
	public UIImageButton startBtn;
	public	UILabel startLabel;
	public TweenScale tweenS;
	
	BattleRoom _teamBattleRoom;
	bool canReadyOrStart;
	bool startMatching;
	int curMapIndex;
	GameObject teamCellPrefab;

	public void initTeamView(BattleRoom teamBattleRoom){
        // Squad rooms use a different title key and hide both map arrows.
        if (teamBattleRoom.BattleType == BattleType.BATTLE_TYPE_SQUAD)
        {
            _lbTitle.GetComponent<UILocalize>().key = "SquadWar_Title";
            nextBtn.gameObject.SetActiveRecursively(false);
            lastBtn.gameObject.SetActiveRecursively(false);
        }
		this._teamBattleRoom = teamBattleRoom;
		teamCellPrefab = Resources.Load("UI/TableViewCells/TeamCell") as GameObject;
        // The help box shows once per stored preferences: a missing key is set to 0, then 0 is
        // flipped to 1 and the box opens after 0.2 s; any later call finds 1 and skips it.
        if (!PlayerPrefs.HasKey("IsOpenItemDescribe")) {
            PlayerPrefs.SetInt("IsOpenItemDescribe",0);
        }
        if (PlayerPrefs.GetInt("IsOpenItemDescribe") == 0)
        {
            PlayerPrefs.SetInt("IsOpenItemDescribe",1);
            StartCoroutine(OpenDescribeViewWait(0.2f));
        }

		Game.getGame().inTeam = true;

		this.transform.localPosition = new Vector3(0,0,-100);
	}
	
	void reloadView(){
		// Refreshes only while the view's x scale is above 0.5, so nothing is rebuilt while it is
		// shrunk, for example while the tween has scaled it down.
		if(this.transform.localScale.x > 0.5f){
			UpdateMembers();
			UpdateMap();
		}
	}
	
	public void Close(){
		tweenS.eventReceiver = this.gameObject;
		// The string names the destroy method below; when the reversed tween finishes it is
		// invoked on this object.
		tweenS.callWhenFinished = "destroy";
		tweenS.Play(false);
	}
	
	public void UpdateMembers(){
		BattlePlayer leaderInRoom = _teamBattleRoom.GetPlayer(_teamBattleRoom._leaderId);
		// If the leader is not found in the room, the view is left as it was.
		if(leaderInRoom == null) return;
		
		int leaderShipType = leaderInRoom._shipType;
		long leaderId = _teamBattleRoom._leaderId;
		
		// Background colour follows the leader's ship type: warship gives blue, any other type
		// gives red.
		if(leaderShipType == (int)enumShipType.SHIPTYPE_WARSHIP){
			teamBack.spriteName = "Background_TeamBlue";
		} else {
			teamBack.spriteName = "Background_TeamRed";
		}
		teamBack.transform.localScale = new Vector3(855,175,1);
		
		// Leader: label is Start, enabled only when every player is ready. Member who is ready:
		// Cancel Ready, enabled. Member not ready: Ready, greyed while _shipId is -1 and enabled
		// once a ship is set.
		if(_teamBattleRoom.IsSelfLeader()){
			if(_teamBattleRoom.IsPlayerAllReady()){
				startLabel.text = Localization.instance.Get("TeamWar_Start");
				startBtn.setImageName("Button_Popup1","Button_Popup2");
				canReadyOrStart = true;
			} else {
				startLabel.text = Localization.instance.Get("TeamWar_Start");
				startBtn.setImageName("Button_PopupGrey","Button_PopupGrey");
				canReadyOrStart = false;
			}
		} else {
			BattlePlayer self = _teamBattleRoom.MyBattlePlayer();
			if(self._isReady == 1){
				startLabel.text = Localization.instance.Get("TeamWar_CancelReady");
				startBtn.setImageName("Button_PopupChoose1","Button_PopupChoose1");
				canReadyOrStart = true;
			} else {
				if(self._shipId == -1){
					startLabel.text = Localization.instance.Get("TeamWar_Ready");
					startBtn.setImageName("Button_PopupGrey","Button_PopupGrey");
					canReadyOrStart = false;
				} else {
					startLabel.text = Localization.instance.Get("TeamWar_Ready");
					startBtn.setImageName("Button_Popup1","Button_Popup2");
					canReadyOrStart = true;
				}
			}
		}
		// With the collider off, taps never reach the button, so the grey sprite is matched by no
		// action.
		startBtn.collider.enabled = canReadyOrStart;
		
		// Only submarine and warship set the icon; any other type keeps whatever sprite it had.
		if(leaderShipType == (int)enumShipType.SHIPTYPE_SUBMARINE){
			teamIcon.spriteName = "WS_Sub_icon";
		} else if(leaderShipType == (int)enumShipType.SHIPTYPE_WARSHIP){
			teamIcon.spriteName = "WS_War_icon";
		}
		teamIcon.MakePixelPerfect();
	
		TeamCell[] oldCells = teamTable.GetComponentsInChildren<TeamCell>();
		foreach(TeamCell oldCell in oldCells){
			GameObject.Destroy(oldCell.gameObject);
		}
		// One cell per room slot; slots past the current player list are empty. Cells sit 210
		// apart from -315, so with four slots x is -315, -105, 105 and 315.
		for(int i = 0; i < _teamBattleRoom.GetBattleRoomPlayerCount(); i++){
			TeamCell teamCell = NGUITools.AddChild(teamTable.gameObject, teamCellPrefab).GetComponent<TeamCell>();
			teamCell.transform.localPosition = new Vector3(-315+i*210,0,0);
			bool noUser = true;
			bool isLeader = false;
			bool isMe = false;
			bool shipIsSame = false;
			string shipSprite = "Icon_ShipNull";
			if(i < _teamBattleRoom._battlePlayerList.Count){
				BattlePlayer currPlayer = _teamBattleRoom._battlePlayerList[i];
				noUser = false;
				isLeader = (currPlayer._playerId == leaderId);
				isMe = (currPlayer._playerId == Game.getGame().playid);
				// A ship id above 0 means a ship is chosen and is compared with the leader's type;
				// with none chosen the cell is treated as matching.
				if(currPlayer._shipId > 0){
					shipIsSame = currPlayer._shipType == leaderShipType;
					shipSprite = "ship_thumb_" + Game.getGame().getShipInfo(currPlayer._shipId)._shipModelId;
				} else {
					shipIsSame = true;
				}
				teamCell.configTeamCell(currPlayer._playerId.ToString(), noUser , false ,isMe, isLeader, currPlayer._isReady, shipSprite, currPlayer._nickName,currPlayer._level, shipIsSame);
				// Occupied cells report clicks to onClickContent with the player id; empty cells
				// get "-1" and no click handler.
				teamCell.clickCotentEvent += onClickContent;
			} else {
				// Only the leader's empty slots are configured with the third flag true and
				// subscribe to onInvite.
				if(_teamBattleRoom.IsSelfLeader()){
					teamCell.configTeamCell("-1", noUser , true , false, false, 0, string.Empty, string.Empty,0, false);
					teamCell.inviteEvent += onInvite;
				} else {
					teamCell.configTeamCell("-1", noUser , false , false, false, 0, string.Empty, string.Empty,0, false);
				}
			}
		}
	}
	
	public void UpdateMap(){
		sProt5111Map mapInfo = _teamBattleRoom.GetMapInfo();
		if(mapInfo == null) return;
		mapName.text = mapInfo._name;
		mapDetail.text = mapInfo._description;
		mapPic.spriteName="Map_"+mapInfo._imgId;
		if(_teamBattleRoom.IsSelfLeader()){
			setHasLastEnabled(true);
			setHasNextEnabled(true);
			// Both arrows start enabled, then each end of the list greys one. The second check
			// runs last, so with one map at index 0 next ends grey and last ends enabled.
			if(curMapIndex <= 0){
				setHasLastEnabled(false);
				setHasNextEnabled(true);
			}
			if(curMapIndex >= _teamBattleRoom._maps.Count -1){
				setHasNextEnabled(false);
				setHasLastEnabled(true);
			}
		} else {
			// Non-leaders cannot pick the map, so both arrows are hidden.
			lastBtn.gameObject.SetActiveRecursively(false);
			nextBtn.gameObject.SetActiveRecursively(false);
		}
	}


	/// <summary>
	/// Switches the arrow between its active and grey sprites, sets the child sprite directly so
	/// the change shows at once, and toggles UIButtonMessage so a grey arrow sends no click
	/// message.
	/// </summary>
	public void setHasLastEnabled(bool has){
		UIButtonMessage btnMessage = lastBtn.GetComponent<UIButtonMessage>();
		if(has){
			lastBtn.normalSprite = "Button_LastR1";
			lastBtn.hoverSprite = "Button_LastR2";
			lastBtn.pressedSprite = "Button_LastR2";
			UISprite uiSprite = lastBtn.GetComponentInChildren<UISprite>();
			if(uiSprite != null){
				uiSprite.spriteName = "Button_LastR1";
			}
			if(btnMessage != null){
				btnMessage.enabled = true;
			}
		} else {
			lastBtn.normalSprite = "Button_LastRGrey";
			lastBtn.hoverSprite = "Button_LastRGrey";
			lastBtn.pressedSprite = "Button_LastRGrey";
			UISprite uiSprite = lastBtn.GetComponentInChildren<UISprite>();
			if(uiSprite != null){
				uiSprite.spriteName = "Button_LastRGrey";
			}
			if(btnMessage != null){
				btnMessage.enabled = false;
			}
		}
	}

	/// <summary>
	/// Same as setHasLastEnabled, for the next arrow and its sprites.
	/// </summary>
	public void setHasNextEnabled(bool has){
		UIButtonMessage btnMessage = nextBtn.GetComponent<UIButtonMessage>();
		if(has){
			nextBtn.normalSprite = "Button_NextR1";
			nextBtn.hoverSprite = "Button_NextR2";
			nextBtn.pressedSprite = "Button_NextR2";
			UISprite uiSprite = nextBtn.GetComponentInChildren<UISprite>();
			if(uiSprite != null){
				uiSprite.spriteName = "Button_NextR1";
			}
			if(btnMessage != null){
				btnMessage.enabled = true;
			}
		} else {
			nextBtn.normalSprite = "Button_NextRGrey";
			nextBtn.hoverSprite = "Button_NextRGrey";
			nextBtn.pressedSprite = "Button_NextRGrey";
			UISprite uiSprite = nextBtn.GetComponentInChildren<UISprite>();
			if(uiSprite != null){
				uiSprite.spriteName = "Button_NextRGrey";
			}
			if(btnMessage != null){
				btnMessage.enabled = false;
			}
		}
	}

	/// <summary>
	/// Steps back one map, clamped into 0..Count-1, then asks the room to change to that map's id.
	/// At index 0 it becomes -1, is clamped to 0, and map 0 is requested again.
	/// </summary>
	void lastMap(){
		curMapIndex--;
		if(curMapIndex < 0){
			curMapIndex = 0;
		} else if(curMapIndex >= _teamBattleRoom._maps.Count){
			curMapIndex = _teamBattleRoom._maps.Count - 1;
		}
		_teamBattleRoom.ChangeMap(_teamBattleRoom._maps[curMapIndex]._mapId);
	}

	/// <summary>
	/// Steps forward one map with the same clamp; with three maps, index 2 becomes 3 and is clamped
	/// back to 2.
	/// </summary>
	void nextMap(){
		curMapIndex ++;
		if(curMapIndex < 0){
			curMapIndex = 0;
		} else if(curMapIndex >= _teamBattleRoom._maps.Count){
			curMapIndex = _teamBattleRoom._maps.Count - 1;
		}
		_teamBattleRoom.ChangeMap(_teamBattleRoom._maps[curMapIndex]._mapId);
	}
	
	void readyOrStart(){
		// Whether this starts the battle or toggles readiness is left to the room; the view only
		// forwards the press.
		_teamBattleRoom.ChangeState();
	}
	
	System.Collections.IEnumerator waitForClicking(){
		// After 3 s, applies the current canReadyOrStart to the collider of the start label's
		// parent.
		yield return new WaitForSeconds(3);
		startLabel.transform.parent.collider.enabled = canReadyOrStart;
	}
	
	void onInvite(string rel){		
		_teamBattleRoom.OpenInviteView();
	}
	
	void onClickContent(string rel){
		// rel is the id string the cell was configured with; players who are ready ignore clicks,
		// your own cell opens ship choice, and another player's cell kicks them only when you
		// lead.
		long playerId = long.Parse(rel);
		BattlePlayer player = _teamBattleRoom.GetPlayer(playerId);
		if(player == null)return;
		if(player._isReady == 1) return;
		if(player._playerId == Game.getGame().playid){
			_teamBattleRoom.OpenChooseShipView();
		} else {
			if( _teamBattleRoom.IsSelfLeader()){
				_teamBattleRoom.kickOut(player._playerId);
			}
		}
	}
	
	void sureClose(){
		_teamBattleRoom.CloseRoom();
	}

	void destroy(){
		// Clears the flag set in initTeamView before the object is removed.
		Game.getGame().inTeam = false;
		GameObject.Destroy(this.gameObject);
	}
	
	private void OpenDescribeView(){
		StartCoroutine(OpenDescribeViewWait(0.0f));
	}

    System.Collections.IEnumerator OpenDescribeViewWait(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        // Squad rooms show squad matching text; any other room type shows the item explanation.
        if (_teamBattleRoom.BattleType == BattleType.BATTLE_TYPE_SQUAD)
        {
            WSDescribeBox.DoModal(Localization.instance.Get("Explain_Title"), Localization.instance.Get("MatchingWaitUI_Squad_Des"));
        }
        else {
            WSDescribeBox.DoModal(Localization.instance.Get("Explain_Title"), Localization.instance.Get("Explain_Item_Des"));
        }
    }

}
