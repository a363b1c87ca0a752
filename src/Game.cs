/*
 * A single lazily created Game holds the session: the socket request, config tables and
 * per-command results in info{cmd} fields, player, chat and battle data, and sound settings. The
 * socket read thread only queues raw JSON through receiveJSON; Update dequeues it and runs
 * HandleMessage on the calling thread. HandleMessage finds a static parser by reflection, stores
 * its result in the matching info field and applies follow-up changes in AfterParse. It then calls
 * the squad handler, each callback registered for the command and the request's one-time callback.
 * Battle code reads the temporary skill CD and use counters kept here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

// 游戏全局：网络分发、配置数据表、玩家数据、声音与设置
public class Game : SocketClassListener
{
	#region static
	private static Game _game;

	public static bool ISEDITOR = false;	// 编辑器测试开关（打开时5109按键数为120，操作阶段断开socket）
	public static int ENABLELOG = 1;
	public static Color _cGray = new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f);
	public static Color _cYellow = new Color(1f, 216 / 255f, 0f, 1f);
	public static Color _cYellowWhite = new Color(1f, 250 / 255f, 200 / 255f, 1f);

	/// <summary>
	/// Created on first call; the constructor is private, so this is the only way to get a Game.
	/// </summary>
	public static Game getGame()
	{
		if (_game == null)
		{
			_game = new Game();
		}
		return _game;
	}

	public static void DebugLog(string msg)
	{
		if (ENABLELOG == 1)
		{
			Debug.Log(msg);
		}
	}

	// 坐标等以整数传输：千分之一 / 百分之一
	public static int FloatToInt(float f) { return Mathf.RoundToInt(f * 1000f); }
	/// <summary>
	/// Round trip: FloatToInt(12.3456) is 12346 and IntToFloat(12346) is 12.346, so digits past the
	/// third decimal are lost; the 100 pair keeps two decimals.
	/// </summary>
	public static float IntToFloat(int i) { return i / 1000f; }
	public static int FloatToInt100(float f) { return Mathf.RoundToInt(f * 100f); }
	public static float IntToFloat100(int i) { return i / 100f; }

	// NGUI 虚拟屏幕尺寸（UIRoot 高度 800）
	public static Vector2 ScreenSize()
	{
		// The width keeps the screen's aspect, e.g. 1280×720 gives about 1422×800.
		return new Vector2(800f * Screen.width / Screen.height, 800f);
	}

	public static bool IsLowPerformanceDevice
	{
		// Less than 1024 MB of memory or a single core counts as low-end.
		get { return SystemInfo.systemMemorySize < 1024 || SystemInfo.processorCount < 2; }
	}

	// 按语言取图片名：英文用原名，其他语言加语言后缀
	public static string GetSpriteName(string name)
	{
		string lang = Localization.instance.currentLanguage;
		if (string.IsNullOrEmpty(lang) || lang == "en")
		{
			return name;
		}
		// e.g. Sell_HotSmall with language zh gives Sell_HotSmall_zh.
		return name + "_" + lang;
	}

	public static string GetShipTwoType(int type)
	{
		// The enum member's name is the localisation key.
		return Localization.instance.Get(((ShipTwoType)type).ToString());
	}
	#endregion

	#region fields
	public string GameVersionCode = "1.0.5";
	public string TEST_IPADDRESS = "127.0.0.1";
	public int TEST_PORT = 8888;

	public GameLoginType _loginType = GameLoginType.GAME_LOGIN_TYPE_INIT;
	public OpenScreenUserInfoType _openScreenUserInfoType = OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_INIT;
	public DranenexUser dranenexUser;
	public string ApplicationDataPath = string.Empty;
	public string _PhoneMacAddress = string.Empty;
	public string _PhoneNetworkName = string.Empty;
	public string _AndroidSdCardPath = string.Empty;
	public string _AndroidIMEI = string.Empty;
	public string _AndroidSimSerialNumber = string.Empty;
	public string _AndroidID = string.Empty;
	public string _IosOpenUDID = string.Empty;
	public bool isBackKey;

	public long playid;
	public WSPlayerInfo _wsPlayerInfo = new WSPlayerInfo();
	public WSQueueHall _wsQueueHall = new WSQueueHall();
	public WSSquadInfo _wsSquadInfo = new WSSquadInfo();
	public List<sProt5400> ChatList = new List<sProt5400>();
	public List<ChargeItem> chargeList = new List<ChargeItem>();
	public int CurChooseShipId;
	public int ForcePositionShipId = -1;
	public bool inGame;
	public bool inTeam;

	// 战斗
	public GameGUI gameGUI;
	public GameStateType gameState = GameStateType.GAME_STATE_TYPE_NULL;
	public long battleId;
	public int roomId;
	public int shipId;
	public int shipType;
	public int campId;

	public AudioSource MusicPlayer;

	public event OnEventWithNoArgs updateChatEvent;
	public event OnEventWithJSONObject mDelegateSquadModule;
	private event OnEventWithInt _openUIViewEvent;
	private event OnEventWithInt _closeUIViewEvent;
	/// <summary>
	/// Counts OpenUIView calls not yet matched by CloseUIView.
	/// </summary>
	private int _openUIViewCount;

	private GameRequest _request;
	/// <summary>
	/// Filled by the socket read thread and drained by Update; every access locks this queue.
	/// </summary>
	private Queue<string> _received = new Queue<string>();
	/// <summary>
	/// Per-command callback lists built by setDelegate; a callback is held at most once per
	/// command.
	/// </summary>
	private Dictionary<int, List<OnEventWithNoArgs>> _delegates = new Dictionary<int, List<OnEventWithNoArgs>>();
	/// <summary>
	/// Reflection lookups are cached per command, a null result included, so each command is
	/// searched only once.
	/// </summary>
	private Dictionary<int, MethodInfo> _parsers = new Dictionary<int, MethodInfo>();
	private Dictionary<int, FieldInfo> _infoFields = new Dictionary<int, FieldInfo>();
	/// <summary>
	/// Temporary skill counters for the current battle, created on first request and cleared by
	/// 5104 and ClearBattleFieldData.
	/// </summary>
	private Dictionary<int, sProt5110SkillCDkey> _tempSkillCDkeys = new Dictionary<int, sProt5110SkillCDkey>();
	private Dictionary<int, LimitSkillUse> _tempLimitSkillUses = new Dictionary<int, LimitSkillUse>();
	private Transform _opCamT;
	private bool _showingQuitBox;

	// 协议结果 info{cmd}
	public sProt1000 info1000;
	public sProt5104 info5104;
	public sProt5106 info5106;
	public sProt5107 info5107;
	public sProt5109 info5109;
	public sProt5110 info5110;
	public sProt5111 info5111;
	public sProt5113 info5113;
	public sProt5118 info5118;
	public sProt5119 info5119;
	public sProt5120 info5120;
	public sProt5133 info5133;
	public sProt5200 info5200;
	public sProt5201 info5201;
	public sProt5204 info5204;
	public sProt5400 info5400;
	public sProt5401 info5401;
	public sProt5402 info5402;
	public sProt5408 info5408;
	public sProt5409 info5409;
	public sProt5410 info5410;
	public SquadRankPage info5420;
	public sProt5500 info5500 = new sProt5500();
	public sProt5503 info5503;
	public sProt5531 info5531;
	public sProt5536 info5536;
	public sProt5802 info5802;
	public sProt5803 info5803;
	public sProt5804 info5804;
	public sProt5805 info5805;
	public sProt5806 info5806;
	public sProt5809 info5809;
	public sProt5810 info5810;
	public sProt5811 info5811;
	public sProt5812 info5812;
	public sProt5813 info5813;
	public sProt5814 info5814;
	public sProt5830 info5830;
	public sProt5831 info5831;
	public sProt5833 info5833;
	public sProt5834 info5834;
	public sProt5835 info5835;
	public sProt5837 info5837;
	public sProt5838 info5838;
	public sProt5839 info5839;
	public sProt5840 info5840;
	public sProt5841 info5841;
	public sProt5852 info5852;
	public sProt5853 info5853;
	public sProt5854 info5854;
	public sProt5855 info5855;
	public sProt5856 info5856;
	public sProt5859 info5859;
	public sProt5860 info5860;
	public sProt5861 info5861;
	public sProt5862 info5862;
	public sProt5863 info5863;
	public sProt5864 info5864;
	public sProt5890 info5890;
	public sProt5891 info5891;
	public sProt5892 info5892;
	public sProt5899 info5899;
	public sProt5900 info5900;
	public sProt6001 info6001;
	public sProt6002 info6002;
	public sProt6003 info6003;
	public sProt6004 info6004;
	public sProt6005 info6005;
	public sProt6100 info6100;
	public sProt6101 info6101;
	public sProt6206 info6206;
	#endregion

	private Game()
	{
		// The squad player list starts empty instead of null.
		_wsSquadInfo._squadPlayerList = new List<WSSquadPlayerInfo>();
		_request = new GameRequest(this);
	}

	#region 网络
	public GameRequest getRequest()
	{
		return _request;
	}

	public void setServerTest(string ip, int port)
	{
		TEST_IPADDRESS = ip;
		TEST_PORT = port;
	}

	public void CreateConnectionsSocket(string ip, int port)
	{
		// Messages still queued from an earlier connection are dropped before connecting.
		lock (_received)
		{
			_received.Clear();
		}
		// A failed Connect shows the unreachable box, whose first button reloads the Login scene
		// while the other quits.
		if (!_request.Connect(ip, port))
		{
			ShowNetBox(WSMessageBoxTag.WSMessageBox_Tag_NetUnreachability);
		}
	}

	public void DisconnectSocket()
	{
		_request.Close();
		lock (_received)
		{
			_received.Clear();
		}
	}

	// 读线程调用
	public void receiveJSON(string jsonData)
	{
		// The lock is needed because this runs on the read thread while Update dequeues on
		// another.
		lock (_received)
		{
			_received.Enqueue(jsonData);
		}
	}

	public void setDelegate(int cmd, OnEventWithNoArgs callback)
	{
		List<OnEventWithNoArgs> list;
		if (!_delegates.TryGetValue(cmd, out list))
		{
			list = new List<OnEventWithNoArgs>();
			_delegates[cmd] = list;
		}
		// Adding the same callback twice keeps one entry, so it fires once per message.
		if (!list.Contains(callback))
		{
			list.Add(callback);
		}
	}

	public void cancelDelegate(int cmd, OnEventWithNoArgs callback)
	{
		List<OnEventWithNoArgs> list;
		if (_delegates.TryGetValue(cmd, out list))
		{
			// Cancelling an unknown command or callback does nothing.
			list.Remove(callback);
		}
	}

	// 每帧由 GameDontDestroy 调用：在主线程分发收到的消息
	public void Update()
	{
		// The lock is held only while dequeuing, so the read thread can keep adding while a
		// message is handled.
		while (true)
		{
			string line;
			lock (_received)
			{
				if (_received.Count == 0)
				{
					break;
				}
				line = _received.Dequeue();
			}
			HandleMessage(line);
		}
		// Once the request reports _lost, the socket is closed and the disconnect box is shown;
		// its first button reloads Login and the other quits.
		if (_request._lost)
		{
			_request.Close();
			ShowNetBox(WSMessageBoxTag.WSMessageBox_Tag_NetDisconnection);
		}
		if (isBackKey)
		{
			isBackKey = false;
			// _showingQuitBox keeps repeated back presses from stacking quit boxes until one is
			// answered.
			if (!_showingQuitBox)
			{
				_showingQuitBox = true;
				WSMessageBox.DoModal(OnSystemBox, (int)WSMessageBoxTag.WSMessageBox_Tag_QuitGame, Localization.instance.Get("Public_Tip"),
					Localization.instance.Get("Public_Exit"), Localization.instance.Get("Public_Sure"), Localization.instance.Get("Public_Cancel"));
			}
		}
	}

	private void HandleMessage(string line)
	{
		JSONObject json = new JSONObject(line);
		if (json.type != JSONObject.Type.OBJECT)
		{
			Debug.LogError("[net] bad message: " + line);
			return;
		}
		int cmd = json.GetField("cmd", JSONObject.Type.NULL).n;
		JSONObject codeJson = json.GetField("codeState");
		// A message without codeState counts as success (1).
		int code = codeJson != null ? codeJson.n : 1;
		DebugLog("[net] recv " + cmd + " (" + code + ")");
		// Squad commands are 6200 to 6299; their errors skip the box below and reach
		// mDelegateSquadModule instead.
		bool squad = cmd >= 6200 && cmd < 6300;
		if (code == -1 && !squad)
		{
			// 出错的回复：回调都按成功处理，故不分发；关闭等待框并显示 errInfo（同 SquadManager 对 62xx 的处理）
			JSONObject err = json.GetField("errInfo");
			WSLoadWaiting.Close();
			// The box is titled Login_1005 and shows errInfo, or empty text when errInfo is
			// missing.
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), err != null ? err.str : string.Empty, Localization.instance.Get("Sure"), null, false);
			// The one-time callback is taken but not called.
			_request.TakeCallback(cmd);
			return;
		}

		MethodInfo parser = GetParser(cmd);
		// Parsers are static doProtocol{cmd}(json, code) methods; a squad reply with code -1 is
		// not parsed.
		if (parser != null && code != -1)
		{
			try
			{
				object result = parser.Invoke(null, new object[] { json, code });
				if (parser.ReturnType != typeof(void))
				{
					// Only a non-void result is stored, in info{cmd} or in the first info field of
					// the same type.
					FieldInfo field = GetInfoField(cmd, parser.ReturnType);
					if (field != null)
					{
						field.SetValue(this, result);
					}
				}
				AfterParse(cmd);
			}
			catch (Exception e)
			{
				// Reflection wraps the parser's exception, so its InnerException is logged when
				// present; the callbacks below still run.
				Debug.LogError("[net] parse " + cmd + " failed: " + (e.InnerException != null ? e.InnerException : e));
			}
		}
		if (squad && mDelegateSquadModule != null)
		{
			// The squad handler receives the whole message JSON, error replies included.
			Invoke(() => mDelegateSquadModule(json), cmd);
		}

		List<OnEventWithNoArgs> list;
		if (_delegates.TryGetValue(cmd, out list))
		{
			// The list is copied so callbacks can register or cancel delegates while they are
			// being called.
			foreach (OnEventWithNoArgs cb in list.ToArray())
			{
				// Each callback runs through Invoke, so one that throws is logged and the rest
				// still run.
				Invoke(() => cb(), cmd);
			}
		}
		// The one-time callback runs after all registered callbacks.
		RequestDelegate once = _request.TakeCallback(cmd);
		if (once != null)
		{
			Invoke(() => once(), cmd);
		}
	}

	private void Invoke(Action action, int cmd)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			Debug.LogError("[net] callback of " + cmd + " failed: " + e);
		}
	}

	// Prot{cmd}.doProtocol{cmd}；5540/5542 在 WSQueueHall
	private MethodInfo GetParser(int cmd)
	{
		MethodInfo m;
		if (!_parsers.TryGetValue(cmd, out m))
		{
			// Commands without a Prot{cmd} class fall back to WSQueueHall; a missing method gives
			// null, which HandleMessage skips.
			Type t = typeof(Game).Assembly.GetType("Prot" + cmd);
			if (t == null)
			{
				t = typeof(WSQueueHall);
			}
			// Only a public static method matches.
			m = t.GetMethod("doProtocol" + cmd, BindingFlags.Public | BindingFlags.Static);
			_parsers[cmd] = m;
		}
		return m;
	}

	// info{cmd}；没有时取同类型的 info 字段（5411/5412 → info5410，5421-5423 → info5420）
	private FieldInfo GetInfoField(int cmd, Type type)
	{
		FieldInfo f;
		if (!_infoFields.TryGetValue(cmd, out f))
		{
			f = typeof(Game).GetField("info" + cmd);
			if (f == null)
			{
				// The first public field whose name starts with info and whose type matches is
				// used, so commands sharing a result type overwrite the same field.
				foreach (FieldInfo fi in typeof(Game).GetFields())
				{
					if (fi.Name.StartsWith("info") && fi.FieldType == type)
					{
						f = fi;
						break;
					}
				}
			}
			_infoFields[cmd] = f;
		}
		return f;
	}

	// 解析后更新玩家数据等
	private void AfterParse(int cmd)
	{
		switch (cmd)
		{
		case 5104:
			// A new 5104 starts the battle's counters afresh.
			_tempSkillCDkeys.Clear();
			_tempLimitSkillUses.Clear();
			sProt5104List me;
			if (FindPlayInfo(playid, out me))
			{
				shipId = me._shipId;
				campId = me._campId;
				// getShipType gives -1 for a ship missing from 5109.
				shipType = getShipType(shipId);
			}
			break;
		case 5106:
			AdvanceSkillKeys();
			break;
		// Player data from 5200, 5201, 5204 and 5402 is merged into _wsPlayerInfo after the info
		// field is set.
		case 5200:
			_wsPlayerInfo.UpdatePlayerInfo(info5200);
			break;
		case 5201:
			_wsPlayerInfo.UpdatePlayerItems(info5201);
			break;
		case 5204:
			_wsPlayerInfo.UpdatePlayerShips(info5204);
			break;
		case 5402:
			_wsPlayerInfo.UpdatePlayerFriendAndBlack(info5402);
			break;
		case 5403:
		case 5404:
			// After 5403 or 5404 the whole social list is requested again with 5402.
			updateSocialList();
			break;
		case 5400:
			// Messages from blacklisted players are dropped before they reach ChatList.
			if (!_wsPlayerInfo.IsMyBlack(info5400._playerId))
			{
				AddChat(info5400);
			}
			break;
		case 5409:
			if (!_wsPlayerInfo.IsMyBlack(info5409._playerId))
			{
				// A 5409 voice message becomes a 5400 chat with message type 1, so ChatCell shows
				// it as voice; an unparsable period stays 0.
				sProt5400 voice = new sProt5400();
				voice._channelId = info5409._channelId;
				voice._playerId = info5409._playerId;
				voice._playerNickName = info5409._nickName;
				voice._time = info5409._time;
				voice._messageType = 1;
				voice._message = string.Empty;
				voice._voiceURL = info5409._voice;
				float.TryParse(info5409._voicePeriod, out voice._voicePeriod);
				AddChat(voice);
			}
			break;
		case 5900:
			battleId = info5900._battleId;
			roomId = (int)info5900._battleId;
			sProt5900ShipItem mine;
			int camp = Find5900(playid, out mine);
			if (camp != -1)
			{
				shipId = mine._shipId;
				// The list the player is found in decides the ship type: war ships for camp 0,
				// submarines for 1.
				shipType = (int)(camp == 0 ? enumShipType.SHIPTYPE_WARSHIP : enumShipType.SHIPTYPE_SUBMARINE);
			}
			break;
		}
	}

	private void ShowNetBox(WSMessageBoxTag tag)
	{
		// Both network boxes offer Sure and Exit; OnSystemBox tells them apart by tag.
		WSMessageBox.DoModal(OnSystemBox, (int)tag, Localization.instance.Get("Login_1005"), Localization.instance.Get("Public_Disconnected"),
			Localization.instance.Get("Sure"), Localization.instance.Get("Public_Exit"));
	}

	private void OnSystemBox(int userData, int btIndex)
	{
		switch ((WSMessageBoxTag)userData)
		{
		case WSMessageBoxTag.WSMessageBox_Tag_QuitGame:
			_showingQuitBox = false;
			// Button 0 quits; any other button just closes the box, and back can raise it again.
			if (btIndex == 0)
			{
				QuitGame();
			}
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_NetDisconnection:
		case WSMessageBoxTag.WSMessageBox_Tag_NetUnreachability:
			if (btIndex == 0)
			{
				// 重新登录（服务器按 5500 的 connectType 处理断线重连）
				if (_loginType != GameLoginType.GAME_LOGIN_TYPE_TEST)
				{
					// Test logins keep their type; any other becomes SWITCH before Login reloads.
					_loginType = GameLoginType.GAME_LOGIN_TYPE_SWITCH;
				}
				Application.LoadLevel("Login");
			}
			else
			{
				QuitGame();
			}
			break;
		}
	}

	public void notifyLoginSucess()
	{
		long id = info5500._playerId;
		// A different player id wipes the previous account's player, squad, chat and ship choice;
		// the same id keeps them.
		if (id != playid)
		{
			_wsPlayerInfo.Clear();
			_wsSquadInfo.Clear();
			ChatList.Clear();
			CurChooseShipId = 0;
			info5402 = null;
		}
		playid = id;
		_wsPlayerInfo.setPlayerId(id);
	}

	public void QuitGame()
	{
		// Closing the socket also empties the message queue before the application quits.
		DisconnectSocket();
		Application.Quit();
	}

	/// <summary>
	/// Sends a request whose only field is cmd.
	/// </summary>
	private void SendCmd(int cmd)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", cmd);
		_request.SendGet(json);
	}

	public void updateUserInformation()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 5200);
		// 5200 carries the player's own id, while the other refreshes send only cmd.
		json.AddField("playerId", playid);
		_request.SendGet(json);
	}

	public void updateDepotInformation() { SendCmd(5201); }
	public void updateDocks() { SendCmd(5204); }
	public void updateSocialList() { SendCmd(5402); }

	// relationShip：1 好友
	public void addRelationShipForId(long targetId, int relationShip)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 5403);
		json.AddField("targetId", targetId);
		json.AddField("relationShip", relationShip);
		_request.SendGet(json);
	}

	public void addRelationShipForName(string nickName, int relationShip)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 5403);
		json.AddField("targetNickName", nickName);
		json.AddField("relationShip", relationShip);
		_request.SendGet(json);
	}

	public List<Teamate> parseTeamateList(JSONObject json)
	{
		List<Teamate> list = new List<Teamate>();
		if (json == null || json.list == null)
		{
			return list;
		}
		foreach (JSONObject item in json.list)
		{
			Teamate t = new Teamate();
			// armId and armType of each entry fill the teammate's ship id and ship type.
			t._playerId = item.GetField("playerId", JSONObject.Type.LONG).ln;
			t._nickName = item.GetField("nickName", JSONObject.Type.NULL).str;
			t._shipId = item.GetField("armId", JSONObject.Type.NULL).n;
			t._shipType = item.GetField("armType", JSONObject.Type.NULL).n;
			t._level = item.GetField("level", JSONObject.Type.NULL).n;
			t._isReady = item.GetField("prepare", JSONObject.Type.NULL).n;
			list.Add(t);
		}
		return list;
	}
	#endregion

	#region 配置表
	public sProt5109List getShipInfo(int id)
	{
		if (info5109 != null)
		{
			foreach (sProt5109List item in info5109._shipList)
			{
				if (item._shipID == id)
				{
					return item;
				}
			}
		}
		// An unknown id returns a new empty entry, never null; callers test its _shipStateList.
		return new sProt5109List();
	}

	public sProt5109List getShipInfoBase(int id)
	{
		return getShipInfo(id);
	}

	public int getShipType(int id)
	{
		sProt5109List ship = getShipInfo(id);
		// -1 when the entry has no state list.
		return ship._shipStateList != null ? ship._shipType : -1;
	}

	// 该状态的属性；船没有该状态时用第一个状态
	public sProt5109StateList getShipStateInfo(int id, int state)
	{
		sProt5109List ship = getShipInfo(id);
		// With no state data a new empty state entry is returned instead of null.
		if (ship._shipStateList == null || ship._shipStateList.Count == 0)
		{
			return new sProt5109StateList();
		}
		foreach (sProt5109StateList st in ship._shipStateList)
		{
			if (st._shipStateType == state)
			{
				return st;
			}
		}
		return (sProt5109StateList)ship._shipStateList[0];
	}

	public List<int> getShipSkillList(int id)
	{
		List<int> list = new List<int>();
		sProt5109List ship = getShipInfo(id);
		if (ship._shipStateList != null)
		{
			foreach (sProt5109StateList st in ship._shipStateList)
			{
				foreach (int skillId in st._shipStateArms)
				{
					// Skills shared by several states appear once, in first-seen order.
					if (!list.Contains(skillId))
					{
						list.Add(skillId);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Config lookups scan the received tables in order and return null when the table or id is
	/// missing.
	/// </summary>
	public sProt5110SkillItem getSkillInfo(int id)
	{
		if (info5110 != null)
		{
			foreach (sProt5110SkillItem item in info5110._skillList)
			{
				if (item._skillId == id)
				{
					return item;
				}
			}
		}
		return null;
	}

	public sProt5113Item getItemInfoBase(int id)
	{
		if (info5113 != null)
		{
			foreach (sProt5113Item item in info5113._tools)
			{
				if (item._toolId == id)
				{
					return item;
				}
			}
		}
		return null;
	}

	public sProt5113Item getToolInfo(int id)
	{
		return getItemInfoBase(id);
	}

	public MedalItemBase getShipMedalInfoBase(int id)
	{
		if (info5133 != null)
		{
			foreach (MedalItemBase item in info5133._medalList)
			{
				if (item._medalId == id)
				{
					return item;
				}
			}
		}
		return null;
	}

	public sProt6001Item getGoodsInfo(int goodsId)
	{
		if (info6001 != null)
		{
			foreach (sProt6001Item item in info6001._goods)
			{
				if (item._goodsId == goodsId)
				{
					return item;
				}
			}
		}
		return null;
	}

	// 道具商店中卖该道具的商品；inBattle 时只取战斗中可买的
	public sProt6001Item GetItemStoreItemInfo(int toolId, bool inBattle)
	{
		if (info6001 != null)
		{
			foreach (sProt6001Item item in info6001._goods)
			{
				// Outside battle any goods for the tool match; in battle only goods with _inBattle
				// 1 match.
				if (item._toolId == toolId && (!inBattle || item._inBattle == 1))
				{
					return item;
				}
			}
		}
		return null;
	}

	public sProt6003Item getShipStoreItemByGoolsId(int goodsId)
	{
		if (info6003 != null)
		{
			foreach (sProt6003Item item in info6003._goods)
			{
				if (item._goodsId == goodsId)
				{
					return item;
				}
			}
		}
		return null;
	}

	public sProt6100Item getChargeInfor(string productId)
	{
		// Expects info6100 to be set; only its item list is tested for null.
		if (info6100._itemList != null)
		{
			foreach (sProt6100Item item in info6100._itemList)
			{
				if (item._itemName == productId)
				{
					return item;
				}
			}
		}
		return new sProt6100Item();
	}

	public ChargeItem GetChargeItem(string chargeId)
	{
		foreach (ChargeItem item in chargeList)
		{
			if (item._chargeId == chargeId)
			{
				return item;
			}
		}
		return null;
	}

	// 5119：升到 level 级所需的累计经验；没有该等级时 -1
	public int GetExp(int level)
	{
		// Expects info5119 to be set; only its level list is tested for null.
		if (info5119._levels != null)
		{
			foreach (sProt5119Item item in info5119._levels)
			{
				if (item._level == level)
				{
					return item._exp;
				}
			}
		}
		return -1;
	}

	public float calcSliderValue(int exp)
	{
		return calcSliderValue(exp, exp);
	}

	// exp 在 baseExp 所在等级的经验条上的位置（跨级时大于1）
	public float calcSliderValue(int baseExp, int exp)
	{
		// Finds the highest level whose required exp is at most baseExp, then places exp between
		// that level's threshold and the next one's.
		int level = -1;
		if (info5119._levels != null)
		{
			foreach (sProt5119Item item in info5119._levels)
			{
				if (item._exp <= baseExp && item._level > level)
				{
					level = item._level;
				}
			}
		}
		int low = GetExp(level);
		int high = GetExp(level + 1);
		// No level found, or no higher level (GetExp gives -1), shows a full bar.
		if (level < 0 || high <= low)
		{
			return 1f;
		}
		// e.g. levels at 100 and 200 exp: baseExp 150 picks the 100 level, and exp 250 gives 1.5,
		// running into the next bar.
		return (float)(exp - low) / (high - low);
	}
	#endregion

	#region 战斗
	private bool FindPlayInfo(long playerId, out sProt5104List info)
	{
		if (info5104 != null)
		{
			foreach (sProt5104List item in info5104._playList)
			{
				if (item._playId == playerId)
				{
					info = item;
					return true;
				}
			}
		}
		// On failure the out value is a new empty entry, so getPlayInfo never returns null.
		info = new sProt5104List();
		return false;
	}

	public sProt5104List getPlayInfo(long playerId)
	{
		sProt5104List info;
		FindPlayInfo(playerId, out info);
		return info;
	}

	// 阵营：5104 的 camp，否则 5900 的战舰(0)/潜艇(1)列表；未知 -1
	private int GetCamp(long playerId)
	{
		sProt5104List info;
		if (FindPlayInfo(playerId, out info))
		{
			return info._campId;
		}
		sProt5900ShipItem item;
		return Find5900(playerId, out item);
	}

	// 5900 里的玩家：其阵营（0 战舰，1 潜艇，-1 不在其中）
	private int Find5900(long playerId, out sProt5900ShipItem found)
	{
		return Find5900(delegate(sProt5900ShipItem item) { return item._playerId == playerId; }, out found);
	}

	private int Find5900(Predicate<sProt5900ShipItem> match, out sProt5900ShipItem found)
	{
		found = default(sProt5900ShipItem);
		if (info5900 == null)
		{
			return -1;
		}
		// War ships are searched before submarines, so a match in the first list returns camp 0.
		foreach (sProt5900ShipItem item in info5900._warShipList)
		{
			if (match(item)) { found = item; return 0; }
		}
		foreach (sProt5900ShipItem item in info5900._submarineList)
		{
			if (match(item)) { found = item; return 1; }
		}
		return -1;
	}

	public bool isMyGroup(long playerId)
	{
		if (playerId == playid)
		{
			return true;
		}
		// Both camps must be known and equal; the local player always counts as their own group.
		int camp = GetCamp(playid);
		return camp != -1 && camp == GetCamp(playerId);
	}

	// 本场战斗（5900）里该昵称的玩家id，不在其中为0
	public long getPlayerIdByNickname(string nickName)
	{
		sProt5900ShipItem ship;
		return Find5900(delegate(sProt5900ShipItem item) { return item._nickName == nickName; }, out ship) == -1 ? 0 : ship._playerId;
	}

	public string getPlayerNickname(long playerId)
	{
		// Lookup order is own nickname, battle list, friends, blacklist, then squad; empty string
		// when nothing matches.
		if (playerId == playid && !string.IsNullOrEmpty(_wsPlayerInfo._nickName))
		{
			return _wsPlayerInfo._nickName;
		}
		sProt5900ShipItem ship;
		if (Find5900(playerId, out ship) != -1)
		{
			return ship._nickName;
		}
		foreach (WSFriendPlayerInfo item in _wsPlayerInfo._friendPlayerList)
		{
			if (item._playId == playerId) return item._nickName;
		}
		foreach (WSBlacklistPlayerInfo item in _wsPlayerInfo._blackListPlayerList)
		{
			if (item._playId == playerId) return item._nickName;
		}
		if (_wsSquadInfo._squadPlayerList != null)
		{
			WSSquadPlayerInfo member = _wsSquadInfo.GetPlayerInfo(playerId);
			if (member != null) return member._nickName;
		}
		return string.Empty;
	}

	// 技能在技能按钮中的位置：按 5104 中自己武器的 order 排序
	public int getSkillOrder(int skillId)
	{
		sProt5104List me;
		if (!FindPlayInfo(playid, out me))
		{
			return 0;
		}
		// The index counts arms with a smaller order, e.g. orders 5, 2, 9 put order 5 at index 1;
		// an unknown skill keeps int.MinValue and gets 0.
		int order = int.MinValue;
		foreach (sProt5104ArmList arm in me._armList)
		{
			if (arm._armId == skillId) order = arm._order;
		}
		int index = 0;
		foreach (sProt5104ArmList arm in me._armList)
		{
			if (arm._order < order) index++;
		}
		return index;
	}

	// 技能CD按键：开局已满（可用），使用后清零，之后每个关键帧加一
	public sProt5110SkillCDkey getTempSkillCDkey(int skillId)
	{
		sProt5110SkillCDkey key;
		if (!_tempSkillCDkeys.TryGetValue(skillId, out key))
		{
			key = new sProt5110SkillCDkey();
			key._skillID = skillId;
			sProt5110SkillItem skill = getSkillInfo(skillId);
			if (skill != null)
			{
				key._skillCDkeyNum = skill._skillCDKey;
				foreach (sProt5110SkillBuffItem buff in skill._skillBuffList)
				{
					key._skillBuffKeyNum += buff._buffKey;
				}
			}
			// A new counter starts full, e.g. _skillCDKey 3 gives 3 of 3, so the skill is usable
			// at once; buff keys are summed over the skill's buff list.
			key._skillCurCDkeyNum = key._skillCDkeyNum;
			key._skillCurBuffKeyNum = key._skillBuffKeyNum;
			_tempSkillCDkeys[skillId] = key;
		}
		return key;
	}

	// 限量技能：本场可用次数（5104 的 count）、已用次数、仓库中的道具数
	public LimitSkillUse getTempLimitSkillUse(int skillId)
	{
		LimitSkillUse use;
		if (!_tempLimitSkillUses.TryGetValue(skillId, out use))
		{
			sProt5104List me;
			if (!FindPlayInfo(playid, out me))
			{
				return null;
			}
			foreach (sProt5104ArmList arm in me._armList)
			{
				// Only arms with _specialType 1 get a counter; for other skills null is returned
				// and nothing is cached.
				if (arm._armId == skillId && arm._specialType == 1)
				{
					use = new LimitSkillUse();
					use._skillId = skillId;
					use._limitCount = arm._count;
					use._depotSkillCount = DepotCountOfSkill(skillId);
					_tempLimitSkillUses[skillId] = use;
				}
			}
		}
		return use;
	}

	private int DepotCountOfSkill(int skillId)
	{
		sProt5110SkillItem skill = getSkillInfo(skillId);
		return skill != null ? _wsPlayerInfo.GetDepotItemCount(skill._toolId) : 0;
	}

	/// <summary>
	/// Refreshes the depot counts of counters already created.
	/// </summary>
	public void updateLimitSkillDepotCount()
	{
		foreach (LimitSkillUse use in _tempLimitSkillUses.Values)
		{
			use._depotSkillCount = DepotCountOfSkill(use._skillId);
		}
	}

	// 断线重连 5531：surT 为距CD满还差的按键数
	public void ForceSetSkillCDkeyNum(int skillId, int surplusKey)
	{
		sProt5110SkillCDkey key = getTempSkillCDkey(skillId);
		// e.g. CD 4 with 1 key left gives current 3; the result stays within 0 and the CD.
		key._skillCurCDkeyNum = Mathf.Clamp(key._skillCDkeyNum - surplusKey, 0, key._skillCDkeyNum);
	}

	// 断线重连 5531：surC 为本场剩余可用次数
	public void ForceSetLimitSkillUseNum(int skillId, int surplusCount)
	{
		LimitSkillUse use = getTempLimitSkillUse(skillId);
		if (use != null)
		{
			// e.g. a limit of 3 with 1 left counts 2 as used, never fewer than 0.
			use._curUseCount = Mathf.Max(0, use._limitCount - surplusCount);
		}
	}

	// 5106：自己的每个关键帧推进CD；使用的技能CD清零，限量技能计次
	private void AdvanceSkillKeys()
	{
		// Only the local player's entries in 5106 are counted.
		foreach (sProt5106List unit in info5106._playerList)
		{
			if (unit._playId != playid)
			{
				continue;
			}
			foreach (sProt5106KeyList key in unit._keyList)
			{
				// Each key frame first adds one to every created counter up to its maximum, then
				// resets the used skill's counters.
				foreach (sProt5110SkillCDkey cd in _tempSkillCDkeys.Values)
				{
					if (cd._skillCurCDkeyNum < cd._skillCDkeyNum) cd._skillCurCDkeyNum++;
					if (cd._skillCurBuffKeyNum < cd._skillBuffKeyNum) cd._skillCurBuffKeyNum++;
				}
				// A negative key type names no skill, so that frame only advances the counters.
				if (key._keyType < 0)
				{
					continue;
				}
				sProt5110SkillCDkey used = getTempSkillCDkey(key._keyType);
				used._skillCurCDkeyNum = 0;
				used._skillCurBuffKeyNum = 0;
				LimitSkillUse use = getTempLimitSkillUse(key._keyType);
				if (use != null)
				{
					use._curUseCount++;
					// The depot count drops with each use but not below 0.
					if (use._depotSkillCount > 0) use._depotSkillCount--;
				}
			}
		}
	}

	/// <summary>
	/// Drops the battle's counters, GUI, camera and results so their values don't carry into the
	/// next battle.
	/// </summary>
	public void ClearBattleFieldData()
	{
		_tempSkillCDkeys.Clear();
		_tempLimitSkillUses.Clear();
		gameGUI = null;
		gameState = GameStateType.GAME_STATE_TYPE_NULL;
		_opCamT = null;
		info5104 = null;
		info5106 = null;
		info5107 = null;
		info5531 = null;
	}

	public Transform getOpCamT()
	{
		return _opCamT;
	}

	public void setOpCamT(Transform t)
	{
		_opCamT = t;
	}
	#endregion

	#region 消息列表
	public void AddChat(sProt5400 chat)
	{
		ChatList.Add(chat);
		// Keeps at most 100 chats by dropping the oldest.
		if (ChatList.Count > 100)
		{
			ChatList.RemoveAt(0);
		}
		if (updateChatEvent != null)
		{
			updateChatEvent();
		}
	}

	private void AddLocalMessage(string msg)
	{
		sProt5400 chat = new sProt5400();
		chat._channelId = (int)enumChannelId.cSystem;
		chat._playerNickName = string.Empty;
		chat._message = msg;
		AddChat(chat);
	}

	public void AddSysInfor(string msg) { AddLocalMessage(msg); }
	/// <summary>
	/// NGUI colour tags [ff6666]…[-] tint the text red.
	/// </summary>
	public void AddErrorMessage(string msg) { AddLocalMessage("[ff6666]" + msg + "[-]"); }
	/// <summary>
	/// e.g. AddBattleMsg("A", "B", "sank") reads "A sank B".
	/// </summary>
	public void AddBattleMsg(string name1, string name2, string action) { AddLocalMessage(name1 + " " + action + " " + name2); }
	public void AddFlagMsg(string name, string msg) { AddLocalMessage(name + " " + msg); }
	#endregion

	#region 界面
	public void AddEventOpenUIView(OnEventWithInt open, OnEventWithInt close)
	{
		_openUIViewEvent += open;
		_closeUIViewEvent += close;
	}

	public void RemoveEventOpenUIView(OnEventWithInt open, OnEventWithInt close)
	{
		_openUIViewEvent -= open;
		_closeUIViewEvent -= close;
	}

	// 打开的界面计数：有界面打开时通知（如隐藏网页），全部关闭后再通知
	public void OpenUIView(int rel)
	{
		_openUIViewCount++;
		if (_openUIViewEvent != null)
		{
			// The open event fires on every call, not just the first.
			_openUIViewEvent(rel);
		}
	}

	public void CloseUIView(int rel)
	{
		// The count never goes below 0; the close event fires only when it is 0, which includes
		// extra closes while already 0.
		if (_openUIViewCount > 0)
		{
			_openUIViewCount--;
		}
		if (_openUIViewCount == 0 && _closeUIViewEvent != null)
		{
			_closeUIViewEvent(rel);
		}
	}

	public DeviceType currentDevice
	{
		get
		{
			float inch = ScreenPhysicsSize();
			if (inch > 0)
			{
				// 7 inches or more counts as a pad; without dpi, an aspect under 1.5, such as 4:3,
				// counts as a pad.
				return inch >= 7.0f ? DeviceType.pad : DeviceType.phone;
			}
			return (float)Screen.width / Screen.height < 1.5f ? DeviceType.pad : DeviceType.phone;
		}
	}

	// 屏幕对角线英寸数；dpi 未知时 0
	public float ScreenPhysicsSize()
	{
		float dpi = Screen.dpi;
		if (dpi <= 0 || float.IsInfinity(dpi) || float.IsNaN(dpi))
		{
			return 0;
		}
		// e.g. 1920×1080 at 440 dpi: √(1920² + 1080²) ≈ 2203 pixels, about 5 inches.
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
	}

	// 屏幕像素坐标 → NGUI 虚拟坐标
	public Vector3 recountScreen(Vector3 pos)
	{
		float scale = ScreenSize().y / Screen.height;
		// One factor serves both axes, 800 divided by the screen height, e.g. about 0.74 for 1080
		// pixels; z is kept.
		return new Vector3(pos.x * scale, pos.y * scale, pos.z);
	}
	#endregion

	#region 新手进度
	private string FirstInGameStepKey()
	{
		// Progress is stored in PlayerPrefs under a key for each player id.
		return "FirstInGameStep_" + playid;
	}

	// 还没进入过战斗即为首次游戏
	public bool isFirstGame()
	{
		// A player counts as new until the stored step reaches QF_FirstBattle; a missing value
		// reads as QF_Null.
		return PlayerPrefs.GetInt(FirstInGameStepKey(), (int)QuitFlag.QF_Null) < (int)QuitFlag.QF_FirstBattle;
	}

	// 只记录走到的最远一步
	public void setCurFirstInGameStep(QuitFlag step)
	{
		if ((int)step > PlayerPrefs.GetInt(FirstInGameStepKey(), (int)QuitFlag.QF_Null))
		{
			PlayerPrefs.SetInt(FirstInGameStepKey(), (int)step);
		}
	}

	public void setCurFirstToturialStep(int step)
	{
		// Unlike the in-game step, this key is shared by all players and is simply overwritten.
		PlayerPrefs.SetInt("FirstToturialStep", step);
	}
	#endregion

	#region 声音
	public float MusicVolume
	{
		// Both volumes default to 1 when never set.
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set
		{
			PlayerPrefs.SetFloat("MusicVolume", value);
			// A new music volume also applies at once to a MusicPlayer that is present.
			if (MusicPlayer != null)
			{
				MusicPlayer.volume = value;
			}
		}
	}

	public float SoundVolume
	{
		get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
		set { PlayerPrefs.SetFloat("SoundVolume", value); }
	}

	// 背景音乐 Resources/Music/{enumMusic}；返回曲长（秒），没有时 0
	public float playMusic(enumMusic music, bool loop)
	{
		AudioClip clip = Resources.Load("Music/" + music) as AudioClip;
		if (clip == null || MusicPlayer == null)
		{
			return 0;
		}
		// Playback restarts only for another clip or when stopped, so asking for the current track
		// again doesn't restart it; loop is updated either way.
		if (MusicPlayer.clip != clip || !MusicPlayer.isPlaying)
		{
			MusicPlayer.clip = clip;
			MusicPlayer.loop = loop;
			MusicPlayer.volume = MusicVolume;
			MusicPlayer.Play();
		}
		MusicPlayer.loop = loop;
		return clip.length;
	}

	public void backMusicPlay(bool play)
	{
		if (MusicPlayer == null || MusicPlayer.clip == null)
		{
			return;
		}
		if (play)
		{
			// Resumes only if not already playing; Pause keeps the position.
			if (!MusicPlayer.isPlaying) MusicPlayer.Play();
		}
		else
		{
			MusicPlayer.Pause();
		}
	}

	// 音效 Resources/Sound/{enumSound}
	private AudioClip LoadSound(enumSound sound)
	{
		return Resources.Load("Sound/" + sound) as AudioClip;
	}

	public void playSound(AudioSource source, enumSound sound)
	{
		AudioClip clip = LoadSound(sound);
		if (source != null && clip != null)
		{
			// One-shots use the saved sound volume and can overlap on one source.
			source.PlayOneShot(clip, SoundVolume);
		}
	}

	public void PlayLoopSound(AudioSource source, enumSound sound)
	{
		AudioClip clip = LoadSound(sound);
		if (source != null && clip != null)
		{
			source.clip = clip;
			source.loop = true;
			source.volume = SoundVolume;
			source.Play();
		}
	}

	public void StopLoopSound(AudioSource source)
	{
		if (source != null)
		{
			source.Stop();
			// loop is cleared so later playback on this source does not repeat.
			source.loop = false;
		}
	}
	#endregion
}
