/*
 * Shop view limited to the given goods kinds; it refreshes on 5200 while enabled and calls
 * hideEvent before the base close.
 */
using UnityEngine;

//快捷道具商店：只列出给定种类的商品（经验卡、金钱卡、道具）
public class FastToolView : ShopView
{
	public event OnEventWithNoArgs hideEvent;

	//购买后金钱与钻石随 5200 刷新
	protected override void OnEnable()
	{
		base.OnEnable();
		Game.getGame().setDelegate(5200, Show);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5200, Show);
	}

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
