/*
 * Queues invitation and message notifications in a table and, unless list mode is on, also pops
 * each new one up as a stacked view. Server callbacks for invites (5809, 5839, 5859, 6206) only
 * raise flags. Update consumes each flag on the next frame, builds a NotifyItem from the data the
 * game stored, and passes it to addANotify. Accepting or refusing from either a table cell or a
 * popup removes the item from both places and then sends the matching reply command. Popups stack
 * 150 units apart; once three are up, the oldest is told to disappear, and autoDestroyChild closes
 * the gap when one goes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationView : MonoBehaviour, OWTableViewDelegate
{
	/// <summary>
	/// Raised when a reply acknowledgement arrives: false when 5812 comes back after send5808, true
	/// when 5840 comes back after send5836.
	/// </summary>
	public event OnEventWithBool agreeInvitingEvent;

	public GameObject notifyViewContainer;
	public OWTableView notifyTable;

	/// <summary>
	/// Popups currently on screen, oldest first; a view's index sets its height in the stack.
	/// </summary>
	List<NotifyView> notifyViews;
	List<NotifyItem> notifys;
	/// <summary>
	/// Next id handed out by addANotify. Ids link a popup back to its item in notifys, because a
	/// table index shifts as items are removed.
	/// </summary>
	int		 notifyId = 0;

	/// <summary>
	/// When true, addANotify only updates the table and creates no popup; switchList toggles it.
	/// </summary>
	bool	isListShow;

	/// <summary>
	/// Set by the callBack methods and cleared in Update, which does the actual handling.
	/// </summary>
	bool	isCB5809 = false;
	bool	isCB5839 = false;
	bool	isCB5859 = false;	//军团战邀请
	bool 	isCB5812 = false;
	bool	isCB5840 = false;
	bool	isCB6206 = false;	//军团邀请

	// prefab
	GameObject notifyViewPrefab;
	GameObject notifyCellPrefab;
	GameObject tipViewPrefab;

	void Awake()
	{
		notifyViews = new List<NotifyView>();
		notifys = new List<NotifyItem>();

		notifyViewPrefab = (GameObject)Resources.Load("UI/Notification/NotifyView");
		notifyCellPrefab = (GameObject)Resources.Load("UI/Notification/NotifyCell");

		tipViewPrefab = (GameObject)Resources.Load("UI/Tips/TipView");
	}

	void Start()
	{
	}
	
	void Update()
	{
		// Each acknowledgement delegate is registered by a send method and cancelled here once it
		// fires, so it runs once per reply.
		if ( isCB5812 )
		{
			isCB5812 = false;
			Game.getGame().cancelDelegate(5812, new OnEventWithNoArgs(callBack5812));

			if ( agreeInvitingEvent != null )
				agreeInvitingEvent(false);
		}

		if ( isCB5809 )
		{
			isCB5809 = false;

			// Invites that arrive while already in a team are dropped without a notification; the
			// 6206 squad invite below skips this check.
			if ( !Game.getGame().inTeam )
			{
				sProt5809 info = Game.getGame().info5809;
				NotifyItem n = new NotifyItem();
				n.isPractise = false;
				n.type = NotifyType.Invite;
				n.tip = info._nickName + " invite you to join his team.\n Agree?";
				n.cancelStr = "No";
				n.sureStr = "Yes";
				n.teamId = info._teamId;

				addANotify(n);
			}
		}

		if ( isCB5840 )
		{
			isCB5840 = false;
			Game.getGame().cancelDelegate(5840, new OnEventWithNoArgs(callBack5840));

			if ( agreeInvitingEvent != null )
				agreeInvitingEvent(true);
		}

		if ( isCB6206 )
		{
			isCB6206 = false;
			sProt6206 squadInvite = Game.getGame().info6206;
			NotifyItem n = new NotifyItem();
			n.type = NotifyType.Invite;
			n.tip = squadInvite._leaderName + " invite you to join his squad " + squadInvite._squadName + ".\n Agree?";
			n.cancelStr = "No";
			n.sureStr = "Yes";
			n.teamId = squadInvite._squadId;
			// A non-zero squadLeaderId is what later routes the reply to send6207.
			n.squadLeaderId = squadInvite._leaderId;
			addANotify(n);
		}
		if ( isCB5839 )
		{
			isCB5839 = false;

			if ( !Game.getGame().inTeam )
			{
				sProt5839 info = Game.getGame().info5839;
				NotifyItem n = new NotifyItem();
				n.isPractise = true;
				n.type = NotifyType.Invite;
				n.tip = info._nickName + " invite you to join his practise game.\n Agree?";
				n.cancelStr = "No";
				n.sureStr = "Yes";
				n.teamId = info._teamId;

				addANotify(n);
			}
		}
		if ( isCB5859 )
		{
			isCB5859 = false;

			if ( !Game.getGame().inTeam )
			{
				sProt5859 info = Game.getGame().info5859;
				NotifyItem n = new NotifyItem();
				n.isSquadWar = true;
				n.type = NotifyType.Invite;
				n.tip = info._nickName + " invite you to join his squad battle.\n Agree?";
				n.cancelStr = "No";
				n.sureStr = "Yes";
				n.teamId = info._teamId;

				addANotify(n);
			}
		}
	}

	void OnEnable()
	{
		// Invite listeners exist only while the component is enabled; OnDisable cancels the same
		// four.
		Game.getGame().setDelegate(5809, new OnEventWithNoArgs(callBack5809));
		Game.getGame().setDelegate(5839, new OnEventWithNoArgs(callBack5839));
		Game.getGame().setDelegate(5859, new OnEventWithNoArgs(callBack5859));
		Game.getGame().setDelegate(6206, new OnEventWithNoArgs(callBack6206));
	}

	void OnDisable()
	{
		Game.getGame().cancelDelegate(5809, new OnEventWithNoArgs(callBack5809));
		Game.getGame().cancelDelegate(5839, new OnEventWithNoArgs(callBack5839));
		Game.getGame().cancelDelegate(5859, new OnEventWithNoArgs(callBack5859));
		Game.getGame().cancelDelegate(6206, new OnEventWithNoArgs(callBack6206));
	}

	public void addANotify(NotifyItem notifyItem)
	{
		// Ids rise by one per item and are never reused, e.g. the first three items get 0, 1 and
		// 2.
		notifyItem.id = notifyId++;
		notifys.Add(notifyItem);

		// The table is rebuilt from notifys through numberOfCellInTableView and configCellAtIndex.
		notifyTable.setDelegate(this);
		notifyTable.reloadData();

		// From four items on, the table is put into scroll mode.
		if ( notifys.Count >= 4 )
			notifyTable.setScroll(1, true);

		// show in view
		if ( !isListShow )
		{
			GameObject viewGo = NGUITools.AddChild(notifyViewContainer, notifyViewPrefab);
			NotifyView nView = viewGo.GetComponent<NotifyView>();
			nView.initNotifyView(notifyItem);

			// register NotifyView's events
			if ( notifyItem.type == NotifyType.Invite )
			{
				nView.sureEvent += viewAgreeInviting;
				nView.cancelEvent += viewRefuseInviting;
			}
			else
			{
				nView.sureEvent += handleViewNotify;
				nView.cancelEvent += handleViewNotify;
			}

			nView.disappearEvent += autoDestroyChild;

			// Kick a NotifyView
			if ( notifyViews.Count >= 3 )
			{
				// With three popups already up, the oldest starts to disappear; it leaves
				// notifyViews later, in autoDestroyChild.
				NotifyView n = notifyViews[0];
				n.autoDisappear();
			}

			// 已有 NView 自动移位
			if ( notifyViews.Count > 0 )
			{
				// Each existing view i rises by 150, from (Count-1-i)*150 to (Count-i)*150. With
				// two views, view 0 goes from 150 to 300 and view 1 from 0 to 150, making room for
				// the new one.
				for ( int i=0; i<notifyViews.Count; i++ )
				{
					NotifyView nv = notifyViews[i];

					TweenPosition tp = nv.tweenPos;
					tp.from = new Vector3(0, (notifyViews.Count-1)*150-i*150, 0);
					tp.to = new Vector3(0, notifyViews.Count*150-i*150, 0);
					tp.duration = 0.3f;
					tp.Reset();
					tp.Play(true);
				}
			}
			
			// Added last, so the newest popup always has the highest index.
			notifyViews.Add(nView);
		}
	}

	void testAdd()
	{
		NotifyItem n = new NotifyItem();
		n.type = NotifyType.None;
		n.tip = "You've got a message!";
		n.cancelStr = "No";
		n.sureStr = "Yes";
		addANotify(n);
	}

	void switchList()
	{
		isListShow = !isListShow;
	}

	// cell
	void handleCellNotify(int index, bool isPra)
	{
		// The index is the cell's row, which matches the position in notifys because the table is
		// reloaded after every change.
		NotifyItem ni = notifys[index];

		// handle view
		for ( int i=0; i<notifyViews.Count; i++ )
		{
			NotifyView n = notifyViews[i];
			// The popup for the same item, if any, is matched by id and dismissed too.
			if ( n.getNotifyItem().id == ni.id )
			{
				n.autoDisappear();
			}
		}

		notifys.RemoveAt(index);
		notifyTable.setDelegate(this);
		notifyTable.reloadData();
		
		// 超過3條添加滾動顯示
		if ( notifys.Count >= 4 )
			notifyTable.setScroll(1, true);
	}

	// view
	void handleViewNotify(int id, bool isPra)
	{
		NotifyItem ni;

		// Removes the item whose id matches, then reloads the table; an unknown id changes nothing
		// here.
		for ( int i=0; i<notifys.Count; i++ )
		{
			ni = notifys[i];
			if ( ni.id == id )
			{
				notifys.Remove(ni);
				notifyTable.setDelegate(this);
				notifyTable.reloadData();
			}
		}

		// handle view
		for ( int i=0; i<notifyViews.Count; i++ )
		{
			NotifyView n = notifyViews[i];
			if ( n.getNotifyItem().id == id )
			{
				n.autoDisappear();
			}
		}

		// 超過3條添加滾動顯示
		if ( notifys.Count >= 4 )
			notifyTable.setScroll(1, true);
	}

	// handle cell
	void cellAgreeInviting(int index, bool isPra)
	{
		// The item is read before handleCellNotify removes it, since the index no longer points at
		// it afterwards.
		NotifyItem item = notifys[index];
		handleCellNotify(index, isPra);
		// Squad invitations are answered with 6207 and skip the team check.
		if ( item.squadLeaderId != 0 )
		{
			send6207(1, item);
			return;
		}

		// Accepting while already in a team shows a message box and sends no reply.
		if ( Game.getGame().inTeam )
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"),
			                     "You're already in a team!!", Localization.instance.Get("Sure"), null, false);
			return;
		}

		// The remaining invites are told apart by isSquadWar first, then by the cell's practise
		// flag.
		if ( item.isSquadWar )
			send5858(1);
		else if ( !isPra )
			send5808(1);
		else
			send5836(1);
	}
	
	void cellRefuseInviting(int index, bool isPra)
	{
		NotifyItem item = notifys[index];
		handleCellNotify(index, isPra);
		if ( item.squadLeaderId != 0 )
		{
			send6207(0, item);
			return;
		}

		// Refusals are sent even while in a team.
		if ( item.isSquadWar )
			send5858(0);
		else if ( !isPra )
			send5808(0);
		else
			send5836(0);
	}

	// handle view
	void viewAgreeInviting(int id, bool isPra)
	{
		// Looked up before handleViewNotify removes it. The item is null if it was already gone,
		// and then only isPra picks the reply.
		NotifyItem item = findNotify(id);
		handleViewNotify(id, isPra);
		if ( item != null && item.squadLeaderId != 0 )
		{
			send6207(1, item);
			return;
		}

		if ( Game.getGame().inTeam )
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"),
			       "You're already in a team!!", Localization.instance.Get("Sure"), null, false);
			return;
		}

		if ( item != null && item.isSquadWar )
			send5858(1);
		else if ( !isPra )
			send5808(1);
		else
			send5836(1);
	}
	
	/// <summary>
	/// Linear search by id; returns null when no item has it.
	/// </summary>
	NotifyItem findNotify(int id)
	{
		foreach ( NotifyItem ni in notifys )
			if ( ni.id == id )
				return ni;
		return null;
	}

	void viewRefuseInviting(int id, bool isPra)
	{
		NotifyItem item = findNotify(id);
		handleViewNotify(id, isPra);
		if ( item != null && item.squadLeaderId != 0 )
		{
			send6207(0, item);
			return;
		}
		
		if ( item != null && item.isSquadWar )
			send5858(0);
		else if ( !isPra )
			send5808(0);
		else
			send5836(0);
	}

	/// 自动销毁一个子物体 (主要用于设置滑动动画)
	void autoDestroyChild(GameObject go)
	{
		NotifyView n = go.GetComponent<NotifyView>();
		// Only views older than the one leaving (lower indices, higher positions) slide down by
		// 150. With three views and index 2 leaving, view 1 goes from 150 to 0 and view 0 from 300
		// to 150.
		for ( int i=notifyViews.IndexOf(n)-1; i>=0; i-- )
		{
			NotifyView nv = notifyViews[i];
			TweenPosition tp = nv.tweenPos;
			tp.from = new Vector3(0, (notifyViews.Count-1)*150-i*150, 0);
			tp.to = new Vector3(0, (notifyViews.Count-2)*150-i*150, 0);
			tp.duration = 0.3f;
			tp.Reset();
			tp.Play(true);
		}
		
		// Removal comes after the tweens because the positions above are computed from the count
		// before it shrinks.
		notifyViews.Remove(n);
	}

	void send5808(int sure)
	{
		JSONObject root = new JSONObject();
		root.AddField("cmd", 5808);
		// The reply uses the game's stored 5809 data rather than the item, so it answers whichever
		// invite was stored last.
		root.AddField("playerId", Game.getGame().info5809._playerId);
		root.AddField("teamId", Game.getGame().info5809._teamId);
		root.AddField("sure", sure);
		
		// Registers the 5812 acknowledgement, which Update turns into agreeInvitingEvent(false).
		Game.getGame().setDelegate(5812, new OnEventWithNoArgs(callBack5812));
		Game.getGame().getRequest().SendGet(root, null);
	}

	void send5836(int sure)
	{
		JSONObject root = new JSONObject();
		root.AddField("cmd", 5836);
		root.AddField("playerId", Game.getGame().info5839._playerId);
		root.AddField("roomId", Game.getGame().info5839._teamId);
		root.AddField("sure", sure);
		
		Game.getGame().setDelegate(5840, new OnEventWithNoArgs(callBack5840));
		Game.getGame().getRequest().SendGet(root, null);
	}

	void send5858(int sure)
	{
		JSONObject root = new JSONObject();
		root.AddField("cmd", 5858);
		root.AddField("playerId", Game.getGame().info5859._playerId);
		root.AddField("squadId", Game.getGame().info5859._teamId);
		root.AddField("sure", sure);
		
		Game.getGame().getRequest().SendGet(root, null);
	}

	void send6207(int sure, NotifyItem item)
	{
		JSONObject root = new JSONObject();
		root.AddField("cmd", 6207);
		// Squad replies take their leader and squad ids from the item itself.
		root.AddField("playerId", item.squadLeaderId);
		root.AddField("roomId", item.teamId);
		root.AddField("sure", sure);
		
		Game.getGame().getRequest().SendGet(root, null);
	}

	void callBack5812()
	{
		isCB5812 = true;
	}

	void callBack5809()
	{
		isCB5809 = true;
	}

	void callBack5840()
	{
		isCB5840 = true;
	}

	void callBack5839()
	{
		isCB5839 = true;
	}

	void callBack5859()
	{
		isCB5859 = true;
	}

	void callBack6206()
	{
		isCB6206 = true;
	}

	#region interface
	/// <summary>
	/// Row count for OWTableView: one row per queued item.
	/// </summary>
	public int numberOfCellInTableView(UITable table)
	{
		return notifys.Count;
	}
	
	public OWTableViewCell configCellAtIndex (UITable table, int index)
	{
		NotifyItem ni = notifys[index];

		// A new cell is created for each row on every reload, with its handlers chosen by type, as
		// for popups.
		GameObject go = NGUITools.AddChild(table.gameObject, notifyCellPrefab);
		NotifyCell notifyCell = go.GetComponent<NotifyCell>();
		notifyCell.configNotifyCell(ni.type, ni.isPractise, ni.tip, ni.cancelStr, ni.sureStr);

		// reg events
		if ( ni.type == NotifyType.Invite )
		{
			notifyCell.sureEvent += cellAgreeInviting;
			notifyCell.cancelEvent += cellRefuseInviting;
		}
		else
		{
			notifyCell.sureEvent += handleCellNotify;
			notifyCell.cancelEvent += handleCellNotify;
		}


		return notifyCell;
	}
	#endregion
}
