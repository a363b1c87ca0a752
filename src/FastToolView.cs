using UnityEngine;

//快捷道具商店：只列出给定种类的商品（经验卡、金钱卡、道具）
public class FastToolView : ShopView
{
	public event OnEventWithNoArgs hideEvent;

	public void initFastToolView(int[] kinds)
	{
		userInfo = (UserInfo)FindObjectOfType(typeof(UserInfo));
		loadGoods(kinds);
	}

	public override void close()
	{
		if (hideEvent != null)
			hideEvent();
		base.close();
	}
}
