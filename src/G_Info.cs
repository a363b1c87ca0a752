/*
 * Plain value structs named by protocol number, plus store and purchase results and a few UI
 * records. They carry no behaviour; other code fills the fields and reads them back. Nested
 * collections are untyped ArrayList fields, so nothing checks the element type and readers must
 * cast each element. Because these are structs, copying one copies the ArrayList reference, and
 * both copies then share one list. A default-constructed instance has zero numbers and null
 * strings and lists.
 */
using UnityEngine;
using System.Collections;

public struct functionButton{
	public string _name;
	public string _iconName;
};  //自定义 函数 按钮图片结构体

public struct sProt1000{ // 获取图片请求URL 返回结果
	public string _url;      // 图片请求url

	public string _client;   // 船数据更新版本号
};

public struct XYline{
	public double A;
	public double B;
	public double C;
}

/// <summary>
/// _roomNum is a separate field, and nothing here ties it to _roomList.Count, so code that fills
/// one must keep the other in step.
/// </summary>
public struct sProt5100
{
	public int _currentPage;
	public int _allPage;
	public int _roomNum;
    public ArrayList _roomList;
}

public struct sProt5100List
{
	public long _roomID;
	/// <summary>
	/// _hasPassword is a byte rather than a bool, so readers compare it numerically.
	/// </summary>
	public byte _hasPassword;
	public int _num;
	/// <summary>
	/// _num and _maxNum are independent ints; nothing here keeps _num at or below _maxNum.
	/// </summary>
	public int _maxNum;
}

public struct sProt5101
{
	public long _roomID;
	public byte _hasPassword;
	public int _roomCount;
	public int _playerSize;
	public byte _enterStat;
    public ArrayList _playList;
}

public struct sProt5101List
{
	public long _playId;
	public int _order;
}

public struct sProt5102
{
	public long _roomID;
	public byte _mapID;
	public int _roomCount;
	public int _playerSize;
	public byte _enterStat;
	public long _mainPlayerId;
    public ArrayList _playList;
}

public struct sProt5102List
{
	public long _playId;
	public byte _prepareState;
	public int _order;
}

public struct sProt5103
{
	public long _roomID;
	public int _roomCount;
	public int _playerSize;
	public byte _enterStat;
    public ArrayList _playList;
}

public struct sProt5103List
{
	public long _playId;
	public int _order;
}

public struct sProt5104ArmList
{
	public int _armId;
	public int _specialType;
	public int _order;
	public int _count;
}

public struct sProt5104List
{
	public long _playId;
	public int _shipId;
	public int _campId;
	public float _x;
	public float _y;
	public int _shipHP;
    public ArrayList _armList;
};



public struct sProt5105
{
	/// <summary>
	/// _Keynum is a separate count, and nothing ties it to _KeyframeList.Count.
	/// </summary>
	public long _counterpartId;
	public int _Keynum;
    public ArrayList _KeyframeList;
}

/// <summary>
/// _pointNum likewise stands apart from _RoadPoints, and _keyType is a plain int, so no enum range
/// applies when it is set.
/// </summary>
public struct sProt5105Keyframe
{
	public int _keyType;
	public float _pointX;
	public float _pointY;
	public int _curshipstate;
	public float _moveV;
	public int _pointNum;
    public ArrayList _RoadPoints;
	public int _state;
	public float _targetX;
	public float _targetY;
}



/// <summary>
/// Extra properties come as three fixed name and value pairs, so a fourth would need new fields
/// here; _shipStateNum is also kept apart from _shipStateList.
/// </summary>
public struct sProt5109List
{
	public int _shipID;
	public string _shipName;
	public int _shipType;
	public int _superShipType;
	public int _shipQualityType;
	public int _shipMaxHP;
	public int _shipMaxOP;
	public float _shipRadius;
	public int _shipKeyNum;
	public int _shipSkillNum;
	public int _shipModelId;
	public int _shipStateNum;
	public int _shipSellPrice;
	public int _shipNeedLevel;
	public int _armor;	
	public int _sunderArmor;	
	public int _fatalProbability;	
	public int _structure;
	public int _shipTwoType;
	public string _propertyName;
	public int _propertyVale;
	public string _propertyName1;
	public int _propertyVale1;
	public string _propertyName2;
	public int _propertyVale2;
    public ArrayList _shipStateList;
};

    public struct sProt5109StateList
    {
        public int _shipStateType;
        public string _shipStateName;
        /// <summary>
        /// Times, speeds and ranges are floats, while hit, hedge and defence values are ints.
        /// </summary>
        public float _shipStateWhellTime;
        public float _shipStateMoveSpeed;
        public int _shipStateHit;
        public int _shipStateHedge;
        public float _shipBasalScope;
        public float _shipScope;
        public float _shipStateSonarRadius;
        public int _shipOpValue;
        public int _shipStateDefence;
        public ArrayList _shipStateArms;
    };

