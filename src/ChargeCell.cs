/*
 * initChargeCell fills one diamond-shop row from a product's values and keeps its id and callback;
 * buy passes that stored id back to the callback.
 */
using UnityEngine;

//充值元素
public class ChargeCell : OWTableViewCell
{
	public UILabel diamondLabel;	//钻石数
	public UILabel priceLabel;		//价格
	public UILabel saveLabel;		//优惠比例
	public UISprite icon;			//图片
	public UISprite promotionSprite;	//促销标记

	private string chargeId;
	private OnEventWithStr buyEvent;

	public void initChargeCell(string id, OnEventWithStr buyCallback, int promotions, int diamondCount,
		int savePercent, float price, string imgId, string priceLocale)
	{
		chargeId = id;
		buyEvent = buyCallback;
		diamondLabel.text = diamondCount.ToString();
		// Two decimals follow the locale's currency text, e.g. "US$" and 4.99 give "US$4.99".
		priceLabel.text = priceLocale + price.ToString("0.00");	//货币符号 + 价格
		if (savePercent > 0)
		{
			NGUITools.SetActive(saveLabel.gameObject, true);
			saveLabel.text = "+" + savePercent + "%";
		}
		else
		{
			NGUITools.SetActive(saveLabel.gameObject, false);
		}
		icon.spriteName = "Charge_" + imgId;
		// Promotion codes 1 and 3 both show the over-price mark and 2 the hot mark; any other
		// value hides the mark.
		if (promotions == 1 || promotions == 3)
		{
			NGUITools.SetActive(promotionSprite.gameObject, true);
			promotionSprite.spriteName = Game.GetSpriteName("Sell_OverPriceSmall");
		}
		else if (promotions == 2)
		{
			NGUITools.SetActive(promotionSprite.gameObject, true);
			promotionSprite.spriteName = Game.GetSpriteName("Sell_HotSmall");
		}
		else
		{
			NGUITools.SetActive(promotionSprite.gameObject, false);
		}
	}

	//购买按钮
	public void buy()
	{
		if (buyEvent != null)
			buyEvent(chargeId);
	}
}
