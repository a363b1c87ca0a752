// Stand-in for the Google Play in-app billing plug-in behind UnityPlayer.currentActivity (initGooglePay,
// QueryProducts, buyProduct, consumeProduct), answering through UnitySendMessage as the plug-in does.
// No one is charged here: setup succeeds and every purchase ends unpaid (response 1, the user not charged),
// unless a test has called PayNextPurchaseForTest(sign); that one purchase completes, signed by the signer the
// test hands it (the server stand-in's, whose key exists only in its own process).
using System;
using UnityEngine;

public static class GooglePlayBilling
{
	// Google Play billing response codes
	const int RESULT_OK = 0, RESULT_USER_CANCELED = 1, RESULT_ITEM_NOT_OWNED = 8;
	static string _goName, _method;
	static string _productId;	// the product last queried
	static string _owned;		// a purchase bought and not consumed yet (JSON), as Google keeps it
	static Func<string, string, long, string> _payNext;	// signs the next purchase: a test's own call set it
	static int _orders;

	// Called at the player's boot: puts the plug-in's methods behind currentActivity.
	public static void Register()
	{
		_goName = _method = _productId = _owned = null;
		_payNext = null;
		Engine.RegisterAndroidMethod("initGooglePay", initGooglePay);
		Engine.RegisterAndroidMethod("QueryProducts", QueryProducts);
		Engine.RegisterAndroidMethod("buyProduct", buyProduct);
		Engine.RegisterAndroidMethod("consumeProduct", consumeProduct);
	}

	// Tests only: the next purchase is paid (as if the user confirmed it with a card), signed by the given signer.
	public static void PayNextPurchaseForTest(Func<string, string, long, string> sign)
	{
		_payNext = sign;
	}

	static object initGooglePay(object[] args)
	{
		_goName = (string)args[0];
		_method = (string)args[1];
		Answer("GooglePaySetupFinished", RESULT_OK, null, -1, null);
		return null;
	}

	// hasPurchase 0: the product is owned and must be consumed first; 1: it can be bought.
	static object QueryProducts(object[] args)
	{
		_productId = (string)args[0];
		Answer("GooglePayQueryInventoryFinished", RESULT_OK, null, _owned != null ? 0 : 1, null);
		return null;
	}

	static object buyProduct(object[] args)
	{
		if (_payNext == null) {
			Answer("GooglePayPurchaseFinished", RESULT_USER_CANCELED, "The purchase was not completed: Google Play billing is not available here, and you were not charged.", -1, null);
			return null;
		}
		Func<string, string, long, string> sign = _payNext;
		_payNext = null;
		long time = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
		string order = "GPA.0000-" + (++_orders) + "-" + time;
		JSONObject p = new JSONObject(JSONObject.Type.OBJECT);
		p.AddField("orderId", order);
		p.AddField("packageName", "com.navalbattle.game");
		p.AddField("productId", _productId);
		p.AddField("purchaseTime", time);
		p.AddField("purchaseState", 0);
		p.AddField("purchaseToken", sign(order, _productId, time));
		_owned = p.print();
		Answer("GooglePayPurchaseFinished", RESULT_OK, null, -1, _owned);
		return null;
	}

	static object consumeProduct(object[] args)
	{
		if (_owned == null) {
			Answer("GooglePayConsumeFinished", RESULT_ITEM_NOT_OWNED, "There is no purchase to consume.", -1, null);
			return null;
		}
		string purchase = _owned;
		_owned = null;
		Answer("GooglePayConsumeFinished", RESULT_OK, null, -1, purchase);
		return null;
	}

	static void Answer(string cmd, int response, string message, int hasPurchase, string purchase)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", cmd);
		json.AddField("response", response);
		if (message != null)
			json.AddField("message", message);
		if (hasPurchase >= 0)
			json.AddField("hasPurchase", hasPurchase);
		if (purchase != null)
			json.AddField("purchase", purchase);
		Engine.UnitySendMessage(_goName, _method, json.print());
	}
}
