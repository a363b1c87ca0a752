/*
 * Runs in-app purchasing for iOS StoreKit and Android Google Play, passing native store callbacks
 * on to server commands 6100, 6101 and 6102. Show asks the server for the charge list (6100) when
 * it is empty. StoreProductsRequest then merges the store's product data with the server's item
 * data into a sorted chargeList. On Android, BuyProduct queries the product and the inventory
 * callback either buys or consumes it. A finished purchase sends 6102, whose reply consumes the
 * purchase, and a finished consume sends 6101, whose reply closes the waiting modal. _initSuccess
 * decides whether BuyProduct queries the product or restarts setup.
 */
using	System.Collections;
using	System.Collections.Generic;
using	UnityEngine;

public partial class AppPurchase : MonoBehaviour {
	
	/// <summary>
	/// Set true by a successful GooglePaySetupFinished or at the end of StoreProductsRequest, and
	/// reset by InitPurchase.
	/// </summary>
	private bool												_initSuccess;
	/// <summary>
	/// Holds SKProduct entries from the last iOS product response; InitRequestProductData treats an
	/// empty list as not yet fetched.
	/// </summary>
	public ArrayList											productList = new ArrayList();
	
	/// <summary>
	/// Opens the waiting modal first. When setup has succeeded, the query result comes back as
	/// GooglePayQueryInventoryFinished. Otherwise only setup is restarted, whose callback sets
	/// _initSuccess, and this call does not query the product.
	/// </summary>
	public void BuyProduct(string productId)
	{
		WSLoadWaiting.DoModal(30000);
		if (_initSuccess) {
			GooglePlay.Android_QueryProducts(productId);
		} else {
			GooglePlay.Android_InitGooglePay(gameObject.name, "AndroidGooglePlayCallBack", Game.ENABLELOG);
		}
		Test2();
	}
	
	/// <summary>
	/// Clears _initSuccess before setup so BuyProduct won't query until setup reports response 0;
	/// the callback name string must match AndroidGooglePlayCallBack below.
	/// </summary>
	public void	InitPurchase()
	{
		_initSuccess = false;
		GooglePlay.Android_InitGooglePay(gameObject.name, "AndroidGooglePlayCallBack", Game.ENABLELOG);
		Test1();
	}
	
	/// <summary>
	/// Fetches the charge list only when it is null or empty, so repeated calls don't resend 6100.
	/// </summary>
	public void	Show()
	{
		if (Game.getGame().chargeList == null || Game.getGame().chargeList.Count <= 0) {
			Send6100();
		}
	}
	
	/// <summary>
	/// Server fields come in as arguments and price comes from the store; TryParse leaves 0 on bad
	/// input, e.g. "4.99" gives 4.99f and "abc" gives 0f. chargeList must already exist.
	/// </summary>
	void AddChargeItem(int order, string id, int prom, int count, string price, string priceLocal, string imgId)
	{
		ChargeItem	item = new ChargeItem();
		item._order = order;
		item._chargeId = id;
		item._promotions = prom;
		item._diamondCount = count;
		double value = 0;
		double.TryParse(price, out value);
		item._price = (float)value;
		item._priceLocale = priceLocal;
		item._imgId = imgId;
		Game.getGame().chargeList.Add(item);
	}
	
	/// <summary>
	/// Unity calls this on both pause and resume, so any waiting modal is closed either way.
	/// </summary>
	void	OnApplicationPause()
	{
		WSLoadWaiting.Close();
	}
	
	/// <summary>
	/// Each delegate set here is cancelled in OnDisable; keep the two lists matched.
	/// </summary>
	void OnEnable() {
		Game.getGame().setDelegate(6100, callback6100);
		Game.getGame().setDelegate(6101, callback6101);
		Game.getGame().setDelegate(6102, callback6102);
	}

	void OnDisable() {
		Game.getGame().cancelDelegate(6100, callback6100);
		Game.getGame().cancelDelegate(6101, callback6101);
		Game.getGame().cancelDelegate(6102, callback6102);
	 }
	
