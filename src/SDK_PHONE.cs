/*
 * Wraps native phone features behind static calls. Except in the macOS editor, each call gets the
 * current Unity activity through UnityPlayer, invokes a named Java method on it, and disposes both
 * handles with using. UpdateWebView records its arguments before the platform check, so
 * CurrentWebViewSetting reflects the last update even in the editor. Video playback maps the local
 * scaling enum to Unity's and hands off to AndroidVideoPlayer. The DllImport declarations bind to
 * functions linked into the app binary.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SDK_PHONE
{
	/// <summary>
	/// Plain holder. The copy constructor copies all three fields, and the Vector3 corners are
	/// structs, so they are copied by value.
	/// </summary>
	public class WebViewSetting		//用于保持XCode和IOS端在同样的参数
	{
		public string 	_url;
		public Vector3 	_topLeft;
		public Vector3 	_bottomRight;
		
		public WebViewSetting()
		{
		}

		public WebViewSetting(WebViewSetting source)
		{
			_url 		= source._url;
			_topLeft 	= source._topLeft;
			_bottomRight= source._bottomRight;
		}
	}
	
	[DllImport("__Internal")]
	private static extern void	_IOS_DeviceInfo(string modeName,string funName);
	[DllImport("__Internal")]
	private static extern void	_RequestTapjoyConnect(string appID, string secretKey);
	[DllImport("__Internal")]
	private static extern void	_EnableLogging(bool enable);
	
	/// <summary>
	/// Has no platform check, so it needs a running Java bridge and an activity that defines
	/// DeviceInfo.
	/// </summary>
	static public void DeviceInfo(string modeName,string funName)
	{
		using (AndroidJavaClass unityPlayerClass 	= new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject context 			= unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			context.Call("DeviceInfo", modeName, funName);
		}
	}			
	//---------------------------------------------------------------------------------------------------
	//WebView
	static WebViewSetting _currentSetting = null;//用于保持XCode和IOS端在同样的参数
	static public WebViewSetting CurrentWebViewSetting
	{
		get
		{
			return _currentSetting;
		}
	}
	
	/// <summary>
	/// The padding values are computed from the corners and screen size, truncated to int, and
	/// passed in the order top, left, bottom, right. Example: on a 1280x720 screen with topLeft
	/// (100,620) and bottomRight (1180,50), the values are 100, 720-620=100, 1280-1180=100 and 50.
	/// </summary>
	static public void UpdateWebView(string url, Vector3 topLeft, Vector3 bottomRight)
    {
		_currentSetting = new WebViewSetting();
		_currentSetting._url 		= url;
		_currentSetting._topLeft 	= topLeft;
		_currentSetting._bottomRight= bottomRight;
		
		// is Android
		if (Application.platform != RuntimePlatform.OSXEditor) 
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				int topPad		= (int)topLeft.x;
				int leftPad 	= (int)(Screen.height - topLeft.y);
				int bottomPad 	= (int)(Screen.width - bottomRight.x);
				int rightPad 	= (int)bottomRight.y;
				Debug.Log(url + string.Format(" Padding: {0} {1} {2} {3}",topPad,leftPad,bottomPad,rightPad));
				context.Call("UpdateAndroidWebView", url, topPad, leftPad, bottomPad, rightPad);
			}
		}
    }
	
	static public void ShowWebView()
    {
		// is Android
		if (Application.platform != RuntimePlatform.OSXEditor) 
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				context.Call("ShowAndroidWebView");
			}
		}
    }
	
	static public void CloseWebview()
	{
		// is Android
		if (Application.platform != RuntimePlatform.OSXEditor) 
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				context.Call("HideAndroidWebView");
			}
		}
	}
	//---------------------------------------------------------------------------------------------------
	//视频播放
	public static void PlayMovie(string url, WSFullScreenMovieScalingMode mode, float left, float top, float width, float height, string callerObjectName, string onFinishedCallBack)
	{		
		FullScreenMovieScalingMode movieScalingMode;
		switch(mode)
		{
		case WSFullScreenMovieScalingMode.None:
			movieScalingMode = FullScreenMovieScalingMode.None;
			break;
		case WSFullScreenMovieScalingMode.AspectFit:
			movieScalingMode = FullScreenMovieScalingMode.AspectFit;
			break;
		case WSFullScreenMovieScalingMode.AspectFill:
			movieScalingMode = FullScreenMovieScalingMode.AspectFill;
			break;
		case WSFullScreenMovieScalingMode.Fill:
			movieScalingMode = FullScreenMovieScalingMode.Fill;
			break;
		default:
			movieScalingMode = FullScreenMovieScalingMode.Fill;
			break;
		}
		//left, top, width, height忽略该设置
		AndroidVideoPlayer.Play(url, movieScalingMode, FullScreenMovieControlMode.CancelOnInput, callerObjectName, onFinishedCallBack);
	}
	
	public static void StopMovie()
	{
	}
	//---------------------------------------------------------------------------------------------------
	//Tapjoy
	public static void RequestTapjoyConnect(string appId, string secretKey, int enableLog)
	{
		// is Android
		if (Application.platform != RuntimePlatform.OSXEditor) 
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				context.Call("RequestTapjoyConnect", appId, secretKey, enableLog);
			}
		}
	}	
	//---------------------------------------------------------------------------------------------------
	//AndroidNotifications
	public static void ClearRemoteNofitications()
	{
	}
}
