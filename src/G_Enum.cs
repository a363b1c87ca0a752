/*
 * Declares the game's shared enums for the store, ship room, rankings, battle flow, login, chat
 * channels, key actions, ship states and sounds. No logic lives here; what matters are the numeric
 * values. A member without an explicit value is one more than the member before it, so inserting
 * or reordering members shifts every later value. Several enums reserve -1 for a none state, and
 * some end with a COUNT-style member equal to the number of real entries before it.
 */
using UnityEngine;

public enum StoreItemBuyType{
	STORE_ITEM_BUY_MONEY,       //金币
	STORE_ITEM_BUY_DIMOND,      //钻石
	STORE_ITEM_BUY_MONEY_DIMOND,//金币和钻石
};

public enum StoreItemPromotionsType{
	STORE_ITEM_PROMOTIONS_NORMAL,
	STORE_ITEM_PROMOTIONS_SALE,  //-10%
	STORE_ITEM_PROMOTIONS_HOT,   //hot
	/// <summary>
	/// SALE_HOT is 3, which equals SALE (1) OR HOT (2) bitwise, although the enum has no Flags
	/// attribute.
	/// </summary>
	STORE_ITEM_PROMOTIONS_SALE_HOT,//-10% and hot
};

//港区界面所用Tab类型
public enum ShipRoomTabType{
	SHIPROOM_TABTYPE_NULL = -1,
	SHIPROOM_TABTYPE_OWN,
	SHIPROOM_TABTYPE_ALL,
	SHIPROOM_TABTYPE_SALE,
	SHIPROOM_TABTYPE_UNOWN,      //未拥有
	/// <summary>
	/// COUNT is 4, the number of tabs from OWN to UNOWN; NULL at -1 lies outside that range.
	/// </summary>
	SHIPROOM_TABTYPE_COUNT,
};

public enum ShipTwoType{
	SHIPTWOTYPE_NULL = -1,
	SHIPTWOTYPE_ALL     = 0,  //全部
	SHIPTWOTYPE_SCOTT   = 1,  //侦察艇
	SHIPTWOTYPE_DEFENSE = 2,  //防御
	SHIPTWOTYPE_UNSCOTT = 3,  //未发现
	SHIPTWOTYPE_ATTACK  = 4,  //进攻
};

public enum ShipQualityType{
	SHIPQUALITY_WHITE   = 0,  //白色
	SHIPQUALITY_GREEN   = 1,  //绿色
	SHIPQUALITY_BLUE    = 2,  //蓝色
	SHIPQUALITY_ORANGE  = 3,  //橙色
	/// <summary>
	/// Orange (3) sorts below purple (4) when qualities are compared by value.
	/// </summary>
	SHIPQUALITY_PURPLE  = 4,  //紫色
};

public enum RankCatalog{
	/// <summary>
	/// Catalog values start at 200, so they cannot double as zero-based indexes.
	/// </summary>
	All = 200,		// 200全部
	Ship = 201,		// 201战舰
	Sub = 202		// 202潜艇
}

public enum RankType{
	rtWar = 0,		// 战功榜
	rtSub = 1,		// 深潜榜
	rtTeam = 110,	// 组队排行榜
	/// <summary>
	/// Values are not contiguous (0, 1, 110, 119), and casting any other int gives an unnamed value
	/// rather than an error.
	/// </summary>
	rtPersonal = 119//单人排行榜
}

public enum RankSearchType{
	Myself,			// 自己
	ByRank,			// 按排名
	ByName,			// 按玩家名
	ByPage			// 按页
}

public enum SuperShipType // 战舰类型
{
	SUPERSHIP_TYPE_NORMAL,  // 普通船
	SUPERSHIP_TYPE_SUPER    // 超级船
}

public enum enumMusic {   //存放背景音乐
	/// <summary>
	/// Tracks are numbered 0 to 6 in declaration order.
	/// </summary>
	win,            //大厅主音乐
	lose,           //战斗主音乐
	shipyard,       //一个比较活泼的音乐（没啥用了）
	hot1,           //炎热海域音乐1
	hot2,           //湍急的海域音乐2
	ice1,           //冰冷海域BGM
	ice2,           //冻土海域BGM
}

