/*
 * Shows a paged leaderboard for warship or submarine ranks, with lookups by rank number or by
 * name. Each action puts up a loading modal and sends a JSON request with cmd 5410, 5411 or 5412.
 * The replies come in through delegates registered in OnEnable and removed in OnDisable, and each
 * one runs updateRank, which copies the list and page numbers from the game's info5410 into the
 * table and then closes the modal. configCellAtIndex builds one RankCell per entry and, after a
 * rank lookup, scrolls to and selects the matching row. initRankView opens on the warship tab.
 */
using UnityEngine;
using System.Collections;

public class RankView : UIViewBase, OWTableViewDelegate {
	public GameObject shipPart;//军舰选择列表
	public OWTableView rankTable;
	public UISprite warTab;	//军舰标签
	public UISprite subTab;	//潜艇标签
	public UILabel pageLabel;	//目前的页数
	public UIImageButton lastBtn;	//上一页按钮
	public UIImageButton nextBtn;	//下一页按钮
	public GameObject closeBtn;	//关闭按钮
	public UILabel emptyLabel;	//无排行数据提示
	
	
	
	/// <summary>
	/// Only 2 and 3 change rankType; chooseRankType does nothing specific for 0 and 1.
	/// </summary>
	private int rankTab;	//排行榜类型，0士官衔，1尉官衔，2舰长,3潜艇长
	private RankType rankType;	//排行榜类型，舰长或潜艇长
	/// <summary>
	/// Pages are 1-based; updateRank overwrites this with the page number the server reports.
	/// </summary>
	private int currentPage = 1;	//当前页数
	private int totalPage = 1;	//总页数
	private int currentIndex;	//当前选中cell的index

	private ArrayList rankArray;	//排行榜数据
	/// <summary>
	/// Entries asked for per request and used for the scroll position in configCellAtIndex;
	/// send5412 sets it to 20, the other requests to 15.
	/// </summary>
	private int numPerPage = 15;	//每页显示个数
	/// <summary>
	/// -1 means no row to highlight; send5411 sets it, and configCellAtIndex clears it once the
	/// matching row is selected.
	/// </summary>
	private long searchRankNum = -1;	//需要查找的名次
	
	private GameObject rankCellPrefab;
	private GameObject tipViewPrefab;
	private GameObject tipViewInputPrefab;
	
	public event OnEventWithNoArgs closeEvent;
	
	void Awake ()
	{
		rankCellPrefab = (GameObject)Resources.Load ("UI/TableViewCells/RankCell");
		tipViewPrefab = (GameObject)Resources.Load ("UI/Tips/TipView");
		tipViewInputPrefab = (GameObject)Resources.Load ("UI/Tips/TipViewInput");
	}
	
	void OnEnable ()
	{
		// Replies only reach this view while it is enabled, since OnDisable cancels these same
		// three delegates.
		Game.getGame ().setDelegate (5410, callBack5410); //注册专用委托
		Game.getGame ().setDelegate (5411, callBack5411); //注册专用委托
		Game.getGame ().setDelegate (5412, callBack5412); //注册专用委托
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		Game.getGame ().cancelDelegate (5410, callBack5410);
		Game.getGame ().cancelDelegate (5411, callBack5411);
		Game.getGame ().cancelDelegate (5412, callBack5412);
	}
	
	//初始化排行榜界面
	public void initRankView ()
	{
		emptyLabel.gameObject.active = false;
		// "2" selects the warship tab.
		chooseRankType ("2");	//初始化显示舰长排行榜
		//移至底层显示
		transform.localPosition = new Vector3 (0, 0, -300f);
	}
	
