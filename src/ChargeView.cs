/*
 * Shows the player's diamond count and a table of charge offers taken from
 * Game.getGame().chargeList, and serves as the data source for chargeTable. Awake loads the cell
 * prefab and registers this view as the table delegate, so initChargeView must run after Awake.
 * initChargeView stores the UserInfo, reloads the table and refreshes the diamond label. Each cell
 * gets setBuyIndex as its purchase callback, which looks the offer up by id and asks the stored
 * UserInfo to buy it. The percentage shown on each cell compares that offer with the unit price of
 * the first list entry.
 */
using UnityEngine;


/// <summary>
/// 充值界面
/// </summary>
public class ChargeView : UIViewBase, OWTableViewDelegate 
{
	/// <summary>
	/// 充值表视图
	/// </summary>
	public OWTableView chargeTable;
	/// <summary>
	/// 钻石数字显示界面
	/// </summary>
	public UILabel dimondNum;
	
	/// <summary>
	/// 充值元素预制体
	/// </summary>
	private GameObject chargeCellPrefab;
	/// <summary>
	/// 当前选中的充值元素索引
	/// </summary>
	private int currentIndex;
	
	/// <summary>
	/// Set by initChargeView and used by setBuyIndex, so it must be assigned before any cell can
	/// trigger a purchase.
	/// </summary>
	private UserInfo _userInfo;
	/// <summary>
	/// 用于通知外部的充值结束事件(编辑器指定)
	/// </summary>
	public event OnEventWithNoArgs closeEvent;

	private void Awake()
	{
		chargeCellPrefab = (GameObject)Resources.Load("UI/TableViewCells/ChargeCell");
		chargeTable.setDelegate(this);
	}
	
	/// <summary>
	/// 现实界面状态
	/// </summary>
	public void Show()
	{
		dimondNum.text = Game.getGame()._wsPlayerInfo._diamond.ToString();
	}
	
	public void initChargeView(UserInfo userInfo)
	{
		_userInfo = userInfo;
		transform.localPosition = new Vector3(0f, 0f, -600f);
		chargeTable.reloadData();
		Show();
	}
	
	/// <summary>
	/// 当某一个充值选项被选中后要执行的事件，传递给chargeCell的事件处理对象，由chargeCell回调执行
	/// </summary>
	/// <param name="rel">充值的真实标示</param>
	private void setBuyIndex(string rel)
	{
		// An id that GetChargeItem returns null for is ignored, and no purchase is started.
		ChargeItem t_chargeItem = Game.getGame().GetChargeItem(rel);
		if(t_chargeItem != null)
			_userInfo.BuyProduct(t_chargeItem._chargeId);
	}
	
	/// <summary>
	/// 退出当前界面传递时间给主界面Userinfo,为了前端表现结束而没有真实结束某种功能
	/// </summary>
	private void close()
	{
		if (closeEvent != null) 
		{
			closeEvent();	
		}
	}

	/// <summary>
	/// 关闭充值界面
	/// </summary>
	private void destroy()
	{
		Destroy(gameObject);
	}

	#region overWrite OWTableViewDelegate
	public int numberOfCellInTableView(UITable table)
	{
		if (Game.getGame().chargeList == null)
		{
			return 0;
		}
		return Game.getGame().chargeList.Count;
	}
	
	public OWTableViewCell configCellAtIndex(UITable table,int index)
	{
		GameObject go = NGUITools.AddChild(table.gameObject,chargeCellPrefab);
		ChargeCell celll = go.GetComponent<ChargeCell>();
		// An index past the list end still returns the instantiated cell, but the cell is left
		// unconfigured.
		if (index < Game.getGame().chargeList.Count)
		{
			ChargeItem chargeItem = Game.getGame().chargeList[index] as ChargeItem;
			float unitPrice = 0f;
			// Unit price comes only from entry 0, and a zero diamond count there leaves it at 0.
			// Example: entry 0 costs 100 for 50 diamonds, so the unit price is 2. An offer of 500
			// diamonds for 900 then passes 2*500-900 = 100 and the price 900 to countPercent.
			if (Game.getGame().chargeList[0]._diamondCount != 0)
				unitPrice = Game.getGame().chargeList[0]._price / Game.getGame().chargeList[0]._diamondCount;
			celll.initChargeCell(chargeItem._chargeId, setBuyIndex, 
				chargeItem._promotions, chargeItem._diamondCount,
			    UsefulMath.countPercent((unitPrice * chargeItem._diamondCount) - chargeItem._price, chargeItem._price), 
				chargeItem._price, chargeItem._imgId, chargeItem._priceLocale);
		}
			
		return celll;
	}
	#endregion
}