public enum BattleType{
	BATTLE_TYPE_NULL = -1,
	BATTLE_TYPE_SINGLE = 0,
	BATTLE_TYPE_SINGLE2V2 = 1,
	BATTLE_TYPE_TEAM = 2,
	BATTLE_TYPE_SQUAD = 3,
	BATTLE_TYPE_PRACTICE = 4,
	/// <summary>
	/// COUNT is 5, one past PRACTICE, while NULL stays at -1.
	/// </summary>
	BATTLE_TYPE_COUNT = 5,
}

public enum BattleType5118
{
	Practice=0,
	PersonTeam,
	SquadArean
}

public enum APresonBattleType
{
	/// <summary>
	/// Only 22 and 44 are named; other ints cast to this type have no member name.
	/// </summary>
	APresonBattleType_2v2 = 22,
	APresonBattleType_4v4 = 44
}

//战斗结束状态类型
public enum WinType
{
	ShipAllDie=0,
	SubAllDie,
	Arrive,
	MerchAllDie,
}

//游戏状态类型
public enum GameStateType{
	/// <summary>
	/// NULL is -1, and the four real states take 0 to 3.
	/// </summary>
	GAME_STATE_TYPE_NULL = -1,
	GAME_STATE_TYPE_WAIT,        //服务器处理时间
	GAME_STATE_TYPE_OPERATE,     //玩家的操作时间
	GAME_STATE_TYPE_ANI,         //动画播放时间
	GAME_STATE_TYPE_END,         //战斗结束
};

public enum GameLoginType{
	GAME_LOGIN_TYPE_TEST,     //服务器网络测试
	GAME_LOGIN_TYPE_INIT,     //游戏刚进入时的初始化
	GAME_LOGIN_TYPE_LOGOUT,   //玩家退出登陆
	GAME_LOGIN_TYPE_SWITCH,   //玩家切换账户登陆
};

public enum DeviceType{
	phone,
	pad,
}

public enum PadCmd{
	cmdwait_5109,  //处理接收5109事件
	cmdwait_5110,  //处理接收5110事件
	cmdwait_5102,  //处理接收5102 进入时钟
	cmdprot_5109,  //发送5109事件，换船
	cmdprot_5110,  //发送5110事件，退出房间
}

public enum GameConnectType{
	GAME_CONNECT_TYPE_INIT,     //游戏刚进入时的初始化
	GAME_CONNECT_TYPE_RECONNECTION,   //断线重连
}

public enum NotifyType{
	None = 0,
	Invite = 1,
	Message = 2,
}

public enum DragPanelFunction{
	DRAGPANEL_FUNCTION_SQUADRANK,
	DRAGPANEL_FUNCTION_SQUAD,
	DRAGPANEL_FUNCTION_SOCIAL,
	DRAGPANEL_FUNCTION_DEPOT,
	DRAGPANEL_FUNCTION_SHIPSTORE,
	DRAGPANEL_FUNCTION_ITEMSTORE,
	DRAGPANEL_FUNCTION_RANK,
	DRAGPANEL_FUNCTION_SETTING,
	DRAGPANEL_FUNCTION_HELP,
	DRAGPANEL_FUNCTION_FEEDBACK,
	DRAGPANEL_FUNCTION_TOTURIAL,
	DRAGPANEL_FUNCTION_NOTICE,
	/// <summary>
	/// COUNT is 12, the number of panel functions declared before it.
	/// </summary>
	DRAGPANEL_FUNCTION_COUNT
}

