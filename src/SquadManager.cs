/*
 * Runs the squad screens on the client. Public methods called by the view or lobby either open a
 * confirmation box or send a numbered command request through the game's request object. Every
 * reply comes back to RequestFinished through the Game singleton's squad delegate, which this
 * component is subscribed to only while enabled. Replies update the player and squad state held on
 * the Game singleton, then refresh or close the squad view. Most successful actions resend command
 * 6201, which reloads the full squad data. Init must run before Open or any reply handler, since
 * it supplies the prefabs, the anchor and the squad info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SquadManager : MonoBehaviour
{
	private GameObject _motherAnchor;
	
	private GameObject _tipViewInputPrefab;
	
	private GameObject _squadViewPrefab;
	
	private GameObject _squadMemberInfoPrefab;

	/// <summary>
	/// Squad data taken from the Game singleton in Init; the reply handlers read its squad id and
	/// use its leader check.
	/// </summary>
	private WSSquadInfo _wsSquadInfo;

	private UserInfo _userInfo;

	private SquadView _squadView;

	private TipViewInput _tipViewInput;

	/// <summary>
	/// Holds the target between KickOut opening its confirmation box and that box's callback, which
	/// resets it to 0 however the box is answered.
	/// </summary>
	private long _tempKickOutPlayerId;

	/// <summary>
	/// Set by Open when the player has a squad, so that the next 6201 reply calls OpenView once the
	/// data has loaded; that reply clears it again.
	/// </summary>
	private bool _isOpenSquadView;
	
	/// <summary>
	/// The handler is added here and removed in OnDisable, so a disabled manager receives no squad
	/// replies.
	/// </summary>
	void OnEnable()
	{
		Game.getGame().mDelegateSquadModule += this.RequestFinished;
	}
	
	void OnDisable()
	{
		Game.getGame().mDelegateSquadModule -= this.RequestFinished;
	}

	/// <summary>
	/// Must be called before Open. It loads the three prefabs from Resources and keeps the anchor
	/// under which every view and panel is created.
	/// </summary>
	public void Init (UserInfo userInfo, GameObject motherAnchor)
	{
		this._wsSquadInfo = Game.getGame()._wsSquadInfo;
		this._userInfo = userInfo;

		this._tipViewInputPrefab = (GameObject)Resources.Load("UI/Tips/TipViewInput");
		this._squadViewPrefab = (GameObject)Resources.Load ("UI/SquadView/SquadView");
		this._squadMemberInfoPrefab = (GameObject)Resources.Load ("UI/SquadView/SquadMemberInfoView");

		this._motherAnchor = motherAnchor;
	}

	/// <summary>
	/// With a squad, this requests fresh squad data and defers showing the view until the 6201
	/// reply arrives. Without one, it shows the name-entry box for creating a squad.
	/// </summary>
	public void Open()
	{
		if (Game.getGame()._wsPlayerInfo._isHaveSquad) 
		{
			Send6201(Game.getGame()._wsPlayerInfo._squadId);
			_isOpenSquadView = true;
		}
		else
		{
			// The input box is created once and then reused, so repeated calls add neither a
			// second box nor a second sureEvent handler.
			if (this._tipViewInput == null)
			{
				this._tipViewInput = NGUITools.AddChild(this._motherAnchor, this._tipViewInputPrefab).GetComponent<TipViewInput>();
				
				// The localized default text given here is also the value TipViewInputCallBack
				// rejects as a squad name.
				this._tipViewInput.initTipView(string.Empty, Localization.instance.Get("Public_Sure"), 16, UIInput.KeyboardType.Default, 
				                               Localization.instance.Get("Squad_Create_Input_Default"), Localization.instance.Get("Squad_Create_Title"), int.MaxValue, false,
				                               Localization.instance.Get("Squad_Create_Message"));
				
				this._tipViewInput.sureEvent += TipViewInputCallBack;
			}
		}
	}

	/// <summary>
	/// Runs after squad data arrives. A squad being disbanded shows a box instead of the view, with
	/// the disband time formatted into its message. The leader is offered to cancel the disbanding
	/// and anyone else is offered to leave. Otherwise the squad view is built or refreshed.
	/// </summary>
	public void OpenView()
	{
		if ( _wsSquadInfo._isDisbanding == true)
		{
			if (_wsSquadInfo.IsMyLeader() == true)
			{
				WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Squad_CancelDisbanding, Localization.instance.Get("Squad_Title"), 
				                     string.Format(Localization.instance.Get("Squad_Create_Disbanding_Message"), _wsSquadInfo._disbandTime), 
				                     Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
			}
			else
			{
				WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Squad_ExitSquad, Localization.instance.Get("Squad_Title"), 
				                     string.Format(Localization.instance.Get("Squad_Create_ExitSquad_Message"), _wsSquadInfo._disbandTime), 
				                     Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
			}
		}
		else
		{
			this.CreateSquad();
		}
	}
	
	/// <summary>
	/// A new squad name must pass VerifyName with bounds 0 and 100, differ from the default prompt
	/// text, and pass WordsLen with bounds 4 and 16. Any failure shows an error box and sends
	/// nothing.
	/// </summary>
	private void TipViewInputCallBack(string inputStr)
	{
		Debug.Log(inputStr);

		if (UsefulMath.VerifyName(inputStr, 0, 100) == false
		    || inputStr == Localization.instance.Get("Squad_Create_Input_Default")
		    || UsefulMath.WordsLen(inputStr, 4, 16) == false)
		{
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_Create_Input_Error"), Localization.instance.Get("Sure"), null, false );
			return;
		}
		
		this.Send6200(inputStr);
	}

	/// <summary>
	/// The squad view is created under the anchor only once, then re-initialized on every call, so
	/// reopening reuses the same instance with current data.
	/// </summary>
	private void CreateSquad()
	{
		if (this._squadView == null)
		{
			this._squadView = NGUITools.AddChild(this._motherAnchor, this._squadViewPrefab).GetComponent<SquadView>();
		}
		
		this._squadView.Init(this._wsSquadInfo, this);
	}
	
	/// <summary>
	/// Unknown ids and offline members are ignored, so no chat opens for them.
	/// </summary>
	public void Chat(long playerId)
	{
		WSSquadPlayerInfo info = this._wsSquadInfo.GetPlayerInfo(playerId);
		if (info == null || info._state == PlayerGameState.PLAYER_GAME_STATE_NOT_ONLINE)
		{
			return;
		}
		this._userInfo.chatWith(info._playId, info._nickName);
	}
	
	/// <summary>
	/// Each call spawns a new panel with labels on the left and values on the right. Each record is
	/// shown as victories-defeats, so 12 wins and 3 losses display as 12-3.
	/// </summary>
	public void MemberInfo(long playerId)
	{
		WSSquadPlayerInfo info = this._wsSquadInfo.GetPlayerInfo(playerId);
		if (info == null)
		{
			return;
		}
		
		SquadMemberInfoView squadMemberInfoView
		= NGUITools.AddChild(this._motherAnchor, this._squadMemberInfoPrefab).GetComponent<SquadMemberInfoView>();
		
		squadMemberInfoView._title.text = Localization.instance.Get("PlayerInf_Title");
		
		squadMemberInfoView._name0.text = Localization.instance.Get("PlayerName") + ":";
		squadMemberInfoView._name1.text = Localization.instance.Get("PlayerInf_Level") + ":";
		squadMemberInfoView._name2.text = Localization.instance.Get("Squad_View_War_VictoryDefeat") + ":";
		squadMemberInfoView._name3.text = Localization.instance.Get("Squad_View_Sub_VictoryDefeat") + ":";
		squadMemberInfoView._name4.text = Localization.instance.Get("Squad_View_WarWeek_VictoryDefeat") + ":";
		squadMemberInfoView._name5.text = Localization.instance.Get("Squad_View_SubWeek_VictoryDefeat") + ":";
		
		squadMemberInfoView._vlaue0.text = info._nickName;
		squadMemberInfoView._vlaue1.text = info._LV.ToString();
		squadMemberInfoView._vlaue2.text = info._warVictoryNum + "-" + info._warDefeatNum;
		squadMemberInfoView._vlaue3.text = info._subVictoryNum + "-" + info._subDefeatNum;
		squadMemberInfoView._vlaue4.text = info._warWeekVictoryNum + "-" + info._warWeekDefeatNum;
		squadMemberInfoView._vlaue5.text = info._subWeekVictoryNum + "-" + info._subWeekDefeatNum;
	}
	
	/// <summary>
	/// The target is stored before the lookup. For an unknown id no box opens and the stored value
	/// is left in place.
	/// </summary>
	public void KickOut(long playerId)
	{
		this._tempKickOutPlayerId = playerId;

		WSSquadPlayerInfo info = this._wsSquadInfo.GetPlayerInfo(playerId);
		if(info == null)
		{
			return;
		}
		
		WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Squad_KickOutSure, Localization.instance.Get("Squad_Title"), 
		                     string.Format(Localization.instance.Get("Squad_View_KickOutPlayer_Prompt"), info._nickName), 
		                     Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
	}

	/// <summary>
	/// An invitation is sent only for a non-empty name, and only while the player has a squad and
	/// is its leader; every other case returns silently.
	/// </summary>
	public void Invitation(string nickName)
	{
		Debug.Log("manager Invitation");

		if (nickName == null
		    || nickName == string.Empty)
		{
			return;
		}
		
		if (Game.getGame()._wsPlayerInfo._isHaveSquad == false)
		{
			return;
		}
		
		if (this._wsSquadInfo.IsMyLeader() == true)
		{
			Send6205(nickName);
		}
	}

	/// <summary>
	/// Disbanding and ExitSquad only ask for confirmation. The request itself is sent from
	/// WSMessageBoxCallback when btIndex 0 is chosen.
	/// </summary>
	public void Disbanding()
	{
		WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Squad_DisbandingSure, Localization.instance.Get("Squad_Title"), 
		                     Localization.instance.Get("Squad_View_Disbanding_Prompt"), 
		                     Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
	}

	public void ExitSquad()
	{
		WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Squad_ExitSquadSure, Localization.instance.Get("Squad_Title"), 
		                     Localization.instance.Get("Squad_View_ExitSquad_Prompt"), 
		                     Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"), false);
	}
	
	/// <summary>
	/// Only the leader sends command 6203; the reply then reloads squad data through 6201.
	/// </summary>
	public void cancelDisbanding()
	{
		Debug.Log("manager cancelDisbanding");
		
		if (Game.getGame()._wsPlayerInfo._isHaveSquad == false)
		{
			return;
		}
		
		if (this._wsSquadInfo.IsMyLeader() == true)
		{
			Send6203(this._wsSquadInfo._squadId);
		}
	}
	
	/// <summary>
	/// Leader-only. It sends the stored target and then resets it to 0.
	/// </summary>
	private void KickOutSure()
	{
		if (Game.getGame()._wsPlayerInfo._isHaveSquad == false)
		{
			return;
		}
		
		if (this._wsSquadInfo.IsMyLeader() == false)
		{
			return;
		}
		
		Send6208(this._tempKickOutPlayerId);

		this._tempKickOutPlayerId = 0;
	}
	
	/// <summary>
	/// Leader-only. The 6202 reply marks the squad as disbanding and closes the view.
	/// </summary>
	private void DisbandingSure()
	{
		if (Game.getGame()._wsPlayerInfo._isHaveSquad == false)
		{
			return;
		}
		
		if (this._wsSquadInfo.IsMyLeader() == true)
		{
			Send6202(this._wsSquadInfo._squadId);
		}
	}
	
	/// <summary>
	/// Only a non-leader can leave; a leader who reaches this sends nothing.
	/// </summary>
	private void ExitSquadSure()
	{
		if (Game.getGame()._wsPlayerInfo._isHaveSquad == false)
		{
			return;
		}
		
		if (this._wsSquadInfo.IsMyLeader() == false)
		{
			Send6210();
		}
	}

	/// <summary>
	/// Each Send method builds a JSON object whose cmd field selects the server command, adds that
	/// command's fields and sends it with a null callback. The replies arrive through
	/// RequestFinished.
	/// </summary>
	private void Send6200(string name)
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6200);
		json.AddField("squadName", name);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	/// <summary>
	/// Static, so it can be called without a manager instance. Ids of 0 or below are ignored. It
	/// opens a waiting overlay that RequestFinished closes when a 6201 reply or any error reply
	/// arrives.
	/// </summary>
	public static void Send6201(int squadId)
	{
		if (squadId <= 0)
		{
			return;
		}
		WSLoadWaiting.DoModal(-1);
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6201);
		json.AddField("squadId", squadId);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	private void Send6202(int squadId)
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6202);
		json.AddField("squadId", squadId);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	private void Send6203(int squadId)
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6203);
		json.AddField("squadId", squadId);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	private void Send6205(string nickName)
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6205);
		json.AddField("nickName", nickName);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	private void Send6208(long targetId)
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6208);
		json.AddField("targetId", targetId);
		
		Game.getGame ().getRequest ().SendGet (json, null);
	}

	private void Send6210()
	{
		JSONObject json = new JSONObject();
		json.AddField("cmd", 6210);

		Game.getGame ().getRequest ().SendGet (json, null);
	}

	/// <summary>
	/// cmd selects the branch, and a codeState of -1 marks a failure, which is shown with the
	/// server's errInfo before any branch runs. The waiting overlay is closed for every 6201 reply,
	/// success or not.
	/// </summary>
	public void RequestFinished(JSONObject json)
	{
		JSONObject cmd = json.GetField("cmd");
		JSONObject codeState = json.GetField("codeState");
		
		if (cmd.n == 6201)
		{
			WSLoadWaiting.Close();
		}
		
		if (codeState.n == -1)
		{
			string errInfo = json.GetField ("errInfo").str;
			
			WSLoadWaiting.Close();
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), errInfo, Localization.instance.Get("Sure"), null, false );
			return;
		}
		
		switch (cmd.n)
		{
		// Squad created: membership is recorded on the player, squad data is reloaded, the lobby
		// user info is refreshed, and then success is announced.
		case 6200:
			int squadId = json.GetField("squadId").n;
			Game.getGame()._wsPlayerInfo._isHaveSquad = true;
			Game.getGame()._wsPlayerInfo._squadId = squadId;
			Send6201(squadId);

			Game.getGame().updateUserInformation();

			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_Create_Success_Message"), Localization.instance.Get("Sure"), null, false );
			break;
		// Rebuilds the squad info from the reply. A squad being disbanded carries only
		// disbandTime; otherwise the rankings, records and member list are all read.
		case 6201:
			WSSquadInfo wsSquadInfo = Game.getGame()._wsSquadInfo;
			if (wsSquadInfo == null)
			{
				wsSquadInfo = new WSSquadInfo();
			}
			else
			{
				wsSquadInfo.Clear();
			}
			wsSquadInfo._squadId = json.GetField("squadId").n;
			wsSquadInfo._squadName = json.GetField("squadName").str;
			// Player ids are read as LONG. leaderId is compared with each member's id below to
			// find the leader's name.
			wsSquadInfo._leaderId = json.GetField("leaderId", JSONObject.Type.LONG).ln;
			
			int isDisbanding = json.GetField("isDisbanding").n;
			// An isDisbanding value of 1 means true; any other value counts as false.
			if (isDisbanding == 1)
			{
				wsSquadInfo._isDisbanding = true;
			}
			else
			{
				wsSquadInfo._isDisbanding = false;
			}
			
			if (wsSquadInfo._isDisbanding == true)
			{
				wsSquadInfo._disbandTime = json.GetField("disbandTime").str;
			}
			else
			{
				wsSquadInfo._totalRanking = json.GetField("totalRanking").n;
				wsSquadInfo._totalRankingFloat = json.GetField("totalRankingFloat").n;
				wsSquadInfo._totalLv = json.GetField("totalLv").n;
				
				wsSquadInfo._warRanking = json.GetField("warRanking").n;
				wsSquadInfo._warRankingFloat = json.GetField("warRankingFloat").n;
				wsSquadInfo._warLv = json.GetField("warLv").n;
				
				wsSquadInfo._subRanking = json.GetField("subRanking").n;
				wsSquadInfo._subRankingFloat = json.GetField("subRankingFloat").n;
				wsSquadInfo._subLv = json.GetField("subLv").n;

				wsSquadInfo._totalVictoryNum = json.GetField("totalVictoryNum").n;
				wsSquadInfo._totalDefeatNum = json.GetField("totalDefeatNum").n;
				
				wsSquadInfo._warVictoryNum = json.GetField("warVictoryNum").n;
				wsSquadInfo._warDefeatNum = json.GetField("warDefeatNum").n;
				
				wsSquadInfo._subVictoryNum = json.GetField("subVictoryNum").n;
				wsSquadInfo._subDefeatNum = json.GetField("subDefeatNum").n;
				
				wsSquadInfo._weekVictoryNum = json.GetField("weekVictoryNum").n;
				wsSquadInfo._weekDefeatNum = json.GetField("weekDefeatNum").n;
				
				wsSquadInfo._warWeekDefeatNum = json.GetField("warWeekDefeatNum").n;
				wsSquadInfo._warWeekVictoryNum = json.GetField("warWeekVictoryNum").n;
				wsSquadInfo._subWeekDefeatNum = json.GetField("subWeekDefeatNum").n;
				wsSquadInfo._subWeekVictoryNum = json.GetField("subWeekVictoryNum").n;
				
				// The member list is emptied and refilled on every reply, so members missing from
				// the reply drop out.
				if (wsSquadInfo._squadPlayerList == null)
				{
					wsSquadInfo._squadPlayerList = new List<WSSquadPlayerInfo>();
				}
				else
				{
					wsSquadInfo._squadPlayerList.Clear();
				}

				JSONObject playerList = json.GetField("playerList");
				for (int i = 0; i < playerList.list.Count; ++i)
				{
					JSONObject playerJson = playerList.list[i];
					WSSquadPlayerInfo wsSquadPlayerInfo = new WSSquadPlayerInfo();
					wsSquadPlayerInfo._playId = playerJson.GetField("playerId", JSONObject.Type.LONG).ln;
					wsSquadPlayerInfo._nickName = playerJson.GetField("nickName").str;
					wsSquadPlayerInfo._LV = playerJson.GetField("level").n;
					wsSquadPlayerInfo._icon = playerJson.GetField("icon").n;
					wsSquadPlayerInfo._state = (PlayerGameState)playerJson.GetField("state").n;
					
					wsSquadPlayerInfo._totalVictoryNum = playerJson.GetField("totalVictoryNum").n;
					wsSquadPlayerInfo._totalDefeatNum = playerJson.GetField("totalDefeatNum").n;
					wsSquadPlayerInfo._warVictoryNum = playerJson.GetField("warVictoryNum").n;
					wsSquadPlayerInfo._warDefeatNum = playerJson.GetField("warDefeatNum").n;
					wsSquadPlayerInfo._subVictoryNum = playerJson.GetField("subVictoryNum").n;
					wsSquadPlayerInfo._subDefeatNum = playerJson.GetField("subDefeatNum").n;
					wsSquadPlayerInfo._weekVictoryNum = playerJson.GetField("weekVictoryNum").n;
					wsSquadPlayerInfo._weekDefeatNum = playerJson.GetField("weekDefeatNum").n;
					wsSquadPlayerInfo._warWeekVictoryNum = playerJson.GetField("warWeekVictoryNum").n;
					wsSquadPlayerInfo._warWeekDefeatNum = playerJson.GetField("warWeekDefeatNum").n;
					wsSquadPlayerInfo._subWeekVictoryNum = playerJson.GetField("subWeekVictoryNum").n;
					wsSquadPlayerInfo._subWeekDefeatNum = playerJson.GetField("subWeekDefeatNum").n;

					// leaderName is set only when a member's id equals leaderId.
					if (wsSquadPlayerInfo._playId == wsSquadInfo._leaderId)
					{
						wsSquadInfo._leaderName = wsSquadPlayerInfo._nickName;
					}

					wsSquadInfo._squadPlayerList.Add(wsSquadPlayerInfo);
				}
				wsSquadInfo.Sort();
			}
			// Notifies the user info and refreshes an open view. If Open asked for the view, it
			// opens now; the flag is cleared before OpenView so this happens once per request.
			if (this._userInfo != null)
			{
				this._userInfo.callBack6201();
			}

			if (this._squadView != null)
			{
				this._squadView.UdateView();
			}

			if (_isOpenSquadView)
			{
				_isOpenSquadView = false;
				this.OpenView();
			}
			break;
		// Disbanding accepted: the shared squad info is marked as disbanding and the view is
		// closed. Membership is not cleared in this branch.
		case 6202:
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_View_Disbanding_Message"), Localization.instance.Get("Sure"), null, false );
			Game.getGame()._wsSquadInfo._isDisbanding = true;
			if (this._squadView != null)
			{
				this._squadView.Close();
			}
			break;
		// Cancellation accepted: squad data is reloaded so the disbanding state is read again.
		case 6203:
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_View_CancelDisbanding_Message"), Localization.instance.Get("Sure"), null, false );
			Send6201(this._wsSquadInfo._squadId);
			break;
		// Closes the view, marks the squad as disbanding and reloads, so the reloaded info carries
		// the disband time.
		case 6204:
			if (this._squadView != null)
			{
				this._squadView.Close();
			}
			this._wsSquadInfo._isDisbanding = true; 
			Send6201(this._wsSquadInfo._squadId);
			break;
		case 6205:
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_View_Invitation_Message"), Localization.instance.Get("Sure"), null, false );
			break;
		case 6207:	//接受军团邀请（NotificationView 发出）的结果
			// A squadId of 0 or less leaves membership unchanged and shows nothing.
			int joinedId = json.GetField("squadId").n;
			if (joinedId > 0)
			{
				Game.getGame()._wsPlayerInfo._isHaveSquad = true;
				Game.getGame()._wsPlayerInfo._squadId = joinedId;
				Send6201(joinedId);
				Game.getGame().updateUserInformation();
				WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), json.GetField("msg").str, Localization.instance.Get("Sure"), null, false );
			}
			break;
		// Kick accepted: squad data is reloaded so the member list drops the player.
		case 6208:
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_View_KickOutPlayer_message"), Localization.instance.Get("Sure"), null, false );
			Send6201(this._wsSquadInfo._squadId);
			break;
		// Posts the removal message as system info. If the removed id is this player's, all squad
		// state is reset and the view is closed; otherwise the remaining list is reloaded.
		case 6209:
			long playId = json.GetField("playerId", JSONObject.Type.LONG).ln;
			string msg6209 = json.GetField("msg").str;

			Game.getGame().AddSysInfor( msg6209 );

			if (playId == Game.getGame()._wsPlayerInfo._playId)
			{
				Game.getGame()._wsSquadInfo.Clear();
				Game.getGame()._wsPlayerInfo._isHaveSquad = false;
				Game.getGame()._wsPlayerInfo._squadId = 0;
				Game.getGame().updateUserInformation();	//大厅的军团名
				if (this._squadView != null)
				{
					this._squadView.Close();
				}
			}
			else
			{
				Send6201(this._wsSquadInfo._squadId);
			}
			break;
		// Leaving succeeded: this is the same reset 6209 does for this player, with a confirmation
		// box added.
		case 6210:
			WSMessageBox.DoModal( null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Squad_View_ExitSquad_Success_Prompt"), Localization.instance.Get("Sure"), null, false );
			Game.getGame()._wsSquadInfo.Clear();
			Game.getGame()._wsPlayerInfo._isHaveSquad = false;
			Game.getGame()._wsPlayerInfo._squadId = 0;
			Game.getGame().updateUserInformation();	//大厅的军团名
			if (this._squadView != null)
			{
				this._squadView.Close();
			}
			break;
		// Adds one member from the reply without a full reload. Only identity, level, icon and
		// state are filled in, so the win and loss counts keep their defaults until the next 6201.
		case 6211:
			WSSquadPlayerInfo joinedPlayer = new WSSquadPlayerInfo();
			joinedPlayer._playId = json.GetField("playerId", JSONObject.Type.LONG).ln;
			joinedPlayer._nickName = json.GetField("nickName").str;
			joinedPlayer._LV = json.GetField("level").n;
			joinedPlayer._icon = json.GetField("icon").n;
			joinedPlayer._state = (PlayerGameState)json.GetField("state").n;
			if (this._wsSquadInfo != null)
			{
				this._wsSquadInfo.AddPlayer(joinedPlayer);
			}
			if (this._squadView != null)
			{
				this._squadView.UdateView();
			}
			break;
		// Posts the message, and reloads squad data only if the player still has a squad.
		case 6212:
			string msg6212 = json.GetField("msg").str;
			
			Game.getGame().AddSysInfor( msg6212 );

			if (Game.getGame()._wsPlayerInfo._isHaveSquad == true)
			{
				Send6201(this._wsSquadInfo._squadId);
			}
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Routes answers from the squad boxes by the tag passed as userData. In each case only btIndex
	/// 0 acts.
	/// </summary>
	private void WSMessageBoxCallback( int userData, int btIndex )
	{		
		switch ((WSMessageBoxTag)userData)
		{
		case WSMessageBoxTag.WSMessageBox_Tag_Squad_CancelDisbanding :
			if (btIndex == 0)
			{
				this.cancelDisbanding();
			}
			
			break;
		// Both the exit prompt shown during disbanding and the plain exit prompt lead to
		// ExitSquadSure.
		case WSMessageBoxTag.WSMessageBox_Tag_Squad_ExitSquad :
			if (btIndex == 0)
			{
				this.ExitSquadSure();
			}
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_Squad_DisbandingSure :
			if (btIndex == 0)
			{
				this.DisbandingSure();
			}			
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_Squad_ExitSquadSure :
			if (btIndex == 0)
			{
				this.ExitSquadSure();
			}	
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_Squad_KickOutSure:
			if (btIndex == 0)
			{
				this.KickOutSure();
			}
			// Reset for every answer, so a declined kick leaves no stored target.
			this._tempKickOutPlayerId = 0;
			break;
		default:
			break;
		}
	}
}
