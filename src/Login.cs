/*
 * Drives the login scene, from the title screen to loading the LoadResource scene. Start shows the
 * title texture, animated in when MatineeScene left its static flag set, and gathers device data,
 * then InitFinshAfter hands the flow to LoginSDKUI. After the SDK login succeeds,
 * SendSelfSeiviceVerify posts the user's session fields to the service URL. The reply either asks
 * for an update or supplies an address, port and b/m/h values, kept in fields so the socket and
 * cmd 5500 request can be sent now or after a recommended update is declined. The 5500 reply
 * arrives through the delegate registered in OnEnable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Login : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Title texture; Start either sets its pixelInset directly or lets iTween drive it through
    /// OnNameScale.
    /// </summary>
    public GUITexture _gameName;
	/// <summary>
	/// Overlay faded to clear over two seconds when the title animates in, or given zero alpha at
	/// once otherwise.
	/// </summary>
	public UISprite _mask;
    /// <summary>
    /// Username entry; Start prefills its label from PlayerPrefs, and loginTest sends that text as
    /// the username.
    /// </summary>
    public UIInput	 input;
	
	public UILabel _gameVersion;
	
	public GameObject _touchButton;
	public GameObject _NGUI_Anchor;
	
	/// <summary>
	/// Manual login controls, shown only for the test login type and hidden for every other type.
	/// </summary>
	public GameObject _testUI;

	/// <summary>
	/// _b, _h, _m, _address and _port are filled from a verify reply with codeState 1, and
	/// _tokenString is emptied there; they are kept so the cancel button of the recommended-update
	/// box can still connect and send cmd 5500.
	/// </summary>
	private string _b;
	private string _h;
	private string _tokenString;
	private string _address;
	private long	 _m;
	private int		 _port;

    #endregion

    #region MonoBehaviour
	
	/// <summary>
	/// Awake runs before any Start, so the language is already English when dialogs later fetch
	/// localized strings.
	/// </summary>
	void Awake()
	{
		Localization.instance.currentLanguage 	= 	"en";
	}
	
    void Start()
    {
        if (_gameName != null)
	    {
	        _gameName.texture = Resources.Load("Textures/" + Game.GetSpriteName("game_name")) as Texture;
	    }
	
	    // Falls back to an empty string until loginTest has stored a name.
	    string loginUserName = PlayerPrefs.GetString("LastLoginUserName", string.Empty);
	    input.label.text = loginUserName;
        Game.getGame().playMusic(enumMusic.shipyard, true);
		// Test mode shows the manual controls; every other mode hides them and raises the modal
		// waiting indicator.
		if(Game.getGame()._loginType == GameLoginType.GAME_LOGIN_TYPE_TEST)
		{
			_testUI.SetActiveRecursively(true);
		}
		else
		{
			_testUI.SetActiveRecursively(false);
			
			WSLoadWaiting.DoModal();
		}
		float screenWidth = Screen.width;
		float posScale = screenWidth / 1280.0f;
		float height = 158 * posScale;
		float width = 512 * posScale;
		
		// Sizes scale from a 1280-pixel-wide reference: on a 640-pixel screen posScale is 0.5, so
		// the title becomes 453 x 83.5.
		height = 167 * posScale;
		width = 906 * posScale;
		
		// With the texture's transform at the screen centre, the left edge lands at the screen's
		// left, and the top sits 10 pixels below the top edge.
		float posX = -screenWidth / 2;
		float posY = Screen.height / 2 - (height + 10);
		
		// MatineeScene sets this flag on start and clears it only when the intro is skipped by a
		// second tap, so the zoom-in follows an intro that was not skipped.
		if(MatineeScene._shakeName == true)
		{
			// Tweens from a Rect three times the final offsets and size down to the final inset
			// over 0.5 s after a 2 s delay; iTween calls OnNameScale with each intermediate Rect.
			iTween.ValueTo(this.gameObject, 
							iTween.Hash( "from", new Rect(posX * 3, posY * 3, width * 3, height*3),
										 "to", new Rect(posX, posY, width, height),
										 "time", 0.5f,
										 "delay", 2,
										 "easetype", iTween.EaseType.spring,
										 "onupdate","OnNameScale"));
											
			
			TweenColor.Begin(	_mask.gameObject,
								2.0f,
								Color.clear);		
		}		
		else
		{
			_mask.alpha = 0.0f;
			_gameName.pixelInset = new Rect(posX, posY, width, height);	
		}
		// Closes any socket before logging in; later steps open a new one with
		// CreateConnectionsSocket.
		Game.getGame().DisconnectSocket();
		
		// Leads to InitFinshAfter, directly in the editor or through SDK_BackCall_DeviceInfo on
		// devices.
		InitGameData();
		_gameVersion.text = "Ver. 1.0.5";
    }
	
	/// <summary>
	/// Paired with OnDisable, so callBack5500 is registered only while this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		Game.getGame().setDelegate(5500, callBack5500);
	}
	private void OnDisable()
	{
		Game.getGame().cancelDelegate(5500, callBack5500);
	}
	
	/// <summary>
	/// Runs once device data is in place. Registers LoginOK as the SDK success callback, then
	/// branches on the login type: an initial or logged-out start opens the SDK login, a switch
	/// verifies the existing user straight away, and the test type goes no further here.
	/// </summary>
	private void InitFinshAfter()
	{
		LoginSDKUI.Instance.Init(_NGUI_Anchor, LoginOK, null, null);
		if(Game.getGame()._loginType == GameLoginType.GAME_LOGIN_TYPE_INIT)
		{
			Init();
		}
		else if(Game.getGame()._loginType == GameLoginType.GAME_LOGIN_TYPE_SWITCH)
		{
			SendSelfSeiviceVerify();
		}
		else if(Game.getGame()._loginType == GameLoginType.GAME_LOGIN_TYPE_LOGOUT)
		{
			Init();
		}
	}
	/// <summary>
	/// Target of the iTween onupdate set in Start; receives each interpolated Rect.
	/// </summary>
	void OnNameScale(Rect inset) {
        _gameName.pixelInset = inset;
    }
	private void Init()
	{
		LoginSDKUI.Instance.Login();
	}
	/// <summary>
	/// SDK success callback: raises the waiting indicator again and starts server verification.
	/// </summary>
	private void LoginOK()
	{
		WSLoadWaiting.DoModal();
		SendSelfSeiviceVerify();
	}
    #endregion

    #region Dranenex Messages
	#region test
	/// <summary>
	/// Test entry point: connects to the test address and port held by Game, then starts the
	/// delayed 5500 request.
	/// </summary>
	public void loginText()
	{
		WSLoadWaiting.DoModal();
		Game.getGame().CreateConnectionsSocket(Game.getGame().TEST_IPADDRESS, Game.getGame().TEST_PORT);
		StartCoroutine(loginTest());
	}
	
	/// <summary>
	/// Builds a cmd 5500 request from the typed username and device details, and saves the username
	/// for the next Start. It sends only after a three-second wait.
	/// </summary>
	private IEnumerator loginTest()
	{
	    JSONObject jsonMsg = new JSONObject(JSONObject.Type.OBJECT);
        jsonMsg.AddField("cmd",5500);
        jsonMsg.AddField("username",input.label.text);
	    PlayerPrefs.SetString("LastLoginUserName", input.label.text);
        jsonMsg.AddField("operatingSystem", SystemInfo.operatingSystem);
        jsonMsg.AddField("processorName", SystemInfo.processorType);
        jsonMsg.AddField("processorCount", SystemInfo.processorCount);
        jsonMsg.AddField("systemMemorySize", SystemInfo.systemMemorySize);
        jsonMsg.AddField("graphicsMemorySize",SystemInfo.graphicsMemorySize);
        jsonMsg.AddField("graphicsDeviceName", SystemInfo.graphicsDeviceName);
        jsonMsg.AddField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
        jsonMsg.AddField("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
        jsonMsg.AddField("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate);
        // Booleans are sent as 1 or 0.
        if (SystemInfo.supportsShadows == true)
        {
            jsonMsg.AddField("supportsShadows",1);
        }
        else
        {            
            jsonMsg.AddField("supportsShadows",0);
        }
        if (SystemInfo.supportsRenderTextures == true)
        {
		    jsonMsg.AddField("supportsRenderTextures", 1);
        }
        else
        {
		    jsonMsg.AddField("supportsRenderTextures", 0);
        }
        if (SystemInfo.supportsImageEffects == true)
        {
            jsonMsg.AddField("supportsImageEffects",1);
        }
        else
        {
            jsonMsg.AddField("supportsImageEffects",0);
        }
        jsonMsg.AddField("supportedRenderTargetCount",SystemInfo.supportedRenderTargetCount);
        jsonMsg.AddField("deviceName",SystemInfo.deviceName);
        jsonMsg.AddField("deviceModel",SystemInfo.deviceModel);
        if (SystemInfo.supportsLocationService == true)
        {
            jsonMsg.AddField("supportsLocationService",1);
        }
        else
        {
            jsonMsg.AddField("supportsLocationService",0);
        }
        jsonMsg.AddField("screenSize",Game.getGame().ScreenPhysicsSize().ToString());
        jsonMsg.AddField("netWork",Game.getGame()._PhoneNetworkName);
        // An infinite dpi is sent as the string "0" instead.
        if (!float.IsInfinity(Screen.dpi))
        {
            jsonMsg.AddField("screenDpi", Screen.dpi.ToString());
        }
        else
        {
            jsonMsg.AddField("screenDpi", "0");
        }

        jsonMsg.AddField("gameChannel","0010090000");

        jsonMsg.AddField("gameVersion","1.0.5");
        jsonMsg.AddField("gameAppKey", "YOUR_GAME_APP_KEY");

		// Yields frame by frame until three seconds of real time have passed; realtimeSinceStartup
		// ignores Time.timeScale.
		float loopEnd = Time.realtimeSinceStartup + 3.0f;
		while( Time.realtimeSinceStartup < loopEnd)
		{
			yield return null;
		}
	    Game.getGame().getRequest().SendGet(jsonMsg);
	}
	
	/// <summary>
	/// Sends cmd 5500 with the verify reply's b, m and h values, the SDK user's id as username, the
	/// token, and the same device fields as loginTest, plus a device identifier. It sends
	/// immediately, and both callers open the socket with CreateConnectionsSocket first.
	/// </summary>
	private void send5500(string b, long m, string h, string ptoken)
	{
	    JSONObject jsonMsg = new JSONObject(JSONObject.Type.OBJECT);
        jsonMsg.AddField("cmd",5500);
		jsonMsg.AddField("b", b);
		jsonMsg.AddField("m", m);
		jsonMsg.AddField("h", h);
        jsonMsg.AddField("username",Game.getGame().dranenexUser._dranenex_id);
		jsonMsg.AddField("ptoken", ptoken);
        jsonMsg.AddField("operatingSystem", SystemInfo.operatingSystem);
        jsonMsg.AddField("processorName", SystemInfo.processorType);
        jsonMsg.AddField("processorCount", SystemInfo.processorCount);
        jsonMsg.AddField("systemMemorySize", SystemInfo.systemMemorySize);
        jsonMsg.AddField("graphicsMemorySize",SystemInfo.graphicsMemorySize);
        jsonMsg.AddField("graphicsDeviceName", SystemInfo.graphicsDeviceName);
        jsonMsg.AddField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
        jsonMsg.AddField("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
        jsonMsg.AddField("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate);
        if (SystemInfo.supportsShadows == true)
        {
            jsonMsg.AddField("supportsShadows",1);
        }
        else
        {            
            jsonMsg.AddField("supportsShadows",0);
        }
        if (SystemInfo.supportsRenderTextures == true)
        {
		    jsonMsg.AddField("supportsRenderTextures", 1);
        }
        else
        {
		    jsonMsg.AddField("supportsRenderTextures", 0);
        }
        if (SystemInfo.supportsImageEffects == true)
        {
            jsonMsg.AddField("supportsImageEffects",1);
        }
        else
        {
            jsonMsg.AddField("supportsImageEffects",0);
        }
        jsonMsg.AddField("supportedRenderTargetCount",SystemInfo.supportedRenderTargetCount);
        jsonMsg.AddField("deviceName",SystemInfo.deviceName);
        jsonMsg.AddField("deviceModel",SystemInfo.deviceModel);
        if (SystemInfo.supportsLocationService == true)
        {
            jsonMsg.AddField("supportsLocationService",1);
        }
        else
        {
            jsonMsg.AddField("supportsLocationService",0);
        }
        jsonMsg.AddField("screenSize",Game.getGame().ScreenPhysicsSize().ToString());
        jsonMsg.AddField("netWork",Game.getGame()._PhoneNetworkName);
        if (!float.IsInfinity(Screen.dpi))
        {
            jsonMsg.AddField("screenDpi", Screen.dpi.ToString());
        }
        else
        {
            jsonMsg.AddField("screenDpi","0");
        }
		
		jsonMsg.AddField("gameChannel","0010090000");
		
		jsonMsg.AddField("gameVersion","1.0.5");
		jsonMsg.AddField("gameAppKey", "YOUR_GAME_APP_KEY");
        jsonMsg.AddField("deviceUniqueIdentifier",Game.getGame()._PhoneMacAddress);
        Game.getGame().getRequest().SendGet(jsonMsg);
	}
	
	#endregion
	
    /// <summary>
    /// Handles the server's 5500 reply: reports login success to Game, shows the progress bar and
    /// starts the scene load.
    /// </summary>
    private void callBack5500()
    {
		Game.getGame().notifyLoginSucess();
		WSProgressBar.DoModal();
		StartCoroutine(LoadLevelResource());
    }
	
	/// <summary>
	/// Polls the async load each frame and passes its progress, from 0 to 1, to the progress bar; a
	/// null operation ends the coroutine at once.
	/// </summary>
	private IEnumerator LoadLevelResource()
	{
		AsyncOperation async = Application.LoadLevelAsync("LoadResource");
		if(async != null)
		{
			while(!async.isDone)
			{
				WSProgressBar.SetProgress(async.progress);
				yield return null;
			}
		}
	}
    #endregion
    #region Private Methods
	
	/// <summary>
	/// Skips a null form and empty keys or values, so a missing user field is left out of the post
	/// instead of being sent blank.
	/// </summary>
	void AddFieldPost(WWWForm form, string key, string value)
	{
		if(form == null || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value)) 
		{
			return;
		}
		form.AddField(key, value);
	}
	
    /// <summary>
    /// Posts the verify request, cmd 1000, with the SDK user's session fields and fixed channel and
    /// version values, then waits for the reply in a coroutine. Nothing is sent when there is no
    /// SDK user.
    /// </summary>
    private void SendSelfSeiviceVerify()
    {
        if (Game.getGame().dranenexUser != null)
        {
            // Only a "?" is appended to the URL; every field travels in the POST body built from
            // the form.
            string strUrl = Game.getGame().dranenexUser._dranenex_service + "?";

            int cmd = 1000;
            
            WWWForm form = new WWWForm();
            AddFieldPost(form, "cmd", cmd.ToString());
            AddFieldPost(form, "serverUrlPrefix", Game.getGame().dranenexUser._serverUrlPrefix);
            AddFieldPost(form, "wst", Game.getGame().dranenexUser._WST);
            AddFieldPost(form, "service", Game.getGame().dranenexUser._dranenex_service);
            AddFieldPost(form, "dranenexId", Game.getGame().dranenexUser._dranenex_id);
            AddFieldPost(form, "lang", Game.getGame().dranenexUser._dranenex_lang);
			
			AddFieldPost(form, "platform", Game.getGame().dranenexUser._dranenex_platform);
			
            AddFieldPost(form, "registerPlatform", Game.getGame().dranenexUser._dranenex_registerPlatform);
			
            AddFieldPost(form, "channel", "0010090000");
            AddFieldPost(form, "version", "1.0.5");
            
            WWW request = new WWW(strUrl, form);
            Game.DebugLog(strUrl);

            StartCoroutine(waitSelfSeiviceVerify(request));
        }
    }
    /// <summary>
    /// Waits for the reply, then branches on codeState. A value of 1 carries update and server
    /// data; -1 shows errInfo in a box whose handler quits the game. Any other value does nothing,
    /// and a transport error shows a disconnection box that also quits.
    /// </summary>
    private IEnumerator waitSelfSeiviceVerify(WWW request)
    {
        yield return request;
        if (request.error == null)
        {
            byte[] responseData = request.bytes;
 
			Debug.Log(System.Text.ASCIIEncoding.UTF8.GetString(responseData));
            JSONObject json = new JSONObject();
            json.ParseJson(System.Text.ASCIIEncoding.UTF8.GetString(responseData));
            if (json != null)
            {
                int type = json.GetField("codeState", JSONObject.Type.NULL).n;
                if (type == 1) //重定向
                {
					_tokenString = string.Empty;
                    // updateType 2 forces an update, and both of that box's buttons end in
                    // Application.Quit. For other values the connection data is stored: 0 connects
                    // at once, and any other value first offers an optional update.
                    int updateType = json.GetField("updateType", JSONObject.Type.NULL).n;
                    if (updateType == 2)
                    {
                        string msg = json.GetField("msg", JSONObject.Type.NULL).str;
                        Game.getGame().info1000._url = json.GetField("updateURL", JSONObject.Type.NULL).str;
                        WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxUpdateCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_Login_ForceUpdate, Localization.instance.Get("Login_1005"), msg, Localization.instance.Get("Update_UpdateClient"), Localization.instance.Get("Public_Exit"), false);
                    }
                    else
                    {
                        _address = json.GetField("address", JSONObject.Type.NULL).str;
                        _port = json.GetField("port", JSONObject.Type.NULL).n;
                        _b = json.GetField("b", JSONObject.Type.NULL).str;
                        // m is read as a long through ln; the other numbers are read through n.
                        _m = json.GetField("m", JSONObject.Type.LONG).ln;
                        _h = json.GetField("h", JSONObject.Type.NULL).str;
                        Game.getGame().info1000._client = json.GetField("client", JSONObject.Type.NULL).str;
                        Game.getGame().info1000._url = json.GetField("updateURL", JSONObject.Type.NULL).str;
                        if (updateType == 0)
                        {
                            Game.getGame().CreateConnectionsSocket(_address, _port);
							send5500(_b, _m, _h, _tokenString);
                        }
                        else
                        {
                            string msg = json.GetField("msg", JSONObject.Type.NULL).str;
                            WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxUpdateCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_Login_RecommendUpdate, Localization.instance.Get("Login_1005"), msg, Localization.instance.Get("Update_UpdateClient"), Localization.instance.Get("Public_Cancel"), false);
                        }
                    }
                }
                else if (type == -1)
                {
                    string message = json.GetField("errInfo", JSONObject.Type.NULL).str;
                    WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_ServerDisconnection, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null);
                }
            }
        }
        else
        {
			Debug.Log("WWW Error: "+ request.error);
			WSMessageBox.DoModal(new WSMessageBoxDelegate(WSMessageBoxCallback), (int)WSMessageBoxTag.WSMessageBox_Tag_ServerDisconnection, Localization.instance.Get("Login_1005"), Localization.instance.Get("Public_Disconnected"), 
								Localization.instance.Get("Sure"), null);
        }
        // Dispose runs on every path, after the response has been handled.
        request.Dispose();
    }
    /// <summary>
    /// Only the server-disconnection tag is handled, and it quits whichever button was pressed.
    /// </summary>
    private void WSMessageBoxCallback(int userData, int btIndex)
    {
		WSMessageBoxTag tag = (WSMessageBoxTag)userData;
		switch(tag)
		{
			case WSMessageBoxTag.WSMessageBox_Tag_ServerDisconnection:
				Game.getGame().QuitGame();
				break;
		}
    }
	/// <summary>
	/// Button 0 is the update button. A forced update opens the update URL and quits on either
	/// button. A recommended update only opens the URL, while the other button connects with the
	/// stored verify data and sends cmd 5500.
	/// </summary>
	private void WSMessageBoxUpdateCallback(int userData, int btIndex)
    {
		WSMessageBoxTag tag = (WSMessageBoxTag)userData;
		switch(tag)
		{
			case WSMessageBoxTag.WSMessageBox_Tag_Login_ForceUpdate:
				if(btIndex == 0)
				{
					Application.OpenURL(Game.getGame().info1000._url);
					Application.Quit();
				}
				else
				{
					Application.Quit();
				}
				break;
			case WSMessageBoxTag.WSMessageBox_Tag_Login_RecommendUpdate:
				if(btIndex == 0)
				{
					Application.OpenURL(Game.getGame().info1000._url);
				}
				else
				{
					Game.getGame().CreateConnectionsSocket(_address, _port);
					send5500(_b, _m, _h, _tokenString);
				}
				break;
		}
    }
    /// <summary>
    /// The editor uses fixed or test device values and continues at once. Devices use
    /// persistentDataPath, and the flow resumes only when the native DeviceInfo call replies to
    /// SDK_BackCall_DeviceInfo on this object's name.
    /// </summary>
    void InitGameData()
    {
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			Game.getGame().ApplicationDataPath				=	Application.dataPath;
			
			Game.getGame()._PhoneMacAddress					=	LoginSDK.TestMacAddress();
			Game.getGame()._AndroidSdCardPath				=	Application.dataPath;
			Game.getGame()._IosOpenUDID						=	"ios_open_udid_123456";
			InitFinshAfter();
		}
		else
		{
			Game.getGame().ApplicationDataPath				=	Application.persistentDataPath;
			SDK_PHONE.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", Game.ENABLELOG);
			SDK_PHONE.DeviceInfo(this.gameObject.name, "SDK_BackCall_DeviceInfo");
		}
    }
	/// <summary>
	/// Called by name from native code with a JSON string; copies the device fields into Game, then
	/// always continues the login flow.
	/// </summary>
	public void SDK_BackCall_DeviceInfo(string jsonStr)
	{
		Debug.Log(jsonStr);
		JSONObject deviceInfo	=	new JSONObject();
		deviceInfo.ParseJson(jsonStr);
		if(deviceInfo != null)
		{
			Game.getGame()._PhoneMacAddress					=	deviceInfo.GetField("macAddress", JSONObject.Type.NULL).str;
			Game.getGame()._AndroidSdCardPath				=	deviceInfo.GetField("sdCard", JSONObject.Type.NULL).str;
			Game.getGame()._AndroidIMEI						=	deviceInfo.GetField("imei", JSONObject.Type.NULL).str;
			Game.getGame()._AndroidSimSerialNumber			=	deviceInfo.GetField("simSerialNumber", JSONObject.Type.NULL).str;
			Game.getGame()._AndroidID						=	deviceInfo.GetField("androidID", JSONObject.Type.NULL).str;
			
            Game.getGame()._PhoneNetworkName                =   deviceInfo.GetField("netWorkName", JSONObject.Type.NULL).str;
		}
		InitFinshAfter();
	}
    #endregion

}
