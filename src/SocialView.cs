/*
 * Shows the friend list or the blacklist as one text label with the selected row marked, and
 * redraws whenever a 5402 response arrives while enabled. In chat mode the selected friend goes to
 * pChatEvent. In invite mode an online friend not yet in the room gets an invite command chosen by
 * InviteType. A name typed in the input is sent as a friend request.
 */
using UnityEngine;
using System.Collections.Generic;

//好友界面：好友列表与黑名单；可私聊好友、按昵称加好友，房间中可邀请好友加入
public class SocialView : UIViewBase
{
	public enum InviteType
	{
		Unkonwn,
		PracticeWar,
		SquadWar,
		TeamWar,
	}

	public UILabel titleLabel;
	public UISprite friendTab;
	public UISprite blackTab;
	public UILabel listLabel;		//列表，每行一人，选中行高亮
	public UILabel countLabel;		//人数
	public UIInput nameInput;		//加好友的昵称
	public GameObject chatBtn;
	public GameObject inviteBtn;

	public event OnEventWithLong_String pChatEvent;

	private bool isInvite;
	private InviteType inviteType = InviteType.Unkonwn;
	private long roomId;
	private BattleRoom battleRoom;
	private bool showBlack;			//当前显示黑名单
	private int selected = -1;

	void OnEnable()
	{
		Game.getGame().setDelegate(5402, callBack5402);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5402, callBack5402);
	}

	public void initSocialView(bool invite, InviteType type)
	{
		initSocialView(invite, type, -1, null);
	}

	/// <summary>
	/// room and owner are only used for invites; the short overload passes -1 and null.
	/// </summary>
	public void initSocialView(bool invite, InviteType type, long room, MonoBehaviour owner)
	{
		isInvite = invite;
		inviteType = type;
		roomId = room;
		battleRoom = owner as BattleRoom;
		titleLabel.text = Localization.instance.Get(invite ? "Social_Invite" : "Social_Title");
		NGUITools.SetActive(inviteBtn, invite);
		NGUITools.SetActive(chatBtn, !invite);
		transform.localPosition = new Vector3(0f, 0f, -400f);
		chooseTab("0");
		// Asks for a fresh social list after chooseTab has drawn the current one.
		Game.getGame().updateSocialList();
	}

	//"0" 好友, "1" 黑名单
	public void chooseTab(string tab)
	{
		// Any value other than "1" shows friends.
		showBlack = tab == "1";
		friendTab.spriteName = showBlack ? "Button_TabL1" : "Button_TabL2";
		blackTab.spriteName = showBlack ? "Button_TabR2" : "Button_TabR1";
		// Switching tabs clears the selection, since row numbers refer to a different list.
		selected = -1;
		reloadList();
	}

	public void showFriends() { chooseTab("0"); }
	public void showBlacks() { chooseTab("1"); }

	//选中第 index 行（从 0 起）
	public void select(string index)
	{
		int i;
		if (int.TryParse(index, out i))
		{
			selected = i;
			reloadList();
		}
	}

	private void reloadList()
	{
		WSPlayerInfo info = Game.getGame()._wsPlayerInfo;
		List<string> rows = new List<string>();
		if (showBlack)
		{
			foreach (WSBlacklistPlayerInfo p in info._blackListPlayerList)
				rows.Add(p._nickName);
		}
		else
		{
			foreach (WSFriendPlayerInfo p in info._friendPlayerList)
			{
				// Colour by state: grey when offline, red in battle, green otherwise; [-] ends the
				// colour.
				string state = p._state == PlayerGameState.PLAYER_GAME_STATE_NOT_ONLINE ? "[808080]"
					: (p._state == PlayerGameState.PLAYER_GAME_STATE_COMBATING ? "[FC5353]" : "[80ff00]");
				rows.Add(state + p._nickName + "[-]");
			}
		}
		// A selection past the end, for example after the list shrank, is cleared.
		if (selected >= rows.Count)
			selected = -1;
		string text = string.Empty;
		for (int i = 0; i < rows.Count; i++)
		{
			if (i > 0)
				text += "\n";
			text += (i == selected ? "> " : "  ") + rows[i];
		}
		listLabel.text = text;
		countLabel.text = rows.Count.ToString();
	}

	private WSFriendPlayerInfo selectedFriend()
	{
		List<WSFriendPlayerInfo> friends = Game.getGame()._wsPlayerInfo._friendPlayerList;
		// Rows match the friend list by index, so a selection maps to a friend only on the friends
		// tab.
		if (showBlack || selected < 0 || selected >= friends.Count)
			return null;
		return friends[selected];
	}

	//与选中的好友私聊
	public void chat()
	{
		WSFriendPlayerInfo friend = selectedFriend();
		if (friend == null)
			return;
		if (pChatEvent != null)
			pChatEvent(friend._playId, friend._nickName);
		close();
	}

	//邀请选中的在线好友加入房间
	public void invite()
	{
		WSFriendPlayerInfo friend = selectedFriend();
		// Only an online friend qualifies; friends who are in battle or offline are skipped.
		if (!isInvite || friend == null || friend._state != PlayerGameState.PLAYER_GAME_STATE_ONLINE)
			return;
		// No invite is sent to someone already in the room.
		if (battleRoom != null && battleRoom.GetPlayer(friend._playId) != null)
			return;
		int cmd = 0;
		if (inviteType == InviteType.TeamWar)
			cmd = 5807;
		else if (inviteType == InviteType.PracticeWar)
			cmd = 5832;
		else if (inviteType == InviteType.SquadWar)
			cmd = 5857;
		// Unkonwn has no command, so nothing is sent.
		if (cmd == 0)
			return;
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", cmd);
		json.AddField("teamId", roomId);
		json.AddField("targetId", friend._playId);
		Game.getGame().getRequest().SendGet(json, null);
		Game.getGame().AddSysInfor(string.Format(Localization.instance.Get("Social_InviteSent"), friend._nickName));
	}

	//按输入的昵称加好友
	public void addFriend()
	{
		// Surrounding spaces are trimmed and an empty name is ignored.
		string name = nameInput.text == null ? string.Empty : nameInput.text.Trim();
		if (name.Length == 0)
			return;
		Game.getGame().addRelationShipForName(name, 1);
		nameInput.text = string.Empty;
	}

	public void autoClose()
	{
		close();
	}

	public void close()
	{
		Destroy(gameObject);
	}

	private void callBack5402()
	{
		reloadList();
	}
}