public struct sProt5111
{
    public ArrayList _mapList;
}

/// <summary>
/// _type is held apart from _barrierId, and the Round fields give a separate X, Y and R set beside
/// the main _barrierX and _barrierY.
/// </summary>
public struct sProt5111Barrier
{
	public int _type;
	public int _barrierId;
	public string _barrierName;
	public float _barrierX;
	public float _barrierY;
	public float _barrierAngle;
	public float _barrierScale;
	public float _barrierRoundX;
	public float _barrierRoundY;
	public float _barrierRoundR;
	public int _barrierImgId;
}

public struct sProt5118Item
{
    public int _type;
    public int _merLeft;
    public int _merLeftExp;
    public int _merDied;
    public int _kill;
    public string _result;
    public int _leftPlayer;
    public ArrayList _playList;
}

/// <summary>
/// _bExpx2, _bMoneyx2, _online and _alive are ints, not bools.
/// </summary>
public struct sProt5118PlayItem
{
    public long _playerId;
    public int _armId;
    public int _beforeLevel;
    public int _beforeExp;
    public int _camp;
    public int _coin;
    public int _exp;
    public string _nickName;
    public int _online;
    public int _alive;
    public int _bExpx2;
    public int _bMoneyx2;
    public int _hurt;
    public int _durable;
    public int _spy;
    public int _attack;
    public int _level;
};

/// <summary>
/// Unlike the play items, _isWinner here is a real bool.
/// </summary>
public struct sProt5118Squad
{
    public int _squadId;
    public string _squadName;
    public int _squadRank;
    public bool _isWinner;
    public int _squalLevelAdd;
    public int _squadLevel;
};

/// <summary>
/// _size is kept apart from _levels.Count.
/// </summary>
public struct sProt5119
{
    public int _size;
    public ArrayList _levels;
}

public struct sProt5119Item
{
    public int _level;
    public int _exp;
}

public struct sProt5120
{
	public int _cdTime;
	public ArrayList _flagsList;
}
public struct sProt5120Item
{
	public int _flagId;
	public int _flagType;
}

/// <summary>
/// _moneyDeadline and _expDeadline are kept as strings, so any time comparison needs parsing first;
/// _isHaveSquad is an int flag beside _squadId.
/// </summary>
public struct sProt5200
{
	public string _nickname;        //昵称 （后续有作改变）
	public int _headImageId;        //头像
	public int _reputation;         //声望
	
	public int _money;              //货币
	public int _gem;                //钻石/星星
	
	public int _battleCount;        //战斗总次数
	public int _winCount;           //胜利总次数
	public int _escapeCount;        //逃跑次数
	public int _destroyerBattleCount;//战舰出战次数
	public int _destroyerWinCount;   //战舰胜利次数
	public int _submarineBattleCount;//潜艇出战次数
	public int _submarineWinCount;   //潜艇胜利次数
	
	public int _empiricalCount;     //经验次数
	public int _empirical;          //经验
	public int _level;              //等级
	public int _leagueId;           //联盟身份（非玩家头衔）
	public string _leagueName;        //联盟名
	
	public string _moneyDeadline;      //金币益处结束时间
	public string _expDeadline;        //经验益处结束时间
	
	public long _wRank;             //作战船百分比排名
	public long _sRank;             //潜艇百分比排名
	
	public int _isHaveSquad;		//是否有自己的小队
	public int _squadId;			//自己小队的id
};

public struct sProt5202
{
     public ArrayList _equipnentList;
}

public struct sProt5202List
{
	public int _equipnentId;
	public int _armId;
	public string _name;
	/// <summary>
	/// _price and _gemPrice are separate ints, so an item can carry both prices at once.
	/// </summary>
	public int _price;
	public int _gemPrice;
	public byte _type;
	public string _des;
    public ArrayList _relyList;
}

public struct sProt5203
{
	public ArrayList _equipnentList;
}

public struct sProt5203List
{
	public int _equipnentId;
	public int _state;//(0、不显示 1、可以兑换 2、已经兑换)
}

public struct sProt5531PaySkillItem
{
     public int _skillId;
     public int _userNum;
}

public struct sProt5531CdSkillItem
{
    public int _skillId;
    public int _cdSurplusKey;
}


//=========================================================================
// 战队五子棋服务端发送指令获得玩家状态
public struct sProt5800
{
	public string _msg;
	public int _state;
}