	//自动关闭界面
	public void autoClose ()
	{
		// Fakes a click on the close button so its own handlers run; no error if nothing receives
		// it.
		closeBtn.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	
	//选择排行榜类型
	private void chooseRankType (string type)
	{
		// The modal stays up until one of the reply callbacks closes it.
		WSLoadWaiting.DoModal (-1);
		
		rankTab = int.Parse (type);
		// Tabs 0 and 1 leave rankType and the tab sprites as they were but still reset the page
		// and send a request.
		if (rankTab == 0) {		//士官衔
		} else if (rankTab == 1) {	//尉官衔
		} else if (rankTab == 2) {	//军舰
			shipPart.SetActiveRecursively (true);
			warTab.spriteName = "Button_TabL2";
			subTab.spriteName = "Button_TabR1";
			rankType = RankType.rtWar;
		} else if (rankTab == 3) { //潜艇
			shipPart.SetActiveRecursively (true);
			warTab.spriteName = "Button_TabL1";
			subTab.spriteName = "Button_TabR2";
			rankType = RankType.rtSub;
		}
		warTab.MakePixelPerfect ();
		subTab.MakePixelPerfect ();
		currentPage = 1; //页数从1开始计算
		send5410 ();
	}
	
	//刷新排行榜数据
	private void updateRank ()
	{
		// All three callbacks read info5410, so page numbers after a rank or name lookup also come
		// from it.
		rankArray = Game.getGame ().info5410._rankList;
		totalPage = Game.getGame ().info5410._totalPage;
		currentPage = Game.getGame ().info5410._currentPage;
		//第一页则不能再向上
		if (currentPage <= 1) {
			setHasLast (false);
		} else {
			setHasLast (true);
		}
		//最后一页则不能再向下
		if (currentPage >= totalPage) {
			setHasNext (false);
		} else {
			setHasNext (true);
		}
		// 判断是否有排行数据
		if (Game.getGame ().info5410._count != 0) {
			emptyLabel.gameObject.active = false;	//不设置该值会导致ck时出现残影
			rankTable.gameObject.SetActiveRecursively (true);
			rankTable.setDelegate (this);
			rankTable.reloadData ();
		} else {
			emptyLabel.gameObject.active = true;
			rankTable.gameObject.SetActiveRecursively (false);
		}
		// e.g. page 2 of 5 shows the localized word followed by ":2/5".
		pageLabel.text = Localization.instance.Get ("Rank_Page") + ":" + currentPage + "/" + totalPage;
	}
	
	//上一页
	private void lastPage ()
	{
		// At page 1 it clamps and sends nothing; otherwise the arrows are set ahead of the reply,
		// and updateRank resets them from the server's page numbers.
		currentPage--;
		if (currentPage < 1) {
			currentPage = 1;
		} else {
			//第一页则不能再向上
			if (currentPage == 1) {
				setHasLast (false);
			}
			//不是最后一页则可以向下
			setHasNext (true);
			
			WSLoadWaiting.DoModal (-1);
			send5410 ();
		}
	}
	//下一页
	private void nextPage ()
	{
		currentPage++;
		// Going past totalPage clamps back and sends no request.
		if (currentPage > totalPage) { //currentPage可能加至一个错误值
			currentPage = totalPage;
		} else {
			//最后一页则不能再向下
			if (currentPage == totalPage) {
				setHasNext (false);
			}
			//不是第一页则可以向上
			setHasLast (true);
			
			WSLoadWaiting.DoModal (-1);
			send5410 ();
		}
	}	
	
	//设置上一页按钮是否可点击
	private void setHasLast (bool has)
	{
		// Disabling UIButtonMessage keeps clicks from reaching lastPage; the sprite names set the
		// look for all three button states and the child image.
		UIButtonMessage message = lastBtn.GetComponent<UIButtonMessage> ();
		if (has) {
			lastBtn.normalSprite = "Button_Last1";
			lastBtn.hoverSprite = "Button_Last2";
			lastBtn.pressedSprite = "Button_Last2";
					
			UISprite lastBtnImage = lastBtn.GetComponentInChildren<UISprite> ();
			if (lastBtnImage != null) {
				lastBtnImage.spriteName = "Button_Last1";
			}
			
			if (message != null) {
				message.enabled = true;
			}
		} else {
			lastBtn.normalSprite = "Button_LastGrey";
			lastBtn.hoverSprite = "Button_LastGrey";
			lastBtn.pressedSprite = "Button_LastGrey";
			
			UISprite lastBtnImage = lastBtn.GetComponentInChildren<UISprite> ();
			if (lastBtnImage != null) {
				lastBtnImage.spriteName = "Button_LastGrey";
			}
			
			if (message != null) {
				message.enabled = false;
			}
		}
	}
	//设置下一页按钮是否可点击
	private void setHasNext (bool has)
	{
		// Same as setHasLast, for the next-page button.
		UIButtonMessage message = nextBtn.GetComponent<UIButtonMessage> ();
		if (has) {
			nextBtn.normalSprite = "Button_Next1";
			nextBtn.hoverSprite = "Button_Next2";
			nextBtn.pressedSprite = "Button_Next2";
			
			UISprite nextBtnImage = nextBtn.GetComponentInChildren<UISprite> ();
			if (nextBtnImage != null) {
				nextBtnImage.spriteName = "Button_Next1";
			}
			if (message != null) {
				message.enabled = true;
			}
		} else {
			nextBtn.normalSprite = "Button_NextGrey";
			nextBtn.hoverSprite = "Button_NextGrey";
			nextBtn.pressedSprite = "Button_NextGrey";
			
			UISprite nextBtnImage = nextBtn.GetComponentInChildren<UISprite> ();
			if (nextBtnImage != null) {
				nextBtnImage.spriteName = "Button_NextGrey";
			}
			if (message != null) {
				message.enabled = false;
			}
		}
	}
	
	//查询我的名次
	private void myRank ()
	{
		// Own rank for the current tab comes from info5200; a value of 0 or less, which includes
		// tabs 0 and 1, shows the not-ranked tip.
		long myRank = 0;
		if (rankTab == 2) { //战舰
			myRank = Game.getGame ().info5200._wRank;
		} else if (rankTab == 3) { //潜艇
			myRank = Game.getGame ().info5200._sRank;
		}
		if (myRank > 0) {
			WSLoadWaiting.DoModal (-1);
			send5411 (myRank);
		} else {	//未入榜
			TipView tipView = NGUITools.AddChild (transform.parent.gameObject, tipViewPrefab).GetComponent<TipView> ();
			tipView.initTipView (TipType.MessageWith1Button, Localization.instance.Get ("Public_Tip"), 
				Localization.instance.Get ("Rank_NotIn"), Localization.instance.Get ("Public_Sure"), string.Empty);
		}
	}
	
	//查询对应名次的人
	private void searchRank ()
	{
		// Opens a numeric input box; confirming calls startSearchRank with the text typed in.
		TipViewInput tipView = NGUITools.AddChild (transform.parent.gameObject, tipViewInputPrefab).GetComponent<TipViewInput> ();
		tipView.initTipView (Localization.instance.Get ("Public_Cancel"),	//左按钮
			Localization.instance.Get ("Public_Sure"), 					//右按钮
			4, 															//输入框个数
			UIInput.KeyboardType.NumberPad, 							//输入框键盘类型
			string.Empty,												//最大行的信息
			Localization.instance.Get ("Rank_EnterRank"), 				//提示信息
			int.MaxValue, 												//限制数值
			false, 
			string.Empty);
		tipView.sureEvent += startSearchRank;
	}
	
	//查询对应名字的人
	private void searchName ()
	{
		// Opens a text input box limited to 20 characters; confirming calls startSearchName.
		TipViewInput tipView = NGUITools.AddChild (transform.parent.gameObject, tipViewInputPrefab).GetComponent<TipViewInput> ();
		tipView.initTipView (Localization.instance.Get ("Public_Cancel"),	//左按钮
			Localization.instance.Get ("Public_Sure"), 					//右按钮
			8,	                                                    	//输入框个数
			UIInput.KeyboardType.Default, 								//输入框键盘类型
			string.Empty,											    //最大行的信息
			Localization.instance.Get ("Rank_EnterName"), 				//提示信息
			20, 														//字数限制
			true, 
			string.Empty);
		tipView.sureEvent += startSearchName;
	}
	
	//发送协议
	private void send5410 ()
	{
		numPerPage = 15;
		JSONObject json=new JSONObject(JSONObject.Type.OBJECT);
			json.AddField("cmd",5410);
			json.AddField("rankType",(int)rankType);
			json.AddField("itemCount",numPerPage);
			json.AddField("currPage",currentPage);
			
		// No callback is passed; the reply arrives through the 5410 delegate set in OnEnable.
		Game.getGame().getRequest().SendGet(json, null);
	}
	//按名次查询
	private void send5411 (long rankNum)
	{
		numPerPage = 15;
		JSONObject json=new JSONObject(JSONObject.Type.OBJECT);
			json.AddField("cmd",5411);
			json.AddField("rankType",(int)rankType);
			json.AddField("itemCount",numPerPage);
			json.AddField("seachRank",rankNum);
			
		Game.getGame().getRequest().SendGet(json, null);
		
		// Kept so configCellAtIndex can find and select this rank when the reply's list is built.
		searchRankNum = rankNum;
	}
	//按名字查询
	private void send5412 (string name)
	{
		// Name lookups ask for 20 entries, and the scroll position math in configCellAtIndex uses
		// this value.
		numPerPage = 20;
		JSONObject json=new JSONObject(JSONObject.Type.OBJECT);
			json.AddField("cmd",5412);
			json.AddField("rankType",(int)rankType);
			json.AddField("itemCount",numPerPage);
			json.AddField("seachName",name);
			
		Game.getGame().getRequest().SendGet(json, null);
	}	
	
	//开始查询对应名次
	void startSearchRank (string rank)
	{
		long rankNum;
		// Text that does not parse as a number is dropped with no modal and no request.
		if (!long.TryParse (rank, out rankNum)) {	//字符串转数值
			return;
		}
		WSLoadWaiting.DoModal (-1);
		send5411 (rankNum);
	}
	//开始查询对应名字
	void startSearchName (string name)
	{
		// Empty names are dropped without sending.
		if (name.Length == 0) {	//防无内容的查询
			return;
		}
		WSLoadWaiting.DoModal (-1);
		send5412 (name);
	}
	
	//关闭界面
	private void close ()
	{
		// Closing is left to whoever subscribes to closeEvent; nothing happens when no one has.
		if (null != closeEvent) {
			closeEvent ();
		}
	}
	
	private void destroy ()
	{		
		Destroy (gameObject);
	}
	
	#region Game.cs的排行榜委托
	
	private void callBack5410 ()
	{
		updateRank ();
		WSLoadWaiting.Close ();
	}
	
	private void callBack5411 ()
	{
		updateRank ();
		WSLoadWaiting.Close ();
	}
	
	private void callBack5412 ()
	{
		updateRank ();
		WSLoadWaiting.Close ();
	}
	
	
	#endregion
	
	#region OWTableViewDelegate 
	
	public int numberOfCellInTableView (UITable table)
	{
		if (rankArray == null) {
			return 0;
		} else {
			return rankArray.Count;	
		}
	}
	
	public OWTableViewCell configCellAtIndex (UITable table, int index)
	{
		sProt5410Item item = (sProt5410Item)rankArray [index];
		
		RankCell cell = NGUITools.AddChild (table.gameObject, rankCellPrefab).GetComponent<RankCell> ();
		cell.configRankCell (item, rankType);
		// Selecting a row calls hideOthers so that only one row stays marked.
		cell.chooseEvent += hideOthers;
		
		// Scrolls to index / numPerPage, e.g. index 6 of 15 gives 0.4, while the last slot (index
		// 14 of 15) scrolls to 1. The row is then selected and the target cleared so later reloads
		// do not select it again.
		if (searchRankNum != -1 && item._rank == searchRankNum) {
			
			if (index + 1 == numPerPage) { //到达底部
				rankTable.setScroll (1, true);
			} else {
				rankTable.setScroll ((float)index / numPerPage, true);
			}
			
			cell.setChoose (true);
			searchRankNum = -1;
		}
		
		return cell;
	}
	
	#endregion
	
	//隐藏其他cell的已选中框
	private void hideOthers (int index)
	{
		// Stores the chosen index and deselects every other cell the table holds.
		currentIndex = index;
		var cells = rankTable.getCells ();
		foreach (RankCell cell in cells) {
			if (cell.index != index) {
				cell.setChoose (false);
			}
		}
	}	
}
