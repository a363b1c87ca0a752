using	System.Runtime.InteropServices;
using	UnityEngine;

public class GooglePlay
{
	public static void Android_InitGooglePay(string modeName, string funName, int enableLog)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
               	jo.Call("initGooglePay", new System.Object[] {modeName, funName, enableLog});
        	}
        }
	}
	
	public static void	Android_QueryProducts(string productId)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
               	jo.Call("QueryProducts", new System.Object[] {productId});
        	}
        }
	}
	
	public static void	Android_BuyProduct()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
               	jo.Call("buyProduct");
        	}
        }
	}
	
	public static void	Android_ConsumeProduct()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
               	jo.Call("consumeProduct");
        	}
        }
	}
}

public static class StoreKit
{
	[DllImport ("__Internal")]
	private static extern void	_SharedManager(string modeName, string json);
	[DllImport ("__Internal")]
	private static extern void	_InitRequestProductData();
	[DllImport ("__Internal")]
	private static extern void	_BuyProduct(string productId);
	[DllImport ("__Internal")]
	private static extern void	_RemovePurchase(string productId);
	[DllImport ("__Internal")]
	private static extern void	_ComebackPurchase();
	[DllImport ("__Internal")]
	private static extern void	_ComebackPurchaseCount();
	
#if UNITY_IPHONE
	public static void	SharedManager(string modeName, string json)
	{
			StoreKit._SharedManager(modeName, json);
	}
	public static void	InitRequestProductData()
	{
			StoreKit._InitRequestProductData();
	}
	public static void	BuyProduct(string productId)
	{
			StoreKit._BuyProduct(productId);
	}
	public static void	RemovePurchase(string productId)
	{
			StoreKit._RemovePurchase(productId);
	}
	public static void	ComebackPurchase()
	{
			StoreKit._ComebackPurchase();
	}
	public static void	ComebackPurchaseCount()
	{
			StoreKit._ComebackPurchaseCount();
	}
#else
	public static void	SharedManager(string modeName, string json)
	{
	}
	public static void	InitRequestProductData()
	{
	}
	public static void	BuyProduct(string productId)
	{
	}
	public static void	RemovePurchase(string productId)
	{
	}
	public static void	ComebackPurchase()
	{
	}
	public static void	ComebackPurchaseCount()
	{
	}
#endif
}
