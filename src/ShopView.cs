/*
 * Item shop. loadGoods filters the cached 6001 goods by type, sorts them by order and selects the
 * first one. reloadList draws the list and the selected item's details. buy checks the player's
 * balance, then sends one 6002 purchase and waits for callBack6002. callBack5201 redraws the list,
 * and both callbacks are registered only while the view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

//道具商城：商品来自 6001，购买用 6002
public class ShopView : UIViewBase
{
	public UILabel titleLabel;
	public UILabel listLabel;		//商品列表，每行一件，选中行前有 ">"
	public UISprite itemIcon;		//选中商品图标
	public UILabel detailLabel;		//选中商品说明、价格、已有数量
	public UILabel moneyLabel;
	public UILabel dimondLabel;

	protected UserInfo userInfo;
	protected List<sProt6001Item> goods = new List<sProt6001Item>();
	protected int selected = -1;
	/// <summary>
	/// True from sending a purchase until its 6002 reply. It blocks a second purchase and lets
	/// replies not started here be ignored.
	/// </summary>
	private bool isBuying;

	protected virtual void OnEnable()
	{
		Game.getGame().setDelegate(6002, callBack6002);
		Game.getGame().setDelegate(5201, callBack5201);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(6002, callBack6002);
		Game.getGame().cancelDelegate(5201, callBack5201);
	}

	public void initShopView(UserInfo info)
	{
		userInfo = info;
		loadGoods(null);
	}

	//取商城中的商品（kinds 为空则取全部大厅商品），按 order 排序
	protected void loadGoods(int[] kinds)
	{
		titleLabel.text = Localization.instance.Get("Shop_Title");
		goods.Clear();
		sProt6001 shop = Game.getGame().info6001;
		if (shop != null && shop._goods != null)
		{
			foreach (sProt6001Item item in shop._goods)
			{
				// A null kinds array accepts every item; otherwise the item's type must appear in
				// it.
				if (kinds == null || System.Array.IndexOf(kinds, item._goodsType) >= 0)
					goods.Add(item);
			}
		}
		goods.Sort(delegate(sProt6001Item a, sProt6001Item b) { return a._order.CompareTo(b._order); });
		// -1 means nothing is selected, as when the shop is empty.
		selected = goods.Count > 0 ? 0 : -1;
		transform.localPosition = new Vector3(0f, 0f, -300f);
		reloadList();
		Show();
	}

	//刷新金钱与钻石
	public void Show()
	{
		WSPlayerInfo info = Game.getGame()._wsPlayerInfo;
		moneyLabel.text = info._money.ToString();
		dimondLabel.text = info._diamond.ToString();
		reloadList();
	}

	//选中第 index 件商品（从 0 起）
	public void select(string index)
	{
		int i;
		// Indices outside the goods list leave the selection unchanged.
		if (int.TryParse(index, out i) && i >= 0 && i < goods.Count)
		{
			selected = i;
			reloadList();
		}
	}

	//sellType 0 金钱, 1 钻石, 2 两者皆可
	private string priceText(sProt6001Item item)
	{
		// Items payable either way show one price with both currency names.
		if (item._sellType == 2)
			return item._truePrice + " " + Localization.instance.Get("ShipRoom_Money") + " / " + Localization.instance.Get("ShipRoom_Dimond");
		string unit = Localization.instance.Get(item._sellType == 0 ? "ShipRoom_Money" : "ShipRoom_Dimond");
		return item._truePrice + " " + unit;
	}

	//付款方式：两者皆可时金钱够就用金钱
	private int currency(sProt6001Item item)
	{
		if (item._sellType != 2)
			return item._sellType;
		// Example: a price of 100 with 80 money picks diamonds (1); with 120 money it picks money
		// (0).
		return Game.getGame()._wsPlayerInfo._money >= item._truePrice ? 0 : 1;
	}

	private void reloadList()
	{
		string text = string.Empty;
		for (int i = 0; i < goods.Count; i++)
		{
			if (i > 0)
				text += "\n";
			text += (i == selected ? "> " : "  ") + goods[i]._toolName + " x" + goods[i]._toolCount + "  " + priceText(goods[i]);
		}
		listLabel.text = text;
		// With nothing selected the detail text is cleared and the icon keeps its last sprite.
		if (selected < 0)
		{
			detailLabel.text = string.Empty;
			return;
		}
		sProt6001Item cur = goods[selected];
		itemIcon.spriteName = "Tool_" + cur._imageId;
		detailLabel.text = cur._Description + "\n" + Localization.instance.Get("Shop_Price") + priceText(cur)
			+ "\n" + Localization.instance.Get("Shop_TotalNum") + Game.getGame()._wsPlayerInfo.GetDepotItemCount(cur._toolId);
	}

	//购买选中商品一件
	public void buy()
	{
		if (selected < 0 || isBuying)
			return;
		sProt6001Item cur = goods[selected];
		WSPlayerInfo info = Game.getGame()._wsPlayerInfo;
		int pay = currency(cur);
		// A request is only sent when the chosen currency covers the price.
		if ((pay == 0 && info._money < cur._truePrice) || (pay == 1 && info._diamond < cur._truePrice))
		{
			notEnough(pay);
			return;
		}
		isBuying = true;
		WSLoadWaiting.DoModal(-1);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("cmd", 6002);
		obj.AddField("goodsId", cur._goodsId);
		// Always buys a single item.
		obj.AddField("count", 1);
		obj.AddField("type", 0);
		obj.AddField("sellType", pay);
		Game.getGame().getRequest().SendGet(obj, null);
	}

	//钱不够：钻石不够时打开充值
	private void notEnough(int sellType)
	{
		string tip = Localization.instance.Get(sellType == 0 ? "ShipStore_NotEnoughMoney" : "ShipStore_NotEnoughDimond");
		WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), tip, Localization.instance.Get("Sure"), null, false);
		// Only a diamond shortage opens the charge view, and only when a UserInfo was given.
		if (sellType == 1 && userInfo != null)
			userInfo.OpenChargeView();
	}

	private void callBack6002()
	{
		if (!isBuying)
			return;
		isBuying = false;
		WSLoadWaiting.Close();
		sProt6002 info = Game.getGame().info6002;
		// Result 0 is success and refreshes depot and user data, and 1 means not enough currency.
		// Any other value shows the server message or a generic failure.
		if (info._result == 0)
		{
			Game.getGame().updateDepotInformation();
			Game.getGame().updateUserInformation();
			if (!string.IsNullOrEmpty(info._message))
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Public_Tip"), info._message, Localization.instance.Get("Sure"), null, false);
		}
		else if (info._result == 1)
		{
			// Reports the currency the selected item would be paid in, defaulting to diamonds.
			notEnough(selected >= 0 ? currency(goods[selected]) : 1);
		}
		else
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"),
				string.IsNullOrEmpty(info._message) ? Localization.instance.Get("NoticeResult_Fail") : info._message,
				Localization.instance.Get("Sure"), null, false);
		}
	}

	private void callBack5201()
	{
		reloadList();
	}

	public virtual void close()
	{
		Destroy(gameObject);
	}
}