public enum WSMessageBoxTag
{
	/// <summary>
	/// Null is -1, and the rest count up from RegisSuccess at 0 to Login_RecommendUpdate at 26, so
	/// adding a tag anywhere but the end renumbers every later tag.
	/// </summary>
	WSMessageBox_Tag_Null = -1,
	WSMessageBox_Tag_RegisSuccess,
	WSMessageBox_Tag_ModifSuccess,
	WSMessageBox_Tag_SureLogout,
	WSMessageBox_Tag_Propmt,
	WSMessageBox_Tag_ClearPWSure,
	WSMessageBox_Tag_NetDisconnection,
	WSMessageBox_Tag_QuitGame,
	WSMessageBox_Tag_NetUnreachability,
	WSMessageBox_Tag_ServerDisconnection,
	WSMessageBox_Tag_GameKickOut,
	WSMessageBox_Tag_TeamBattleRoom_KickPlayer,
	WSMessageBox_Tag_TeamBattleRoom_KickOutPlayerSure,
	WSMessageBox_Tag_TeamBattleRoom_SureExit,
	WSMessageBox_Tag_PracticeBattleRoom_KickPlayer,
	WSMessageBox_Tag_PracticeBattleRoom_KickOutPlayerSure,
	WSMessageBox_Tag_PracticeBattleRoom_SureExit,
	WSMessageBox_Tag_Squad_CancelDisbanding,
	WSMessageBox_Tag_Squad_ExitSquad,
	WSMessageBox_Tag_Squad_DisbandingSure,
	WSMessageBox_Tag_Squad_ExitSquadSure,
	WSMessageBox_Tag_Squad_KickOutSure,
	WSMessageBox_Tag_ShipRoom_BuyShip_Money,
	WSMessageBox_Tag_ShipRoom_BuyShip_Dimond,
	WSMessageBox_Tag_ShipRoom_BuyShip_MoneyDimond,
	WSMessageBox_Tag_GameGUI_ExitBattle,
	WSMessageBox_Tag_Login_ForceUpdate,
	WSMessageBox_Tag_Login_RecommendUpdate
}

//-----entChannelId 频道id
public enum enumChannelId{
	cWebSystem = 0,	// 网络系统消息
	cPrivate = 1,	// 私聊
	cTeam = 2,		// 队伍消息
	cRoom = 3,		// 房间
	cWorld = 4,		// 世界
	cSystem = 10,	// 本地系统消息
	cVoicePrivate = 11,	// 语音私聊
	cVoiceTeam = 12,	// 语音队伍消息
	cVoiceRoom = 13,	// 语音房间
	cVoiceWorld = 14,	// 语音世界
	/// <summary>
	/// cSystemBoard shares 0 with cWebSystem, so a stored 0 cannot tell them apart, and
	/// Enum.ToString on 0 may return either name.
	/// </summary>
	cSystemBoard = 0	// 系统公告 (网络系统消息)
}
public enum enumFindType {
	FINDTYPE_EYE = 0,
	FINDTYPE_SONAR = 1,
	FINDTYPE_BYSONAR = 2,
}
public enum enumFlagType {
	move=0,	    // 机动
	defence=1,	// 防御
	attack=2,	// 进攻
}
public enum enumKeyType {
	/// <summary>
	/// Null is -1, and the action keys run contiguously from 0 to 22.
	/// </summary>
	KeyType_Null=-1,
	KeyType_Move=0,
	KeyType_WGun=1,
	KeyType_Torpedo=2,
	KeyType_Float=3,
	KeyType_Dive=4,
	KeyType_Sonar=5,
	KeyType_UrgencyDive = 6,	//紧急下潜
	KeyType_Hold    = 7,		//定舵
	KeyType_SilenceMove = 8,	//静音移动
	KeyType_StopCar=9,		//急刹车
	KeyType_FindAre=10,		//搜寻他船所在扇区
	KeyType_Buoy=11,		//声波浮标
	KeyType_Stop=12,		//静止
	KeyType_FogBall = 13,       //烟雾弹
	KeyType_Mine = 14,          //水雷
	KeyType_DeepBomb100 = 15,   //深水炸弹
	KeyType_DeepBomb50 = 16,
	KeyType_SGun=17,		//强力炮
	KeyType_AddO2 = 18,		//补充氧气
	KeyType_Repair	= 19,		//维修
	KeyType_Cover   = 20,       //烟幕弹
	KeyType_Disturb = 21,		//干扰炮
	KeyType_DeepBombFake = 22	//深水炸弹(假)
}