/// <summary>
/// Here _roomId is an int and _shipType a byte, while sProt5831 uses a long room id and an int ship
/// type, so copying values from sProt5831 into this struct needs explicit casts.
/// </summary>
public struct sProt5803
{
	public int _roomId;	
	public long _playerId;
	public string _nickName;
	public byte _shipType;
	public int _shipId;
	public int _level;	
}

public struct sProt5804Item
{
	public long _playId;
	public int _shipId;
}

public struct sProt5805
{
	public int _mapId;	
}

public struct sProt5806Item
{
	public long _playId;
	public int _prepare;
}

public struct sProt5814
{
    public int _roomId;
    public string _msg;
}

public struct sProt5815
{
    public int _roomId;
}

public struct sProt5816
{
    public int _roomId;
}


//=========================================================================
// 五子棋实际信息
public struct sProt5831
{
    public long _roomId;
	public long _playerId;
	public string _nickName;
	public int _shipType;
	public int _shipId;
	public int _level;	
}

public struct sProt5833Item
{
	public long _playId;
	public int _shipId;
}

public struct sProt5834
{
	public int _mapId;	
}

public struct sProt5835Item
{
	public long _playId;
	public int _prepare;
}

/// <summary>
/// Unlike sProt5803 and sProt5831, this struct carries the leader id and map id together with one
/// player's own fields.
/// </summary>
public struct sProt5853
{
	public int _roomId;	
	public long _leaderId;	
	public int _mapId;	
	public long _playerId;
	public string _nickName;
	public int _shipId;
	public int _shipType;
	public int _prepare;
	public int _level;	
}

public struct sProt5854Item
{
	public long _playId;
	public int _shipId;
}

public struct sProt5855
{
	public int _mapId;	
}

public struct sProt5856Item
{
	public long _playId;
	public int _prepare;
}

public struct sProt5864
{
    public int _roomId;
    public string _msg;
}

public struct sProt5865
{
    public int _roomId;
}

public struct sProt5866
{
    public int _roomId;
}

/// <summary>
/// _warShipList and _submarineList carry no count fields, so their sizes come from the lists
/// themselves.
/// </summary>
public struct sProt5890
{
	public long _timeLeft;
    public ArrayList _warShipList;
    public ArrayList _submarineList;
}

/// <summary>
/// _defaultMedalId is stored separately from _medalList, and nothing here ensures it names a medal
/// in that list.
/// </summary>
public struct sProt5890Item
{
	public long _playerId;
	public int _avatar;
	public string _nickName;
	public int _level;
	public int _armId;
    public ArrayList _medalList;
	public int _defaultMedalId;
}

public struct sProt5890Medal
{
	public int _medalId;
	public long _givingTime;
}

public struct sProt5891Item
{
	public long _playerId;
	public int _state;
}

/// <summary>
/// The only enum-typed field among these structs; because Accepted and Rejected alias BackToPool
/// and Stopped, _result reads back as one of three values.
/// </summary>
public struct sProt5892
{
	public Prot5892Result _result;	
	public long _timeLeft;
}

public struct sProt5900ShipItem
{
    public long _playerId;
    public int _shipId;
    public string _nickName;
    public int _level;
    public int _winCount;
    public int _battleCount;
}

public struct sProt5901
{
    public int _time;
}

public struct sProt6000
{
    public int _type;
    public string _message;
    public ArrayList _treasure;
};

public struct sProt6002
{
    public int _result;
    public string _message;
    public int _dimond;
    public int _money;
};

public struct sProt6004
{
    public string _message;
    public int _dimond;	//钻石
    public int _money;	//金币
}

public struct sProt6005
{
    public string _message;
}

public struct sProt6100
{
    public ArrayList _itemList;
}

/// <summary>
/// _itemId is an int here but a string in sProt6101, so comparing the two ids needs a conversion.
/// </summary>
public struct sProt6100Item
{
    public int _itemId;    //商品Id
    public string _itemName;  //商品名
   public float _price;    //钻石价格（后续修改名）-代表收费金额
    public string _name;    //显示的钻石数量
    public int _promotions;//折扣类型
   public int _diamondCount;//金币数量
    public string _description;//商品介绍
    public int _order;//顺序
    public string _imgId;	//图片地址
}

public struct sProt6101
{
    public int _payResult;
    public string _itemId;	//商品ID
    public int _gem;		//钻石数量
    public int _retain;		//其他货币数量
    public string _msg;		//消息
}

/// <summary>
/// Every field is a string, including the price, so any numeric work on it needs parsing.
/// </summary>
public struct SKProduct
{
    public string _productIdentifier;	//商品ID
    public string _localizedDescription;//本地化描述
    public string _localizedTitle;		//本地化标题
    public string _price;				//本地价格（$、￥）已经转到string里面
    public string _priceLocale;			//地区代码（国家代码）
};