	/// <summary>
	/// Sends every item name from info6100 as a JSON array, e.g. items "a" and "b" give ["a","b"];
	/// StoreKit calls do nothing outside iOS builds.
	/// </summary>
	void	InitSharedManager()
	{
		sProt6100	info6100 = Game.getGame().info6100;
		JSONObject	json6100 = new JSONObject(JSONObject.Type.ARRAY);
		foreach(sProt6100Item item in info6100._itemList)
		{
			json6100.Add(new JSONObject(item._itemName));
		}
		Debug.Log("InitSharedManager" + json6100.print());
		StoreKit.SharedManager(gameObject.name, json6100.print());
	}
	
	void	Send6100()
	{
		JSONObject	json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 6100);
		// The server reads the field under this exact key spelling.
		json.AddField("payChannle", "002003000");
		Game.getGame().getRequest().SendGet(json, null);
	}
	
	/// <summary>
	/// The reply to 6101 ends a purchase: it closes the waiting modal, refreshes user data and
	/// shows the server's message.
	/// </summary>
	void	callback6101()
	{
		WSLoadWaiting.Close();
		Game.getGame().updateUserInformation();

		sProt6101	info6101 = Game.getGame().info6101;
		WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), info6101._msg, Localization.instance.Get("Sure"), null);
	}
	
	/// <summary>
	/// Runs after the server answers 6102; the consume result returns as GooglePayConsumeFinished,
	/// which sends 6101.
	/// </summary>
	void	callback6102()
	{
		GooglePlay.Android_ConsumeProduct();
		Test3();
	}
	
	/// <summary>
	/// Finds itemId by matching _itemName to productId; the last match wins and the value stays -1
	/// if none match.
	/// </summary>
	void Send6101(string productId, string base64Data)
	{
		WSLoadWaiting.DoModal(30000);
		
		sProt6100	info6100 = Game.getGame().info6100;
		int			itemId = -1;
		foreach(sProt6100Item item in info6100._itemList)
		{
			if (item._itemName == productId)
				itemId = item._itemId;
		}
		
		JSONObject	json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 6101);
		json.AddField("itemId", itemId);
		json.AddField("payChannle", "002003000");
		json.AddField("productId", productId);
		json.AddField("appleData", base64Data);
		Game.getGame().getRequest().SendGet(json, null);
	}
	
	/// <summary>
	/// Copies the Google purchase fields into the 6101 request; purchaseTime is read as a LONG
	/// value.
	/// </summary>
	void Send6101GooglePlay(string productId, JSONObject purchase)
	{
		sProt6100	info6100 = Game.getGame().info6100;
		int			itemId = -1;
		foreach(sProt6100Item item in info6100._itemList)
		{
			if (item._itemName == productId)
				itemId = item._itemId;
		}
		
		JSONObject	json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 6101);
		json.AddField("itemId", itemId);
		json.AddField("productId", productId);
		json.AddField("orderId", purchase.GetField("orderId").str);
		json.AddField("packageName", purchase.GetField("packageName").str);
		json.AddField("purchaseTime", purchase.GetField("purchaseTime", JSONObject.Type.LONG).ln);
		json.AddField("purchaseState", purchase.GetField("purchaseState").n);
		json.AddField("developerPayload", "developerPayload");
		json.AddField("token", purchase.GetField("purchaseToken").str);
		Game.getGame().getRequest().SendGet(json, null);
	}
	
	/// <summary>
	/// Same payload as Send6101GooglePlay plus payChannle, under cmd 6102; its reply runs
	/// callback6102, which consumes the purchase.
	/// </summary>
	void Send6102(string productId, JSONObject purchase)
	{
		sProt6100	info6100 = Game.getGame().info6100;
		int			itemId = -1;
		foreach(sProt6100Item item in info6100._itemList)
		{
			if (item._itemName == productId)
				itemId = item._itemId;
		}
		
		JSONObject	json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 6102);
		json.AddField("payChannle", "002003000");
		json.AddField("itemId", itemId);
		json.AddField("productId", productId);
		json.AddField("orderId", purchase.GetField("orderId").str);
		json.AddField("packageName", purchase.GetField("packageName").str);
		json.AddField("purchaseTime", purchase.GetField("purchaseTime", JSONObject.Type.LONG).ln);
		json.AddField("purchaseState", purchase.GetField("purchaseState").n);
		json.AddField("developerPayload", "developerPayload");
		json.AddField("token", purchase.GetField("purchaseToken").str);
		Game.getGame().getRequest().SendGet(json, null);
	}
	
	/// <summary>
	/// Sorts by ascending _order with nulls first, e.g. orders 3 and 1 sort as 1, 3.
	/// </summary>
	int Compare_ChargeItem(ChargeItem x, ChargeItem y)
	{
		if (x == null) {
			if (y == null) {
				return 0;
			} else {
				return -1;
			}
		} else {
			if (y == null) {
				return 1;
			} else {
				if (x._order > y._order) {
					return 1;
				} else if (y._order > x._order) {
					return -1;
				} else {
					return 0;
				}
			}
		}
	}
	
	///SKProduct:ios
		///localizedDescription	NSString	//Discription
		///localizedTitle	NSString	//Title
		///price	NSNumber	//Price
		///priceLocale	NSLocale	//货币图标   在Math.Type中，en为$,指货币类型
		///productIdentifier	NSString	//product_id
	void	StoreProductsRequest(string json)
	{
		// Both productList and chargeList are cleared and rebuilt from the JSON array, then
		// chargeList is sorted by order.
		Debug.Log("StoreProductsRequest begin");
		
		if (productList == null) {
			productList = new ArrayList();
		}
		productList.Clear();
		JSONObject	jsonSkProduct = new JSONObject();
		jsonSkProduct.ParseJson(json);
		
		if(jsonSkProduct != null)
		{
			Debug.Log("products count==" + jsonSkProduct.list.Count);
			
			if (Game.getGame().chargeList == null) {
				Game.getGame().chargeList = new List<ChargeItem>();
			} else {
				Game.getGame().chargeList.Clear();
			}
			
			foreach(JSONObject jsonProduct in jsonSkProduct.list)
			{
				SKProduct	product = new SKProduct();
				product._localizedDescription = jsonProduct.GetField("localizedDescription").str;
				product._localizedTitle = jsonProduct.GetField("localizedTitle").str;
				product._price = jsonProduct.GetField("price").str;
				product._priceLocale = jsonProduct.GetField("priceLocale").str;
				product._productIdentifier = jsonProduct.GetField("productIdentifier").str;
				
				productList.Add(product);
				
				// Order, promotions, diamond count and image come from the server entry for this
				// identifier, while price and locale come from the store.
				sProt6100Item	info = Game.getGame().getChargeInfor(product._productIdentifier);
				AddChargeItem(info._order, product._productIdentifier, info._promotions, info._diamondCount, product._price, product._priceLocale, info._imgId);
			}
			Game.getGame().chargeList.Sort(Compare_ChargeItem);
		}

		// Set even when the array is empty.
		_initSuccess = true;
		Debug.Log("StoreProductsRequest end");
	}
	///IOS
	void	InitRequestProductData()
	{
		// The first call fetches products; once productList has entries it restores earlier
		// purchases instead.
		if (productList.Count <= 0) {
			StoreKit.InitRequestProductData();
		} else {
			ComebackPurchase();
		}
	}
	/// <summary>
	/// Only logs the error text.
	/// </summary>
	void	StoreRequestFailError(string error)
	{
		Debug.Log("StoreRequestFailError:" + error);
	}
	void	StoreCancelTransaction(string nil)
	{
		Debug.Log("StoreCancelTransaction");
	}
	void	StoreFailedTransaction(string error)
	{
		Debug.Log("StoreFailedTransaction=" + error);
	}
	//@@@苹果的付款回调：要发送付款成功的 productIdentifier、transactionIdentifier 给服务器
	void	StorePaymentSuccess(string json)
	{
		// Forwards the product identifier and base64 transaction data to Send6101, which opens the
		// waiting modal.
		Debug.Log("StorePaymentSuccess");
		
		JSONObject	jsonObject = new JSONObject();
		jsonObject.ParseJson(json);
		
		if(jsonObject != null)
		{
			string productIdentifier = jsonObject.GetField("productIdentifier").str;
			string base64Data = jsonObject.GetField("base64transactionIdentifier").str;
			
			Debug.Log("StorePaymentSuccess finish!!!!!!!!");
			Debug.Log(productIdentifier);
			Debug.Log(base64Data);
			Debug.Log("send Send6101");
			Send6101(productIdentifier, base64Data);
		}
	}
	void	StoreComebackPurchaseCount(string count)
	{
		Debug.Log("StoreComebackPurchaseCount=" + count);
	}
	
	/// <summary>
	/// These wrappers do nothing outside iOS builds.
	/// </summary>
	void	RemovePurchase(string productId)
	{
			StoreKit.RemovePurchase(productId);
	}
	
	void	ComebackPurchase()
	{
			StoreKit.ComebackPurchase();
	}
	
	void	ComebackPurchaseCount()
	{
			StoreKit.ComebackPurchaseCount();
	}
	
	///Android GooglePlay 
	void AndroidGooglePlayCallBack(string json)
	{
		// Dispatches on the cmd field, where response 0 means success; other cmd values are
		// ignored.
		Debug.Log("AndroidGooglePlayCallBack======" + json);
		JSONObject	jsonObject = new JSONObject();
		jsonObject.ParseJson(json);
		if(jsonObject != null)
		{
			string		cmd = jsonObject.GetField("cmd").str;
			switch (cmd) {
			case "GooglePaySetupFinished":
			{
					// Only response 0 marks setup done; otherwise the next BuyProduct restarts
					// setup.
					int	response = jsonObject.GetField("response").n;
					if (response == 0) {
						_initSuccess = true;
					} else {
						string message = jsonObject.GetField("message").str;
					}
				}
				break;
				
			case "GooglePayQueryInventoryFinished":
				{
					int	response = jsonObject.GetField("response").n;
					if (response == 0) {
						// hasPurchase 0 consumes and any other value buys. The buy path runs
						// PurchaseFinished, then 6102, then callback6102, then consume, then
						// ConsumeFinished, then 6101.
						int	hasPurchase = jsonObject.GetField("hasPurchase").n;
						if (hasPurchase == 0) {
							GooglePlay.Android_ConsumeProduct();
						} else {
							GooglePlay.Android_BuyProduct();
						}
						if (hasPurchase == 0) {
							Test3();
						} else {
							Test4();
						}
					} else {
						// A failure closes the waiting modal and shows the store's message.
						WSLoadWaiting.Close();
						string message = jsonObject.GetField("message").str;
						WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null);
					}
				}
				break;

			case "GooglePayPurchaseFinished":
				{
					int	response = jsonObject.GetField("response").n;
					if (response == 0) {
						// The purchase field is itself a JSON string, so it is parsed a second
						// time.
						string purchaseString = jsonObject.GetField("purchase").str;
						JSONObject	jsonPurchase = new JSONObject();
						jsonPurchase.ParseJson(purchaseString);
						if (jsonPurchase != null) {
							string productId = jsonPurchase.GetField("productId").str;
							Send6102(productId, jsonPurchase);
						}
					} else {
						WSLoadWaiting.Close();
						string message = jsonObject.GetField("message").str;
						WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null);
					}
				}
				break;

			case "GooglePayConsumeFinished":
				{
					int	response = jsonObject.GetField("response").n;
					if (response == 0) {
						string purchaseString = jsonObject.GetField("purchase").str;
						JSONObject	jsonPurchase = new JSONObject();
						jsonPurchase.ParseJson(purchaseString);
						if (jsonPurchase != null) {
							string productId = jsonPurchase.GetField("productId").str;
							// A successful consume requests delivery with 6101.
							Send6101GooglePlay(productId, jsonPurchase);
						}
					} else {
						WSLoadWaiting.Close();
						string message = jsonObject.GetField("message").str;
						WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null);
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Called from InitPurchase, BuyProduct and the consume and buy branches; the bodies are empty.
	/// </summary>
	void Test1() {
	}

	void Test2() {
	}

	void Test3() {
	}

	void Test4() {
	}
}