//-----enumShipType
public enum enumShipType {
	SHIPTYPE_WARSHIP = 0,		//战舰
	SHIPTYPE_SUBMARINE = 1,		//潜艇
	SHIPTYPE_MERCHANTSHIP = 2,     //商船
}
public enum enumTorpedoAniType {
	Torpedo_Ani=0,
	Torpedo_Ani_1=1,
}
public enum enumSonarAniType {
	Sonar_Ani=0,
	Sonar_Ani_1=1,
}
public enum enumWGunAniType {
	WGun_Ani=0,
	WGun_Ani_1=1,
}

public enum enumToolType {
	unusable,
	doubleExp,
	doubleMoney,
	treasure,
	dockCard,
}
// 战船状态
public enum State{
	onWater=0,
	underWater=1,
	shallowDive=2,
	deepDive=3,
	/// <summary>
	/// stateNum is 4, the count of the states declared before it.
	/// </summary>
	stateNum=4, // 状态总数
}

// 声音文件
public enum enumSound{
	/// <summary>
	/// Values run contiguously from 0 to 52.
	/// </summary>
	warShipMove=0,
	warShipBreak=1,
	warShipWave=2,
	submarineMove=3,
	submarineDownMove=4,
	submarineO2Danger=5,
	submarineFloat=6,
	submarineDive=7,
	submarineBreak=8,
	wGunShoot=9,
	wGunBingo=10,
	wGunMiss=11,
	sGunShoot=12,
	sGunBingo=13,
	sGunMiss=14,
	deepBombShoot=15,
	deepBombDrop=16,
	deepBombBingo=17,
	deepBomb75Miss=18,
	deepBomb150Miss=19,
	torpedoShoot=20,
	torpedoBingo=21,
	torpedoMiss=22,
	mineSet=23,
	mineDrop=24,
	mineActive=25,
	mineExplode=26,
	mineDestroy=27,
	buoySet=28,
	buoyDrop=29,
	buoyActive=30,
	buoyDestroy=31,
	sonarSpread=32,
	/// <summary>
	/// These are 33 and 34, distinct from State.onWater (0) and State.underWater (1) despite the
	/// shared names.
	/// </summary>
	onWater =33,
	underWater =34,
	buttonClick=35,
	addFrame=36,
	cancelFrame=37,
	pannelOut=38,
	pannelBack=39,
	dropSign=40,
	operateTime=41,
	animateTime=42,
	timeCount=43,
	matchSuccess=44,
	disturbShoot=45,
	disturbBingo=46,
	repairSet = 47,
	repairDrop=48,
	repairActive=49,
	coverSet=50,
	submarineBreakInWater=51,
	submarineBreakInSeafloor=52
};

public enum QuitFlag // 电台指挥结束条件
{
	/// <summary>
	/// QF_Null is -1, and the seven flags after it take 0 to 6.
	/// </summary>
	QF_Null = -1,
	QF_LoginFinsh,       // 登录完成提示
	QF_Tutorial1,        // 港区完成提示）
	QF_Tutorial2,        // 操控潜艇完成提示
	QF_Tutorial3,        // 操纵战舰完成提示
	QF_TutorialPic,      // 加速减速显示完成提示
	QF_FirstBattle,      // 进入战斗3次完成提示
	QF_FinishBattle,     // 战斗完成提示4次
}

public enum Prot5892Result  // 5892结束类型
{
	AllConfirmed,  //全部确认  
	BackToPool,    //返回匹配池
	Stopped,       //停止匹配
	/// <summary>
	/// Accepted and Rejected are aliases of BackToPool (1) and Stopped (2), so the enum has only
	/// three distinct values, and a stored 1 reads back under either name.
	/// </summary>
	Accepted = BackToPool,  //自己已确认，他人拒绝：返回匹配池
	Rejected = Stopped      //自己拒绝：停止匹配
}

public enum PlayerGameState //战斗界面 玩家状态
{
	PLAYER_GAME_STATE_NOT_ONLINE,     //不在线
	PLAYER_GAME_STATE_ONLINE,         //在线
	PLAYER_GAME_STATE_COMBATING,      //战斗中
}
