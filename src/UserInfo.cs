/*
 * Runs the main lobby screen. Start builds the chat view, the battle-room helpers, the drag menu
 * and the battle-type buttons, then starts a chain of server requests. Each reply callback moves a
 * small state machine on, and that sends the next request. The callbacks registered in OnEnable
 * and removed in OnDisable serve both the load chain and later refreshes; isLoadGameDataFinish
 * decides which path each one takes. When the chain ends, LoadGameDataFinish picks the displayed
 * ship, shows the player info, starts in-app purchase and shows the bulletin web view. Menu
 * actions each add a fresh view prefab under motherAnchor and hook its events back here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

public class UserInfo: MonoBehaviour
{
	/// <summary>
	/// Steps of the startup load chain, each named after the reply just received; SetState maps it
	/// to the next request. The numeric values do not follow the send order: the chain goes 5200,
	/// 5201, 5204, 5402, 6001, 6003 and then optionally 6201.
	/// </summary>
	public enum LoadGameDataState
	{
		LOADGAMEDATA_STATE_BEGIN 		= 0,
		LOADGAMEDATA_STATE_5200 		= 1,
		LOADGAMEDATA_STATE_5204 		= 2,
		LOADGAMEDATA_STATE_5201 		= 3,
		LOADGAMEDATA_STATE_5402 		= 4,
		LOADGAMEDATA_STATE_6001 		= 5,
		LOADGAMEDATA_STATE_6003 		= 6,
		LOADGAMEDATA_STATE_6201 		= 7,
		LOADGAMEDATA_STATE_END		    = 8,
	};
	
	/// <summary>
	/// PlayerPrefs key that Start writes as 1 on the first visit, so on every later visit
	/// _firstInUserInfo reads false.
	/// </summary>
	public const string FirstInUserInfoKey = "FirstInUserInf";
	
	/// <summary>
	/// Parent of every view spawned here through NGUITools.AddChild; it is also passed to each
	/// battle-room helper and to the squad manager in Init.
	/// </summary>
	public UIAnchor motherAnchor;
	
	[HideInInspector]public RollingNewsView rollingNewsView;
	
	public GameObject firstPanel;
	public GameObject _noticeBoard;
	/// <summary>
	/// Start points this button's tween target and event receiver at the chat view, and chatWith
	/// sends it a simulated click to open chat.
	/// </summary>
	public UIButtonTween _openChatVBubble;
	
	private ChatView chatV;
	private int _tempChooseShipId = -1;
	/// <summary>
	/// Ship used for battle requests and for opening the ship room. It is written only through
	/// setChooseShipPosition, which keeps Game.CurChooseShipId and PlayerPrefs in step with it.
	/// </summary>
	private int _curChooseShipId;
	
	private bool bNGUIEvent;
	public UIPlayerInfor 				_playerInfor;							//玩家信息    	
	public UIShipInfor 					_shipInfor;								//船信息    	
	private PlayerInforView 			_playerInfoView;											//玩家信息界面
	public UIChooseButtonsController    _chooseButtonController;                //选择按钮
	public UIWebViewController 			_webViewController;						//webview容器
	private LoginInfoController 		_loginInfoConView;								//帐号管理
	private ChargeView 					_chargeView;									//充值界面
	private DepotView 					_depotView;										//库存
	private SocialView 					_socialView;									//好友、战术
	private RankView 					_rankView;										//排行榜
	private ShopView 					_itemStoreView;									//物品商城
	private SettingView 				_settingView;									//设置
	private bool isReconnection = true;
	private DragPanelManage 			_dragPanelManage;								//托盘管理
	private AppPurchase					_appPurchase;									//内购管理
	private APersonBattleRoom			_aPersonBattleRoom;								//个人战
	private TeamBattleRoom				_teamBattleRoom;								//组队
	private PracticeBattleRoom			_practiceBattleRoom;							//练习战
	private SquadBattleRoom 			_squadBattleRoom;								//军团战
	private SquadManager				_squadManage;									//军团管理

	/// <summary>
	/// Prefabs loaded once in Awake; each menu action adds a new instance of one of them rather
	/// than reusing an open view.
	/// </summary>
	private GameObject chargeViewPrefab;
	private GameObject fastToolViewPrefab;
	private GameObject socialViewPrefab;
	private GameObject rankViewPrefab;
	private GameObject _squadRankViewPrefab;
	private GameObject depotViewPrefab;
	private GameObject shopViewPrefab;
	private GameObject shipStoreViewPrefab;
	private GameObject settingViewPrefab;
	private GameObject helpViewPrefab;
	private GameObject stageViewPrefab;
	private GameObject feedbackPrefab;
	private GameObject tipViewInputPrefab;
	private GameObject tipViewPrefab;
	private GameObject playerInforViewPrefab;
	private GameObject chatViewPrefab;
	private GameObject dockCellPrefab;
	
	/// <summary>
	/// False from Start until LoadGameDataFinish. While false, reply callbacks advance the load
	/// chain; once true, SetState returns at once and the callbacks take their refresh paths.
	/// </summary>
	private bool isLoadGameDataFinish;
	/// <summary>
	/// Set by OpenShipRoom so that the next 6003 reply after loading opens the ShipRoom scene;
	/// callBack6003 clears it once used.
	/// </summary>
	private bool _bOpenShipRoom;
	
	private LoadGameDataState _state;
	
	/// <summary>
	/// Loads the view prefabs before Start, which needs chatViewPrefab straight away and, on a
	/// first game, helpViewPrefab as well.
	/// </summary>
	void Awake ()
	{   
		chargeViewPrefab 				= (GameObject)Resources.Load("UI/Views/ChargeView");
		fastToolViewPrefab 				= (GameObject)Resources.Load("UI/Views/FastToolView");
		socialViewPrefab 				= (GameObject)Resources.Load("UI/Views/SocialView");
		rankViewPrefab 					= (GameObject)Resources.Load("UI/Views/RankView");
		_squadRankViewPrefab 			= (GameObject)Resources.Load("UI/Views/SquadRankView");
		depotViewPrefab 				= (GameObject)Resources.Load("UI/Views/DepotView");
		shopViewPrefab 					= (GameObject)Resources.Load("UI/Views/ShopView");
		shipStoreViewPrefab				= (GameObject)Resources.Load("UI/Views/ShipStoreView");
		settingViewPrefab 				= (GameObject)Resources.Load("UI/Views/SettingView");
		feedbackPrefab 					= (GameObject)Resources.Load("UI/Feedback/feedback");
		helpViewPrefab 					= (GameObject)Resources.Load("UI/Views/HelpView");
		stageViewPrefab 				= (GameObject)Resources.Load("UI/Views/StageView");
		tipViewInputPrefab 				= (GameObject)Resources.Load("UI/RenameView");;
		tipViewPrefab 					= (GameObject)Resources.Load("UI/Tips/TipView");
		playerInforViewPrefab 			= (GameObject)Resources.Load("UI/Views/PlayerInforView");
		chatViewPrefab 					= (GameObject)Resources.Load("UI/ChatView");
		dockCellPrefab 					= (GameObject)Resources.Load("UI/TableViewCells/DockCell");
		 
		
		// Kept false while game data loads; LoadGameDataFinish sets it true as its last step.
		RollingNotification.SetSceneReady(false);
	}
	//  UserInfo.as::firstInUserInfo
	private bool _firstInUserInfo;
	/// <summary>
	/// Sets up the lobby in an order that matters. The first-visit flag is decided before the
	/// first-game check that reads it. The chat view is created before rollingNewsView is looked up
	/// in it. SetState(BEGIN) sends the first request before the helpers, _dragPanelManage and
	/// _appPurchase are assigned, and LoadGameDataFinish later relies on _appPurchase and
	/// _playerInfor.
	/// </summary>
	void Start ()
	{ 
		//第一次进入游戏显示问题修复
			//  UserInfo.as::firstInUserInfo
		if(PlayerPrefs.HasKey(FirstInUserInfoKey) && PlayerPrefs.GetInt(FirstInUserInfoKey) == 1)
		{
			_firstInUserInfo=false;
			
		}else
		{
			_firstInUserInfo=true;
			PlayerPrefs.SetInt(FirstInUserInfoKey, 1);
		}
		
		Game.getGame().inGame = false;
		Game.getGame().setCurFirstInGameStep(QuitFlag.QF_TutorialPic);
		
		Game.getGame().ClearBattleFieldData();
		
		chatV = NGUITools.AddChild( motherAnchor.gameObject, chatViewPrefab ).GetComponent <ChatView>();
		chatV._btChatBubble = _openChatVBubble.gameObject;
		_openChatVBubble.tweenTarget = chatV.gameObject;
		_openChatVBubble.eventReceiver = chatV.gameObject;
		rollingNewsView = chatV.GetComponentInChildren<RollingNewsView>();
		
		Game.getGame().inTeam = false;
		
		Game.getGame().MusicVolume = Game.getGame().MusicVolume;
		// Shipyard music starts only if info5900 is already set.
		if (Game.getGame().info5900 != null) {
			Game.getGame().playMusic(enumMusic.shipyard, true);
		}
		
		// Both conditions must hold: the game reports a first game, and this screen is being
		// entered for the first time on this device. The start button then gets its sprites, and
		// the help view opens in first-game mode so that picking a ship type selects a ship.
		if(Game.getGame().isFirstGame() && _firstInUserInfo )
		{
			NGUITools.SetActive(firstPanel, true);
			UIImageButton firstImgBtn = firstPanel.transform.Find("StartBtn").GetComponent<UIImageButton>();
			firstImgBtn.GetComponentInChildren<UISprite>().spriteName 	= Game.GetSpriteName("Button_Start1");
			firstImgBtn.normalSprite = Game.GetSpriteName("Button_Start1");
			firstImgBtn.hoverSprite = Game.GetSpriteName("Button_Start1");
			firstImgBtn.pressedSprite = Game.GetSpriteName("Button_Start2");
			
			Game.getGame().OpenUIView(-1);	
			OpenHelpView(true);
		}else 
		{
			NGUITools.SetActive(firstPanel, false);
		}
		
		isLoadGameDataFinish = false;
		// Starts the load chain: shows a modal waiting indicator and sends 5200. Every further
		// step is driven by reply callbacks.
		SetState(LoadGameDataState.LOADGAMEDATA_STATE_BEGIN);
		
		_loginInfoConView = gameObject.AddComponent<LoginInfoController>();
		if (_loginInfoConView != null) {
			_loginInfoConView.Init(this,motherAnchor.gameObject);
		}//初始化 登录信息界面
		
		_shipInfor.Init();		//船实例化
		_playerInfor.Init();		//玩家实例化
		
		//创建组队战
        _teamBattleRoom = gameObject.AddComponent<TeamBattleRoom>();
		_teamBattleRoom.Init(this,motherAnchor.gameObject);//初始化组队战

		_squadBattleRoom = gameObject.AddComponent<SquadBattleRoom>();
		_squadBattleRoom.Init(this,motherAnchor.gameObject);

		//创建历练战
        _practiceBattleRoom = gameObject.AddComponent<PracticeBattleRoom>();
		_practiceBattleRoom.Init(this,motherAnchor.gameObject);//初始化练习战
		
		_aPersonBattleRoom = gameObject.AddComponent<APersonBattleRoom>();
		_aPersonBattleRoom.Init(this,motherAnchor.gameObject);
		
		//托盘菜单添加
		if(_dragPanelManage == null)
		{
			_dragPanelManage = GetComponent<DragPanelManage>();
		}//drag托盘菜单
		
		_dragPanelManage.Init(this);
		
		_squadManage = gameObject.AddComponent<SquadManager>();
		_squadManage.Init(this,motherAnchor.gameObject);	//初始化军团管理
		
		// AppPurchase must also be on this GameObject, since LoadGameDataFinish calls InitPurchase
		// and Show on it with no null check.
		if(_appPurchase == null)
		{
			_appPurchase = gameObject.GetComponent<AppPurchase>();
		}
		
        InitChooseButton();
		
		SDK_PHONE.ClearRemoteNofitications();
	}
	
	/// <summary>
	/// Registers one handler per server command. Each setDelegate here must have a matching
	/// cancelDelegate in OnDisable so that a disabled lobby stops receiving replies. callBack6201
	/// is public and is not registered here.
	/// </summary>
	void OnEnable()
	{
		Game.getGame().AddEventOpenUIView(OnEventOpenUIView, OnEventCloseUIView );
		
		//以下是网络回调
		Game.getGame().setDelegate(5200, callBack5200);
		Game.getGame().setDelegate(5204, callBack5204);
		Game.getGame().setDelegate(5201, callBack5201);
		Game.getGame().setDelegate(5402, callBack5402);
		Game.getGame().setDelegate(5205, callBack5205);
		Game.getGame().setDelegate(5209, callBack5209);
		Game.getGame().setDelegate(5890, callBack5890);
		Game.getGame().setDelegate(5900, callBack5900);
		Game.getGame().setDelegate(5510, callBack5510);
		Game.getGame().setDelegate(6005, callBack6005);
		Game.getGame().setDelegate(6001, callBack6001);
		Game.getGame().setDelegate(6003, callBack6003);
	}
	
	/// <summary>
	/// Mirrors OnEnable with the same command ids and handlers, and also closes the web view.
	/// </summary>
	void OnDisable()
	{
		Game.getGame().RemoveEventOpenUIView(OnEventOpenUIView, OnEventCloseUIView );
		
		if (_webViewController != null)
		{
			_webViewController.CloseWebView();
		}
		
		Game.getGame().cancelDelegate(5200, callBack5200);
		Game.getGame().cancelDelegate(5204, callBack5204);
		Game.getGame().cancelDelegate(5201, callBack5201);
		Game.getGame().cancelDelegate(5402, callBack5402);
		Game.getGame().cancelDelegate(5205, callBack5205);
		Game.getGame().cancelDelegate(5209, callBack5209);
		Game.getGame().cancelDelegate(5890, callBack5890);
		Game.getGame().cancelDelegate(5900, callBack5900);
		Game.getGame().cancelDelegate(5510, callBack5510);
		Game.getGame().cancelDelegate(6005, callBack6005);
		Game.getGame().cancelDelegate(6001, callBack6001);
		Game.getGame().cancelDelegate(6003, callBack6003);

	}
	
	void OnDestroy()
	{
		if (_webViewController != null)
		{
			_webViewController.CloseWebView();
		}
	}
	
	/// <summary>
	/// Opening any UI view closes the bulletin web view so it does not cover the new view; closing
	/// a view shows it again.
	/// </summary>
	void OnEventOpenUIView(int rel){
		if(_webViewController!=null)_webViewController.CloseWebView();
	}
	
	void OnEventCloseUIView(int rel){
		if(_webViewController!=null)_webViewController.ShowWebView();
	}

	/// <summary>
	/// Records the reply just received and sends the request for the next step. For example,
	/// callBack5201 calls SetState(5201), which sends 5204; that reply reaches callBack5204, which
	/// calls SetState(5204) and sends 5402. After LoadGameDataFinish, every call returns at once,
	/// so replies that arrive late cannot restart the chain.
	/// </summary>
	void SetState(LoadGameDataState state)
	{
		if(isLoadGameDataFinish)
		{
			return ;
		}

		Game.DebugLog("downLoad GamePlayData ===="+state);
		_state = state;
		switch(_state)
		{
			case LoadGameDataState.LOADGAMEDATA_STATE_BEGIN :
				WSLoadWaiting.DoModal(-1);
				Send5200();
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_5200 :
				Send5201();
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_5201 :
				Send5204();
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_5204 :
				Send5402();
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_5402 :
				Send6001();
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_6001 :
				Send6003();
				break ;
			// The last step depends on squad membership. A player in a squad requests 6201, and
			// callBack6201 then finishes the chain; a player without a squad finishes here.
			case LoadGameDataState.LOADGAMEDATA_STATE_6003 :			
				if(Game.getGame()._wsPlayerInfo._isHaveSquad)
				{
					SquadManager.Send6201(Game.getGame()._wsPlayerInfo._squadId);
				}else{
					LoadGameDataFinish();
				}	
				break ;
			case LoadGameDataState.LOADGAMEDATA_STATE_6201:
				LoadGameDataFinish();
				break ;
			default :
				break ;
		}		
	}
	//玩家信息下载完成之后的 相关通知事件	
	void LoadGameDataFinish()
	{
		isLoadGameDataFinish = true;
		_state = LoadGameDataState.LOADGAMEDATA_STATE_END;	
		
		
		WSLoadWaiting.Close();
		
		// On return after a logout, the connect type is reset to init, which makes the check below
		// send 5535. A login prompt is also queued to run two frames later through LoginPropmt.
		if(Game.getGame()._openScreenUserInfoType == OpenScreenUserInfoType.GAME_LOGIN_TYPE_LOGOUT_GAME_BACK)
		{
			Game.getGame().info5500._connectType = (int)GameConnectType.GAME_CONNECT_TYPE_INIT;
			StartCoroutine("LoginPropmt",2);
			Game.getGame().setCurFirstInGameStep(QuitFlag.QF_FinishBattle);
		}
		
		// A reconnection sends 5530; every other connect type sends 5535.
		if (Game.getGame().info5500._connectType == (int)GameConnectType.GAME_CONNECT_TYPE_RECONNECTION)
		{
			send5530();
		} else {
			Send5535();
		}

		UpdateDataCollection();
		
		
		//默认飞机显示
		if (Game.getGame().CurChooseShipId <= 0) {
			if (PlayerPrefs.HasKey("lastChooseShipId")) 
			{
				int lastchooseShipId	=	PlayerPrefs.GetInt("lastChooseShipId");
				bool isHaveShip			=	Game.getGame()._wsPlayerInfo.CheckHaveShip(lastchooseShipId);
				if(isHaveShip)
				{
					this.setChooseShipPosition(lastchooseShipId);
				}
					
				else
				{
					this.setChooseShipPosition(Game.getGame()._wsPlayerInfo.FristShipId(enumShipType.SHIPTYPE_WARSHIP));
				}
			} 
			else 
			{
				this.setChooseShipPosition(Game.getGame()._wsPlayerInfo.FristShipId(enumShipType.SHIPTYPE_WARSHIP));
			}
		} else {
			this.setChooseShipPosition(Game.getGame().CurChooseShipId);
		}
		
		_playerInfor.Show();
		
		_appPurchase.InitPurchase();
		_appPurchase.Show();
		
		// The bulletin URL is always loaded, but the web view is shown only outside the
		// first-game, first-visit case, where the help view is on screen.
		if(_webViewController != null)
		{
			_webViewController.UpdateWebView(Game.getGame().info5500._bulletinUrl);
			if(!Game.getGame().isFirstGame() || !_firstInUserInfo)
			{
				_webViewController.ShowWebView();
			}
		}
		
		RollingNotification.SetSceneReady(true);
	}
	
	/// <summary>
	/// Each Send method builds a JSON object whose "cmd" field holds the command id and sends it
	/// through the game's request object. Only 5200 and 5205 add extra fields.
	/// </summary>
	void Send5200()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5200);
		info.AddField("playerId", Game.getGame().playid);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send5201()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5201);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send5204()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5204);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send5402()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5402);
		Game.getGame().getRequest().SendGet(info);
	}

	void send5530()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5530);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send5535()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5535);
		Game.getGame().getRequest().SendGet(info);
	}

	void send5205(string newName)
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5205);
		info.AddField("nickName", newName);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send6001()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 6001);
		Game.getGame().getRequest().SendGet(info);
	}

	void Send6003()
	{
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 6003);
		Game.getGame().getRequest().SendGet(info);
	}
	
	/// <summary>
	/// During loading this only advances the chain, because SetState(5200) just sends 5201 and
	/// leaves the flag false. After loading, it refreshes the player info and whichever charge view
	/// and item store view were opened last.
	/// </summary>
	void callBack5200()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_5200);
		}
		
		if(isLoadGameDataFinish)
		{
			_playerInfor.Show();
			if(_chargeView != null)
				_chargeView.Show();
			if(_itemStoreView != null)
				_itemStoreView.Show();
		}	
	}

	/// <summary>
	/// After loading, re-applies the current ship so the display matches the new data, falling back
	/// to the first warship when no ship id is positive.
	/// </summary>
	void callBack5204()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_5204);
		}
		
		if(isLoadGameDataFinish)
		{
			if (Game.getGame().CurChooseShipId <= 0) {
				setChooseShipPosition(Game.getGame()._wsPlayerInfo.FristShipId(enumShipType.SHIPTYPE_WARSHIP));
			} else {
				setChooseShipPosition(Game.getGame().CurChooseShipId);
			}
		}
	}

	void callBack5201()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_5201);
		}
	}

	void callBack5402()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_5402);
		}
	}
	
	void callBack5205()
	{
		Game.getGame().updateDepotInformation();
		Game.getGame().updateUserInformation();
	}

	void callBack5209()
	{
		Game.getGame().updateUserInformation();
	}

	/// <summary>
	/// Each of these chain callbacks does nothing once loading is finished.
	/// </summary>
	void callBack6001()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_6001);
		}
	}

	/// <summary>
	/// During loading this advances the chain. After loading, it acts only when OpenShipRoom set
	/// the flag: it hands the current ship id to the next scene through ForcePositionShipId and
	/// loads ShipRoom asynchronously. Any other 6003 reply after loading is ignored.
	/// </summary>
	void callBack6003()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_6003);
		}else if (_bOpenShipRoom)
		{
			Game.getGame().ForcePositionShipId = _curChooseShipId;
			Application.LoadLevelAsync("ShipRoom");
			_bOpenShipRoom = false;
		}
	}

	/// <summary>
	/// Re-requests 5204 and 5200 so their callbacks refresh the ship and player displays, then
	/// shows the server message held in info6005.
	/// </summary>
	void callBack6005()
	{
		Send5204();
		Send5200();
		
		WSMessageBox.DoModal(null,(int)WSMessageBoxTag.WSMessageBox_Tag_Null,Localization.instance.Get("Public_Tip"),Game.getGame().info6005._message,Localization.instance.Get("Public_Sure"),null,false);
	}
	
	//游戏开始服务器应答
	void callBack5900()
	{
		WaitingRoom.LoadCombat();
	}	
	
	//队伍信息通知
	void callBack5890()
	{
		UnityEngine.Object obj = Resources.Load("Prefabs/ConfirmVS");
		NGUITools.AddChild( motherAnchor.gameObject, (GameObject)obj);
	}
	
	//服务器主动退出或确认合法性
	void callBack5510()
	{
	}

	
	/// <summary>
	/// Unlike the other callbacks this one is public and not registered in OnEnable. During loading
	/// it ends the chain through the 6201 state.
	/// </summary>
	public void callBack6201()
	{
		if(!isLoadGameDataFinish)
		{
			SetState(LoadGameDataState.LOADGAMEDATA_STATE_6201);
		}
	}
	
	private void UpdateDataCollection()
	{
		DataCollection.Instance().SendChangeBUttonTimeList();
	}
	
	//打开经验道具商店
	void openEXPShop()
	{
		// Opens the fast tool view for category 3; openMoneyShop uses 5 and OpenItemStroe uses 6.
		FastToolView fastToolView = NGUITools.AddChild( motherAnchor.gameObject, fastToolViewPrefab ).GetComponent <FastToolView>();
		int[] arr = {3};
		fastToolView.initFastToolView(arr);
	}
	
	//打开钱币道具商店
	void openMoneyShop()
	{
		FastToolView fastToolView = NGUITools.AddChild( motherAnchor.gameObject, fastToolViewPrefab ).GetComponent <FastToolView>();
		int[] arr = {5};
		fastToolView.initFastToolView(arr);
	}
		
	//打开充值界面
	public void OpenChargeView()
	{
		_appPurchase.Show();
		_chargeView = NGUITools.AddChild( motherAnchor.gameObject, chargeViewPrefab ).GetComponent <ChargeView>();
		_chargeView.initChargeView(this);
	}
	
	public void BuyProduct(string productId)
	{
		if(_appPurchase != null)
		{
			_appPurchase.BuyProduct(productId);
		}
	}
	
	void changeAccount()
	{
		_loginInfoConView.SwitchAccount();
	}
	
	void regist()
	{
		_loginInfoConView.OpenRegistrationUI();
	}
	
	void rePW()
	{
		_loginInfoConView.OpenModifPasswold();
	}
    
	
	/// <summary>
	/// Counts delayFix down by one per frame, because yield return null resumes on the next frame,
	/// then shows the login prompt. With 2, the prompt appears two frames after the coroutine
	/// starts. LoadGameDataFinish starts it by name, so renaming this method also means changing
	/// that string.
	/// </summary>
	private  IEnumerator LoginPropmt( int delayFix)
	{
		while(true)
		{
			if( delayFix <= 0 ) break;
			delayFix--;
	        yield return null;
		}
		
		if (_loginInfoConView != null) {
			_loginInfoConView.LoginPropmt();
		}
	}

    /// <summary>
    /// Confirmation dialog tagged SureLogout; WSMessageBoxCallback logs out only when button 0 is
    /// pressed.
    /// </summary>
    void Logout()
    {        
        WSMessageBox.DoModal(WSMessageBoxCallback,(int)WSMessageBoxTag.WSMessageBox_Tag_SureLogout,Localization.instance.Get("Login_1005"),Localization.instance.Get("Login_1008"),Localization.instance.Get("Public_Yes"),Localization.instance.Get("Public_No"),false);
    }
	
	void ClearDranenexPW()
	{
		if (_loginInfoConView != null) {
			_loginInfoConView.ClearPW();
		}
	}

	/// <summary>
	/// userData carries the tag passed to DoModal. Tags other than SureLogout, and other buttons,
	/// do nothing.
	/// </summary>
	private void WSMessageBoxCallback(int userData,int btIndex)
	{
        Debug.Log("WSMessageBoxCallback==userData="+userData+"btIndex="+btIndex);
		WSMessageBoxTag tag = (WSMessageBoxTag)userData;
		switch(tag)
		{
			case WSMessageBoxTag.WSMessageBox_Tag_SureLogout:
				if(btIndex == 0)
				{
					_loginInfoConView.Logout();
				}
			break;
		}
	}
	
	void rePWOK(string newPW)
	{
	}
	
	void rename() 
	{
		NGUITools.AddChild( motherAnchor.gameObject, tipViewInputPrefab );

	}
    
    /// <summary>
    /// Maps a battle type to the string key that chooseBattle switches on. Unlisted values,
    /// including the -1 that ChooseButtonCallback can pass, do nothing.
    /// </summary>
    void chooseNetGame(BattleType index) 
    {
        switch(index) 
        {
            case BattleType.BATTLE_TYPE_SINGLE:
                chooseBattle("Personal");
                break;
            case BattleType.BATTLE_TYPE_TEAM:
                chooseBattle("Team");
                break;
            case BattleType.BATTLE_TYPE_PRACTICE:
                chooseBattle("Practise");
                break;
            case BattleType.BATTLE_TYPE_SQUAD:
                chooseBattle("Squad");
                break;
            case BattleType.BATTLE_TYPE_SINGLE2V2:
                chooseBattle("Personal2v2");
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Indexes 0 to 2 choose a tutorial scene, using the _Phone variant on any device that is not a
	/// pad. Any other index returns before the waiting indicator is shown.
	/// </summary>
	void chooseTutorial(int index)
	{
		string tutorialName = string.Empty ;
		if (index == 0) 
		{
			if (Game.getGame().currentDevice == DeviceType.pad) 
			{
				tutorialName = "Tutorial_01";
			} 
			else 
			{
				tutorialName = "Tutorial_01_Phone";
			}
	
		} 
		else if (index == 1) 
		{
			if (Game.getGame().currentDevice == DeviceType.pad) 
			{
				tutorialName = "Tutorial_02";
			} 
			else 
			{
				tutorialName = "Tutorial_02_Phone";
			}
	
		} 
		else if (index == 2) 
		{
			if (Game.getGame().currentDevice == DeviceType.pad) 
			{
				tutorialName = "Tutorial_03";
			} 
			else 
			{
				tutorialName = "Tutorial_03_Phone";
			}
		} 
		else
		{
			return;
		}
		
		WSLoadWaiting.DoModal(-1);
		WaitingRoom.LoadTutorial(tutorialName);
		 
	}

	void startGame()
	{
		StageView stageView = NGUITools.AddChild( motherAnchor.gameObject, stageViewPrefab ).GetComponent <StageView>();
		stageView.initStageView();
		stageView.chooseTutorialEvent += chooseTutorial;
	}

	/// <summary>
	/// In first-game mode this adds the in-game help view, whose selection picks the first ship of
	/// the chosen type. Otherwise it opens the help URL from info5500 in a web panel, falling back
	/// to a fixed address when that URL is null or empty.
	/// </summary>
	void OpenHelpView(bool first)
	{
		if (first)
		{
			HelpView helpView = NGUITools.AddChild( motherAnchor.gameObject, helpViewPrefab ).GetComponent <HelpView>();
			helpView.selectEvent +=FirstGameChooseShipPosition;
		}else 
		{
			string url = Game.getGame().info5500._helpUrl;
			if (string.IsNullOrEmpty(url))
			{
				url = "http://www.studio.example";
			}
			Bulletin.ShowWebPanel("Help_Title", url);
		}
	}

	/// <summary>
	/// Hides the first-visit panel, closes the view opened in Start with the same -1 id, and asks
	/// for a 2v2 personal battle. The request is dropped with a message if no ship has been chosen
	/// yet.
	/// </summary>
	void firstStart()
	{
		firstPanel.SetActiveRecursively(false);
		Game.getGame().CloseUIView(-1);
		
		chooseBattle("Personal2v2");
		
	}
	
	/// <summary>
	/// Each click adds a new instance of the matching view; the ship store entry does nothing. Only
	/// the item store instance is kept, in _itemStoreView, so that callBack5200 can refresh it.
	/// </summary>
	public void DragPanelClick(DragPanelFunction index)
	{
		
		switch(index)
		{   
		    
			case DragPanelFunction.DRAGPANEL_FUNCTION_SOCIAL:
			{
				OpenSocialView();
			}
			break;

			case DragPanelFunction.DRAGPANEL_FUNCTION_RANK:
			{
				RankView rankView = NGUITools.AddChild( motherAnchor.gameObject, rankViewPrefab ).GetComponent <RankView>();
				rankView.initRankView();
			}
			break;

			case DragPanelFunction.DRAGPANEL_FUNCTION_DEPOT:
			{
				OpenDepotView();
			}
			break;
				
			case DragPanelFunction.DRAGPANEL_FUNCTION_SHIPSTORE:
			{
			}
			break;
				
			case DragPanelFunction.DRAGPANEL_FUNCTION_ITEMSTORE:
			{
				_itemStoreView = NGUITools.AddChild( motherAnchor.gameObject, shopViewPrefab ).GetComponent <ShopView>();
				_itemStoreView.initShopView(this);
			}
			break;
				
			case DragPanelFunction.DRAGPANEL_FUNCTION_SETTING:
			{
				SettingView settingView = NGUITools.AddChild( motherAnchor.gameObject, settingViewPrefab ).GetComponent <SettingView>();
				settingView.initSettingView(Game.getGame().MusicVolume,Game.getGame().SoundVolume,false,false);
				settingView.musicEvent += onMusicVolume;
				settingView.soundEvent += onSoundVolume;
			}
			break;
				 
			case DragPanelFunction.DRAGPANEL_FUNCTION_HELP:
			{
				OpenHelpView(false);
			}
			break;
				
			case DragPanelFunction.DRAGPANEL_FUNCTION_FEEDBACK:
			{
				NGUITools.AddChild( motherAnchor.gameObject, feedbackPrefab );
			}
			 break;
				
			 case DragPanelFunction.DRAGPANEL_FUNCTION_SQUAD:
			 {
				OpenSquadView();
			 }
				 break;
				
			 case DragPanelFunction.DRAGPANEL_FUNCTION_SQUADRANK:
			 {
				NGUITools.AddChild( motherAnchor.gameObject, _squadRankViewPrefab );
			 }
				 break;
				
			 case DragPanelFunction.DRAGPANEL_FUNCTION_TOTURIAL:
			 {
				startGame();
			 }
				 break;
				
			 case DragPanelFunction.DRAGPANEL_FUNCTION_NOTICE:
			 {
				OpenNoticeView();
			 }
				 break;

			 default:
			 break;	
		}		
	 }
	
	
	//选择游戏类型
    void chooseBattle(string message)
    {
        Debug.Log("chooseBattle ==="+message);
        WSShipInfo shipInfor = Game.getGame()._wsPlayerInfo.GetShipInfo(_curChooseShipId);
        if(shipInfor == null)
        {
            WSMessageBox.DoModal(null,(int)WSMessageBoxTag.WSMessageBox_Tag_Null,Localization.instance.Get("Login_1005"),
                Localization.instance.Get("Battle_Room_ShipNumLess"),Localization.instance.Get("Sure"),null,false);
            return;
        }
        switch(message)
        {
            case "Personal":
				_aPersonBattleRoom.Send5800(shipInfor._shipId,APresonBattleType.APresonBattleType_4v4,false);
                break;
            case "Team":
                _teamBattleRoom.send5802();
                break;
            case "Practise":
				_practiceBattleRoom.send5830();
                break;
            case "Squad":
                if(!Game.getGame()._wsPlayerInfo._isHaveSquad)
                {
                    WSMessageBox.DoModal(null,(int)WSMessageBoxTag.WSMessageBox_Tag_Null,Localization.instance.Get("Login_1005"),Localization.instance.Get("SquadWar_NotInSquad"),Localization.instance.Get("Sure"),null,false);
                return ;
                }
                if(Game.getGame()._wsSquadInfo._isDisbanding)
                {
                    WSMessageBox.DoModal(null,(int)WSMessageBoxTag.WSMessageBox_Tag_Null,Localization.instance.Get("Login_1005"),Localization.instance.Get("SquadWar_SquadDismissing"),Localization.instance.Get("Sure"),null,false);
                    return ;
                }
                _squadBattleRoom.send5852();
                break;
			case "Personal2v2":
				_aPersonBattleRoom.Send5800(shipInfor._shipId,APresonBattleType.APresonBattleType_2v2,false);
                break;
        }
        
    }

	//战斗失败监听事件，点击关闭按钮
	void Exit()
	{
		 // Notice the Server we are leaving
		JSONObject info = new JSONObject(JSONObject.Type.OBJECT);
		info.AddField("cmd", 5510);
		Game.getGame().getRequest().SendGet(info);
	}
	
	void EventHand(bool isHand)
	{
		bNGUIEvent = isHand;
	}
	
	void changeChat()
	{
	}

	/// <summary>
	/// Opens chat by simulating a click on the bubble button, then sets the chat target.
	/// </summary>
	public void chatWith(long id, string name)
	{
		_openChatVBubble.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		chatV.setChatTarget(id,name);
	}

	void onMusicVolume(float val)
	{
		Game.getGame().MusicVolume = val;
	}
	
	void onSoundVolume(float val)
	{
		Game.getGame().SoundVolume = val;
	}
	
	/// <summary>
	/// Converts the help view's int selection to a ship type and shows the first ship of that type.
	/// </summary>
	void FirstGameChooseShipPosition(int type)
	{
		setChooseShipPosition(Game.getGame()._wsPlayerInfo.FristShipId((enumShipType)type));
	}
	
	/// <summary>
	/// Writes the id to Game, this class and PlayerPrefs, so the choice survives a restart and
	/// LoadGameDataFinish can restore it. A medal sprite name is built only when the ship is found
	/// and its medal id is positive; for example, 7 gives "medal_icon_7", and otherwise it stays
	/// null. The ship panel receives this GameObject and the method name showShipDetail.
	/// </summary>
	public void setChooseShipPosition(int shipId)
	{
		Game.getGame().CurChooseShipId = shipId;
		_curChooseShipId = shipId;
		PlayerPrefs.SetInt("lastChooseShipId", _curChooseShipId);		//存储最后一次船的type
		
		WSShipInfo wsShipInfor = Game.getGame()._wsPlayerInfo.GetShipInfo(shipId);
		string medalName = null;
		if(wsShipInfor != null && wsShipInfor._curMedalId > 0) {
			medalName = "medal_icon_" + wsShipInfor._curMedalId;
		}
		
		if( _shipInfor != null)
		{
			_shipInfor.Show(shipId , false, null, true, gameObject, "showShipDetail", medalName);
		}
	}
	
	//返回当前选择的飞机ID
	public int CurChooseShipid()
	{
		return _curChooseShipId;
	}
	
	//军团View显示
	private void OpenSquadView()
	{
		if(_squadManage != null)
		{
			_squadManage.Open();
		}
	}
	
	void OpenSocialView()
	{
		SocialView socialView = NGUITools.AddChild( motherAnchor.gameObject, socialViewPrefab ).GetComponent <SocialView>();
		socialView.initSocialView(false,SocialView.InviteType.Unkonwn);
		socialView.pChatEvent += chatWith;
	}
	
	void OpenDepotView()
	{
		DepotView depotView = NGUITools.AddChild( motherAnchor.gameObject, depotViewPrefab ).GetComponent <DepotView>();
		depotView.initDepotView(this);
	}
	
	public void OpenItemStroe()
	{
		FastToolView fastToolView = NGUITools.AddChild( motherAnchor.gameObject, fastToolViewPrefab ).GetComponent <FastToolView>();
		int[] arr = {6};
		fastToolView.initFastToolView(arr);
		fastToolView.hideEvent += backToOriginal;
	}
	
	public void OpenNoticeView()
	{
		if (_noticeBoard != null)
		{
			_noticeBoard.SendMessage("ShowGrid", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void backToOriginal()
	{
	}
	
	/// <summary>
	/// Does nothing until showPlayerDetail has created the view.
	/// </summary>
	public void UpdatePlyaerInfoView()
	{
		if(_playerInfoView != null)
		{
			_playerInfoView.initPlayerInforView(true);
		}
	}
	
	//显示玩家信息界面
	void showPlayerDetail()
	{
		_playerInfoView = NGUITools.AddChild( motherAnchor.gameObject, playerInforViewPrefab ).GetComponent <PlayerInforView>();
		UpdatePlyaerInfoView();
		_playerInfoView.modifyNameEvent += rename;
		_playerInfoView.modifyPWEvent += rePW;
		_playerInfoView.changeAccountEvent += changeAccount;
		_playerInfoView.logoutEvent += Logout;
		_playerInfoView.registEvent += regist;
		_playerInfoView.expUpEvent += openEXPShop;
		_playerInfoView.moneyUpEvent += openMoneyShop;
		_playerInfoView.dimondUpEvent += OpenChargeView;
		_playerInfoView.clearPWEvent += ClearDranenexPW;
		
	}
	
	/// <summary>
	/// Only sends 6003 and shows the waiting indicator; callBack6003 loads the scene when the reply
	/// arrives, using the flag set here.
	/// </summary>
	void OpenShipRoom()
	{
		_bOpenShipRoom = true;
		Send6003();
		WSLoadWaiting.DoModal(-1);
	}
	
	//显示船舰信息界面
	void showShipDetail()
	{
		// Only negative ids are rejected, so an id of 0 goes on to OpenShipRoom.
		if(_curChooseShipId < 0)
		{
			WSMessageBox.DoModal(null,(int)WSMessageBoxTag.WSMessageBox_Tag_Null,Localization.instance.Get("Login_1005"),"not find ship id=="+_curChooseShipId,Localization.instance.Get("Sure"),null,false);
			return ;
		}
		
		OpenShipRoom();
	}
	
	/// <summary>
	/// Fills five button slots. 2v2 personal goes in slot 0, then personal, team, practice and
	/// squad in slots 1 to 4. The saved battle type marks its item chosen. If nothing matches,
	/// because the key is missing or holds a value not among the five, slot 0 is chosen by default.
	/// For example, a saved team id marks slot 2.
	/// </summary>
	private void InitChooseButton()
	{
		int lastChooseBattleType = -1;
		if (PlayerPrefs.HasKey("lastChooseBattleType")) 
		{
			lastChooseBattleType = PlayerPrefs.GetInt("lastChooseBattleType");
		}
		
		bool chooseTypeIsHave = false;
		
		UIChooseButtonItem[] buttonItems = new UIChooseButtonItem[5];
		
		//1 个人
		UIChooseButtonItem item = new UIChooseButtonItem();
		int personId = (int)BattleType.BATTLE_TYPE_SINGLE;
		item._id = personId.ToString();
		item._name = Localization.instance.Get("PersonalWar_Title");
		if(lastChooseBattleType == personId)
		{
			chooseTypeIsHave = true;
			item._isChoose = true;
		}else{item._isChoose = false;}
		buttonItems[1] = item;
		
		//2 团队
		item = new UIChooseButtonItem();
		int teamId = (int)BattleType.BATTLE_TYPE_TEAM;
		item._id = teamId.ToString();
		item._name = Localization.instance.Get("TeamWar_Title");
		if(lastChooseBattleType == teamId)
		{
			chooseTypeIsHave = true;
			item._isChoose = true;
		}else{item._isChoose = false;}
		buttonItems[2] = item;
		
		//3 练习
		item = new UIChooseButtonItem();
		int practiceId = (int)BattleType.BATTLE_TYPE_PRACTICE;
		item._id = practiceId.ToString();
		item._name = Localization.instance.Get("PractiseWar_Title");
		if(lastChooseBattleType == practiceId)
		{
			chooseTypeIsHave = true;
			item._isChoose = true;
		}else{item._isChoose = false;}
		buttonItems[3] = item;		
        
        //4 军团
		item = new UIChooseButtonItem();
		int squadId = (int)BattleType.BATTLE_TYPE_SQUAD;
		item._id = squadId.ToString();
		item._name = Localization.instance.Get("SquadWar_Title");
		if(lastChooseBattleType == squadId)
		{
			chooseTypeIsHave = true;
			item._isChoose = true;
		}else{item._isChoose = false;}
		buttonItems[4] = item;		
		
		//5 个人2V2
		item = new UIChooseButtonItem();
		int personId2 = (int)BattleType.BATTLE_TYPE_SINGLE2V2;
		item._id = personId2.ToString();
		item._name = Localization.instance.Get("PersonalWar2v2_Title");
		if(lastChooseBattleType == personId2)
		{
			chooseTypeIsHave = true;
			item._isChoose = true;
		}else{item._isChoose = false;}
		buttonItems[0] = item;	
		
		if(!chooseTypeIsHave)
		{
			//default
			buttonItems[0]._isChoose = true;
		}
		
		_chooseButtonController.Init(buttonItems,ChooseButtonCallback);
	}
	
	/// <summary>
	/// Ids are the decimal strings built in InitChooseButton. A null or empty id gives -1, which is
	/// not saved and which chooseNetGame ignores. Any other id is stored as the last battle type
	/// before the battle request is made.
	/// </summary>
	private void ChooseButtonCallback(string id)
	{
		int type = -1;
		if(!string.IsNullOrEmpty(id))
		{
			type = int.Parse(id);
		}
		if(type != -1){
			PlayerPrefs.SetInt("lastChooseBattleType", type);
		}	
		chooseNetGame((BattleType)type);
	}
}
