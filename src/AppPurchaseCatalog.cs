/*
 * Rebuilds the shared Game.chargeList from the 6100 reply. The list is emptied in place, refilled
 * with one entry per reply item, then sorted with Compare_ChargeItem.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// AppPurchase's catalogue: the shop's reply 6100 becomes Game.chargeList, sorted by order.
public partial class AppPurchase
{
	void callback6100()
	{
		sProt6100 info6100 = Game.getGame().info6100;
		if(Game.getGame().chargeList == null)
			Game.getGame().chargeList = new List<ChargeItem>();
		else
			Game.getGame().chargeList.Clear();
		// A reply with no item list leaves chargeList empty rather than null.
		if(info6100._itemList == null)
			return;
		foreach(sProt6100Item item in info6100._itemList) {
			AddChargeItem(item._order, item._itemName, item._promotions, item._diamondCount,
				item._price.ToString(CultureInfo.CurrentCulture), "$", item._imgId);
		}
		Game.getGame().chargeList.Sort(Compare_ChargeItem);
	}
}
