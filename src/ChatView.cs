/*
 * Full-screen chat panel that filters Game's shared ChatList into tabs, picks a send channel,
 * sends text messages and plays voice messages from its rows. Start calls initChatView, which fits
 * the layout to the screen, subscribes to Game's updateChatEvent and selects a default channel and
 * the all tab. Updates only raise the isChatBack flag; Update then rebuilds the filtered chats
 * list, sets the table scroll and reloads the table, so several updates in one frame cause a
 * single rebuild. Cells call back into selectTarget and playRecordAtIndex with their index into
 * chats. AudioTool's channel and target statics are kept in step with the channel chosen here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChatView : MonoBehaviour, OWTableViewDelegate
{
	public Transform 	backTrans;
	public Transform	bottomTrans;
	public Transform	inputTrans;
	public Transform	inputBackTrans;
	public UILabel		inputLabel;
	public Transform	barTrans;
	public Transform	listTrans;
	public Transform	selectlistTrans;
	public Transform	recordBtnTrans;
	public Transform	closeTrans;
	public Transform	scrollBarTrans;
	
	public OWTableView	chatTable;
	public UISprite		allTab;
	public UISprite		teamTab;
	public UISprite		privateTab;
	public UISprite		warTab;
	public UIInput		chatInput;
	public UILabel		channelLabel;
	public UITweener	channelPanel;
	public UISprite		channelArrow;
	public Transform	recordBar;
	public TweenPosition viewTween;
	
	public UIButtonMessage 	teamBtn,privateBtn;
	[HideInInspector]
	public GameObject		_btChatBubble;
	
	public event OnEventWithNoArgs closeEvent;
	public event OnEventWithNoArgs startRecordEvent;
	public event OnEventWithNoArgs stopRecordEvent;
	
	private Transform		myTransform;
	private string			targetName = string.Empty;
	/// <summary>
	/// Dirty flag set by updateChatList and cleared by the next Update.
	/// </summary>
	private bool			isChatBack;
	private int				currentChatIndex;
	/// <summary>
	/// Index of the playing voice row, used both into chats and into the table's cell list.
	/// </summary>
	private int				currentRecordIndex;
	private long 			targetId;
	/// <summary>
	/// Tab filter: 0 all, 1 team, 2 private, 3 system; parsed from the tab button's string.
	/// </summary>
	private int 			chatType;
	[HideInInspector]
	public float 			barWidth;
	private List<sProt5400> chats = new List<sProt5400>();
	/// <summary>
	/// Channel picker choice: 0 private, 1 team, 2 room, 3 world.
	/// </summary>
	private int 			channel;
	/// <summary>
	/// Last non-private channel, restored when the private name prompt is cancelled or left empty.
	/// </summary>
	private int				originalChannel;	
	/// <summary>
	/// Server channel id that send5400 sends on; starts as room.
	/// </summary>
	private int 			channelId = (int)enumChannelId.cRoom;
	private bool			isChannelShow;

	private GameObject		chatCellPrefab;
	private GameObject		tipViewInputPrefab;
	
	/// <summary>
	/// Copied from Game.inGame in initChatView; in battle the all tab leaves out world chat.
	/// </summary>
	private bool 			isInGame = true;	
	
	private void Awake()
	{
		myTransform = transform;
		chatCellPrefab = (GameObject)Resources.Load("UI/TableViewCells/ChatCell");
		tipViewInputPrefab = (GameObject)Resources.Load("UI/Tips/TipViewInput");
	}

	private void Start()
	{
		initChatView();
	}

	private void OnDestroy()
	{
		Game.getGame().updateChatEvent -= updateChatList;
	}
	
	private void Update()
	{
		if(isChatBack)
		{
			isChatBack = false;
			if(chatType == 0)
			{
				chats = new List<sProt5400>();
				foreach(sProt5400 chat in Game.getGame().ChatList)
				{
					if(isInGame)
					{
					    // In battle, world text and world voice messages are left out of the all
					    // tab.
					    if(chat._channelId != (int)enumChannelId.cWorld && chat._channelId != (int)enumChannelId.cVoiceWorld)
					    {
						    chats.Add(chat);
					    }
					}
					else
					{
						chats.Add(chat);
					}
				}
			}
			else if(chatType == 1)
			{
				chats = new List<sProt5400>();
				foreach(sProt5400 chat in Game.getGame().ChatList)
				{
					if(chat._channelId == (int)enumChannelId.cTeam || chat._channelId == (int)enumChannelId.cVoiceTeam)
					{
						chats.Add(chat);
					}
				}
			}
			else if(chatType == 2)
			{
				chats = new List<sProt5400>();
				foreach(sProt5400 chat in Game.getGame().ChatList)
				{
					if(chat._channelId == (int)enumChannelId.cPrivate || chat._channelId == (int)enumChannelId.cVoicePrivate)
					{
						chats.Add(chat);
					}
				}
			}
			else if(chatType == 3)
			{
				chats = new List<sProt5400>();
				foreach(sProt5400 chat in Game.getGame().ChatList)
				{
					if(chat._channelId == (int)enumChannelId.cWebSystem || chat._channelId == (int)enumChannelId.cSystem)
					{
						chats.Add(chat);
					}
				}
			}
			
			chatTable.setDelegate(this);
			// While the panel sits below y 0 (as after initChatView parks it at -800) the table
			// gets setScroll(0); otherwise it gets setScroll(1).
			if(myTransform.localPosition.y < 0)
			{
				chatTable.setScroll(0);
			}
			else
			{
				chatTable.setScroll(1);
			}
			chatTable.reloadData();
		}
	}	
	
	#region interface
	public void initChatView()
	{
		fitChatView();
		isInGame = Game.getGame().inGame;
		
		GetComponent<TweenPosition>().Play(false);
		Game.getGame().updateChatEvent += updateChatList;	
		if(isInGame)
		{
			// A battle starts on the room channel; outside battle the start channel is world.
			OnSelectChannel("2");
		}
		else
		{
			OnSelectChannel("3");
		}
		chooseChatType("0");
		// showSelf then hideSelf loads the table once and ends in the hidden state, with
		// CloseUIView(-1) called and the bubble scaled back.
		showSelf();
		hideSelf();
		// In battle only the private button is disabled; outside battle the team button is
		// disabled as well.
		if(isInGame)
		{
			privateBtn.enabled = false;
		}
		else
		{
			teamBtn.enabled = false;
			privateBtn.enabled = false;	
		}
		
		// Parks the panel 800 below, which also makes Update take the setScroll(0) branch.
		myTransform.localPosition = new Vector3(0f,-800f,-1900f);
	}
	
	public void setChatTarget(long id,string name)
	{
		targetId = id;
		targetName = name;
		// A missing name is looked up from the id through Game.
		if (string.IsNullOrEmpty(targetName))
		{
			targetName = Game.getGame().getPlayerNickname(targetId);
		}
		
		channelId = (int)enumChannelId.cPrivate;
		AudioTool.channelId = (int)enumChannelId.cVoicePrivate;
		AudioTool.targetId = targetId;
		AudioTool._targetNickName = targetName;
		// Names longer than 8 characters are cut to 5 plus "...", e.g. a 10-character name shows 5
		// characters and the dots.
		if(targetName.Length <= 8)
		{
			channelLabel.text = targetName;
		}
		else
		{
			channelLabel.text = targetName.Substring(0,5) + "...";
		}
		channelLabel.color = new Color(1f,0.6f,1f,1f);
	}
	
	public void stopCurrentRecord()
	{
		// After a reload the cell list can be shorter than the stored index; in that case nothing
		// is stopped.
		if(currentRecordIndex >= chatTable.getCells().Count)
		{
			return;
		}
		
		ChatCell tempCell = (ChatCell)chatTable.getCells()[currentRecordIndex];
		tempCell.stopPlayRecord();
	}
	
	#endregion
	
	private void fitChatView()
	{
		// Screen width measured in a virtual space 800 units high, e.g. 1136x640 gives
		// 800/640*1136 = 1420.
		float fitWidth = 800f / Screen.height * Screen.width;
		backTrans.localScale = new Vector3(fitWidth,800f,1f);
		bottomTrans.localScale = new Vector3(fitWidth,80f,1f);
		
		listTrans.localPosition = new Vector3(-(fitWidth * 0.5f -95f),-15f,-20f);
		recordBtnTrans.localPosition = new Vector3(fitWidth * 0.5f -50f ,-346f,0f);
		barTrans.localPosition = new Vector3(-(fitWidth * 0.5f - 210f),-346f,0f);
		// The bar and the input label both use the fitted width minus 315, e.g. 1105 at a width of
		// 1420.
		barWidth = Mathf.RoundToInt(fitWidth - 315);
		inputTrans.localPosition = new Vector3(-(fitWidth * 0.5f -206f),-346f,0f);
		inputBackTrans.localScale = new Vector3(fitWidth - 308f,48f,1f);
		inputLabel.lineWidth = Mathf.RoundToInt(fitWidth - 315);
		selectlistTrans.localPosition = new Vector3(-(fitWidth * 0.5f - 40f),-346f,0f);
		closeTrans.localPosition = new Vector3(fitWidth * 0.5f -45f,355f,0f);
		
		chatTable.transform.localPosition = new Vector3(-(fitWidth * 0.5f -20f),chatTable.transform.localPosition.y,chatTable.transform.localPosition.z);
		chatTable.tableWidth = fitWidth - 40f;	
		scrollBarTrans.transform.localPosition = new Vector3(chatTable.tableWidth + 10,0,0);
	}
	
	private void updateChatList()
	{
		isChatBack = true;
	}
	
	private void chooseChatType(string type)
	{
		hideChannel();
		// Tab buttons pass "0" to "3"; the updateChatList call at the end marks the list dirty so
		// Update filters it again.
		chatType = int.Parse(type);
		
		if(chatType == 0)
		{
			allTab.spriteName = "Button_TabL2";
			teamTab.spriteName = "Button_TabM1";
			privateTab.spriteName = "Button_TabM1";
			warTab.spriteName = "Button_TabR1";
		}
		else if(chatType == 1)
		{
			allTab.spriteName = "Button_TabL1";
			teamTab.spriteName = "Button_TabM2";
			privateTab.spriteName = "Button_TabM1";
			warTab.spriteName = "Button_TabR1";
		}
		else if(chatType == 2)
		{
			allTab.spriteName = "Button_TabL1";
			teamTab.spriteName = "Button_TabM1";
			privateTab.spriteName = "Button_TabM2";
			warTab.spriteName = "Button_TabR1";
		}
		else if(chatType == 3)
		{
			allTab.spriteName = "Button_TabL1";
			teamTab.spriteName = "Button_TabM1";
			privateTab.spriteName = "Button_TabM1";
			warTab.spriteName = "Button_TabR2";
		}
		
		allTab.MakePixelPerfect();
		teamTab.MakePixelPerfect();
		privateTab.MakePixelPerfect();
		warTab.MakePixelPerfect();
		
		updateChatList();
	}
	
	private void OnSelectChannel(string c)
	{
		// Only a non-private channel is remembered, so cancelling the name prompt goes back to the
		// last real channel.
		if(channel != 0)
			originalChannel = channel;
		channel = int.Parse(c);
		
		if(channel == 0)	//indivisual
		{
			channelId = (int)enumChannelId.cPrivate;
			AudioTool.channelId = (int)enumChannelId.cVoicePrivate;
			// Choosing private opens a name prompt on the parent object; the label changes only
			// when inputTargetName receives a name.
			TipViewInput inputView = NGUITools.AddChild(myTransform.parent.gameObject,tipViewInputPrefab).GetComponent<TipViewInput>();
			inputView.initTipView(Localization.instance.Get("Public_Cancel"),Localization.instance.Get("Public_Sure"),12,
				UIInput.KeyboardType.Default,string.Empty,Localization.instance.Get("Chat_InputName"),20,true,string.Empty);
			inputView.sureEvent += inputTargetName;
			inputView.cancelEvent += backToOriginalChannel; 
		}
		else if(channel == 1)	//team
		{
			channelId = (int)enumChannelId.cTeam;
			AudioTool.channelId = (int)enumChannelId.cVoiceTeam;
			channelLabel.text = Localization.instance.Get("Chat_Team");
			channelLabel.color = new Color(0.133333335f,0.90980392f,1f,1f);
		}
		else if(channel == 2)	//room
		{
			channelId = (int)enumChannelId.cRoom;
			AudioTool.channelId = (int)enumChannelId.cVoiceRoom;
			channelLabel.text = Localization.instance.Get("Chat_Room");
			channelLabel.color = new Color(1f,0.8470588235f,0f,1f);
		}
		else if(channel == 3)	//world
		{
			channelId = (int)enumChannelId.cWorld;
			AudioTool.channelId = (int)enumChannelId.cVoiceWorld;
			channelLabel.text = Localization.instance.Get("Chat_World");
			channelLabel.color = new Color(1f,0.8470588235f,0f,1f);
		}
		
		hideChannel();
	}
	
	private void sendChat()
	{
		viewTween.Play(false);
		
		// A private message needs a target id or a target name; without either nothing is sent.
		if(channelId == (int)enumChannelId.cPrivate && targetId == 0 && targetName.Length == 0)
			return;
		
		//战斗中禁止悄悄话给敌人，你可能瞎but你绝对不傻
		if (isInGame && channelId == (int)enumChannelId.cPrivate && !Game.getGame().isMyGroup(targetId))
		{
			Game.getGame().AddErrorMessage(Localization.instance.Get("InGame_CantSpeakToEnermy"));
			return;
		}
		
		if(chatInput.text.Length > 0)
		{
			send5400(chatInput.text);
		}
		// The input is cleared even when it was empty and nothing was sent.
		chatInput.text = string.Empty;		
	}
	
	private void openKeyboard()
	{
	}
	
	private void changeChannelArrow()
	{
		isChannelShow = !isChannelShow;
		channelPanel.Play(isChannelShow);
		if(isChannelShow)
		{
			channelArrow.spriteName = "Chat_ChannelDown";
		}
		else
		{
			channelArrow.spriteName = "Chat_ChannelUp";
		}
	}
	
	private void showSelf()
	{
		// OpenUIView(-1) here is paired with CloseUIView(-1) in hideSelf.
		Game.getGame().OpenUIView(-1);
		
		chatTable.setDelegate(this);
		chatTable.reloadData();
		
		chatTable.setScroll(1);
		if(_btChatBubble != null)
		{
			_btChatBubble.GetComponent<TweenScale>().Play(true);
		}
	}
	
	private void hideSelf()
	{
		Game.getGame().CloseUIView(-1);
		if (myTransform.localPosition.y < 0)
		{
			chatTable.setScroll(0,false);
		}
		if(_btChatBubble != null)
		{
			_btChatBubble.GetComponent<TweenScale>().Play(false);
		}
	}
	
	private void hideChannel()
	{
		isChannelShow = false;
		channelPanel.Play(isChannelShow);
		channelArrow.spriteName = "Chat_ChannelUp";
	}
	
	private void selectTarget(int index)
	{
		hideChannel();
		
		currentChatIndex = index;
		// System rows cannot be replied to, and the player's own non-private rows are ignored.
		if(chats[index]._channelId == (int)enumChannelId.cSystem || chats[index]._channelId == (int)enumChannelId.cWebSystem)
		{
			return;
		}
		if(chats[index]._channelId != (int)enumChannelId.cPrivate && chats[index]._channelId != (int)enumChannelId.cVoicePrivate && chats[index]._playerId == Game.getGame().playid)
		{
			return;
		}
		// For message types 0 and 1, the player's own private row targets its recipient; any other
		// row targets its sender.
		if(chats[index]._messageType == 0 || chats[index]._messageType == 1)
		{
			if(chats[index]._playerId == Game.getGame().playid)
			{
				setChatTarget(chats[index]._targetPlayerId,chats[index].TargetPlayerNickName);
			}
			else
			{
				setChatTarget(chats[index]._playerId,chats[index]._playerNickName);
			}
		}
	}
	
	private void playRecordAtIndex(int index)
	{
		hideChannel();
		
		// Stops the cell at the old index before moving to the new one.
		stopCurrentRecord();
		currentRecordIndex = index;
		playRecord();
	}
	
	private void inputTargetName(String name)
	{
		// An empty name leaves private mode the same way Cancel does.
		if(name.Length <= 0)
		{
			backToOriginalChannel();
			return;
		}
		targetId = Game.getGame().getPlayerIdByNickname(name);	//战斗中的玩家取其id，否则由服务器按名字查找
		targetName = name;
		
		if(name.Length <= 8)
		{
			channelLabel.text = name;
		}
		else
		{
			channelLabel.text = name.Substring(0,5) + "...";
		}
		channelLabel.color = new Color(1f,0.6f,1f,1f);
	}
	
	private void backToOriginalChannel()
	{
		OnSelectChannel(originalChannel.ToString());
	}
	
	private void close()
	{
		hideChannel();
		
		if (closeEvent != null) {
			closeEvent();
		}
	}
	
	private void destroy()
	{
		Destroy(gameObject);
	}
	
	private void startRecordInside()
	{
		if(startRecordEvent != null )
		{
			startRecordEvent();
		}
	}
	
	private void stopRecordInside()
	{
		if(stopRecordEvent != null )
		{
			stopRecordEvent();
		}
	}
	
	/// <summary>
	/// 发送聊天信息
	/// </summary>
	/// <param name="text"></param>
	/// <param name="messType"></param>
	private void send5400(string text, int messType = 0)
	{
		// Private messages carry the target id and name and are also added locally through AddChat
		// with an empty sender nickname. Messages on other channels carry battleId and are only
		// sent.
		if (channelId == (int)enumChannelId.cPrivate && targetName.Length > 0)
		{
			JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
			obj.AddField("cmd",5400);
			obj.AddField("channelId",channelId);
			obj.AddField("targetId",targetId);
			obj.AddField("targetName",targetName);
			obj.AddField("messageType", messType);
			obj.AddField("message", text);
			Game.getGame().getRequest().SendGet(obj,null);
			
			sProt5400 chat = new sProt5400();
			chat._channelId = channelId;
			chat._playerId = Game.getGame().playid;
			chat._playerNickName = string.Empty;
			chat._headImageId = Game.getGame().info5200._headImageId;
			chat._message = text;
			chat._messageType = messType;
			chat._targetPlayerId = targetId;
			chat.TargetPlayerNickName = targetName;
			Game.getGame().AddChat(chat);
		}
		else
		{
			JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
			obj.AddField("cmd", 5400);
			obj.AddField("messageType", messType);
			obj.AddField("channelId",channelId);
			obj.AddField("battleId",Game.getGame().battleId);
			obj.AddField("message",text);
			Game.getGame().getRequest().SendGet(obj,null);
		}
	}
	
	#region overWrite OWTableViewDelegate
	public int numberOfCellInTableView(UITable table)
	{
		return chats.Count;
	}
	
	public OWTableViewCell configCellAtIndex(UITable table,int index)
	{
		GameObject go = NGUITools.AddChild(table.gameObject,chatCellPrefab);
		ChatCell cell = go.GetComponent<ChatCell>();
		cell.configChatCell(chats[index],chatTable.tableWidth);
		// Cells are created from the prefab on every reload, and each new cell gets both handlers.
		cell.playRecordEvent += playRecordAtIndex;
		cell.selectEvent += selectTarget;
		return cell;
	}
	#endregion
	
	private void playRecord()
	{
		sProt5400 currentChat = chats[currentRecordIndex];
		// Voice data is downloaded from _voiceURL only when absent; the download stores the
		// decompressed bytes on the message object, so later plays skip the download.
		if (currentChat._voiceData == null || currentChat._voiceData.Length == 0)
		{
			WWW www = new WWW(currentChat._voiceURL);
			StartCoroutine(waitForDownloadRequest(www));
		}
		else
		{
			// Background music pauses during playback; the object name and "OnPlayFinished" are
			// passed to AudioTool, and OnPlayFinished resumes the music.
			Game.getGame().backMusicPlay(false);
			AudioTool.Play(currentChat._voiceData,gameObject.name,"OnPlayFinished");
		}
	}
	
	private void OnPlayFinished()
	{
		Game.getGame().backMusicPlay(true);
		stopCurrentRecord();
	}
	
	private IEnumerator waitForDownloadRequest(WWW request)
	{
		// The message is captured before yielding, so a change of index during the download does
		// not redirect the data.
		sProt5400 selected5400 = chats[currentRecordIndex];
		yield return request;
		if (request.error == null) 
		{
			selected5400._voiceData = CompressionHelper.DeCompress(request.bytes);
			Game.getGame().backMusicPlay(false);
			AudioTool.Play(selected5400._voiceData,gameObject.name,"OnPlayFinished");
		}
		else
		{
			Debug.Log("WWW Error: "+ request.error);
		}    
		// The request is disposed on both success and error.
		request.Dispose();
	}
}
