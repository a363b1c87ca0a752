/*
 * Declares callback signatures and small listener interfaces shared by the UI, networking and
 * battle code, plus a few small enums. Nothing here runs. Each delegate only fixes the parameter
 * list a handler must match, and each interface lists what an implementer must supply. Changing a
 * signature therefore breaks every matching handler and caller at compile time.
 */
using UnityEngine;

//国家地区选择列表
public interface OWTableViewDelegate
{
    /// <summary>
    /// Implementers supply both the row count for a given UITable and a built cell for a given
    /// index, so the two answers must agree on how many rows exist.
    /// </summary>
    int numberOfCellInTableView(UITable table);
    OWTableViewCell configCellAtIndex(UITable table, int index);
};

public delegate void CellSelectedCallBack(int selfIndex);

public delegate void RequestDelegate();
public delegate void OnTipViewBack();
public delegate void OnTipViewListBack();
public delegate void OnTipViewSliderBack(int num);
//Help界面-选择的类型索引委托
public delegate void HelpViewChooseDeleg(int type);
//成就弹出委托
public delegate void ItemDelegate(NoticeItem item);
public delegate void ButtonEventDelegate();
public delegate void OnEventWithStr(string msg);
public delegate void OnEventWithNoArgs();
public delegate void OnEventWithInt(int msg);
public delegate void OnEventWithInt_Int(int msg, int msg2);
public delegate void OnEventWithInt_Bool(int msg, bool t_f);
public delegate void OnEventWithLong(long msg);

public delegate void OnEventWithFloat(float msg);
public delegate void followFun(long playerID);

//cam event
public delegate void OnEventWithBool(bool t_f);
public delegate void OnEventWithLong_String(long id, string name);

//WSFrameMgr event
public delegate void OnShowDelegate(string id, GameObject uiRoot);
public delegate void OnRemovedDelegate(string id);

public delegate void OnEventWithGameObject(GameObject go);

public delegate void OnEventWithJSONObject(JSONObject json);

public delegate void OnEventWithHTTP( int cmd, int resultType, string code, string msg);

//发射前匹配需要的事件
public interface IFrameListener  //frame 按钮监听
{
    void doCancel();

};

public delegate void OnMatchCanel(); //匹配界面按钮监听

//自定义弹出框事件监听
public delegate void WSMessageBoxDelegate(int userData, int btIndex);

public interface SocketClassListener{
	void receiveJSON(string jsonData);
};

//自定义弹出框类型相关 type
public enum TipType{
    /// <summary>
    /// Values are pinned at 0 and 1, so the numbers stay the same if the members are reordered.
    /// </summary>
    MessageWith1Button=0,
    MessageWith2Button=1,
};

public enum CompressionType{
	GZip = 0,
	BZip2 = 1,
	Zip = 2
};

//协议监听
public delegate void OnChangeShip();

public enum OpenScreenUserInfoType  //打开玩家信息类型
{
	OPEN_SCREENUSERINFO_TYPE_INIT,                 //默认情况
	OPEN_SCREENUSERINFO_TYPE_TUTORIAL_BACK,        //从教程打开玩家信息
	OPEN_SCREENUSERINFO_TYPE_SHIPROOM_BACK,        //从船坞玩家信息
	GAME_LOGIN_TYPE_LOGOUT_GAME_BACK,              //返回大厅
};

/// <summary>
/// Implicit numbering gives None 0, AspectFit 1, AspectFill 2 and Fill 3.
/// </summary>
public enum WSFullScreenMovieScalingMode{
	None,
	AspectFit,
	AspectFill,
	Fill
}
