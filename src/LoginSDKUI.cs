/*
 * Runs the account login flow for a Unity scene. It owns a LoginSDK component, gives it a user
 * record rebuilt from saved preferences and device data, and turns each HTTP result into the next
 * step. Init must run first: it stores the NGUI parent and the success callbacks, loads the dialog
 * prefabs, attaches LoginSDK with HttpCallBack as its result hook, and fills the user record. The
 * public calls send requests, and HttpCallBack reads the command and result code to open a dialog,
 * send a ticket login, or persist the account. Dialog presses come back through ButtonCallBack as
 * ButtonEvent indices, which are validated before anything is sent.
 */
using LitJson;
using UnityEngine;

public class LoginSDKUI : MonoBehaviour
{
	/// <summary>
	/// InitDranenexUser copies these constants into the user record on every call, so they override
	/// any saved values for app, region, source, platform and language.
	/// </summary>
	public const string URL_MY_Seivice		= "http://service.example:19999/";
	public const string APPID				= "YOUR_APP_ID";
	public const string APP_SECTET			= "YOUR_APP_SECRET";
	public const string SOURCEAREA			= "Europe_And_America";
	public const string SOURCE				= "haizhan_add_en";
	public const string PLATFORM			= "add";
	public const string LANG				= "en";

	private static LoginSDKUI _instance = null;
	/// <summary>
	/// Lazily resolves the single instance. It first looks for a LoginSDKUI already in the scene;
	/// if there is none, it creates a "LoginModule" object that survives scene loads.
	/// </summary>
	public static LoginSDKUI Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (LoginSDKUI)FindObjectOfType(typeof(LoginSDKUI));
				if(_instance==null)
				{
					GameObject obj = new GameObject("LoginModule");
					DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<LoginSDKUI>();
				}
			}
			return _instance;
		}
	}
	
	private GameObject					NGUI_Parent				= null;
	/// <summary>
	/// Success callbacks set by Init; each is invoked only when it is non-null.
	/// </summary>
	private OnEventWithNoArgs			_OnEventLoginOK			= null;
	private OnEventWithNoArgs			_OnEventRegistrationOK	= null;
	private OnEventWithNoArgs			_OnEventModifPasswoldOK	= null;
	
	/// <summary>
	/// Added in Init and dereferenced by almost every method here, so those methods need Init to
	/// have run first.
	/// </summary>
	private LoginSDK			    	loginSDK				= null;
	/// <summary>
	/// Each Open method returns early while its reference is non-null. Unity's overloaded ==
	/// reports a destroyed component as null, so a dialog can be opened again once it has been
	/// destroyed.
	/// </summary>
	private LoginUIController			loginUI					= null;
	private LoginBindUI					loginRegistrationUI		= null;
	private LoginBindUI					loginModifPasswold		= null;

	/// <summary>
	/// Loaded in Init. A null prefab makes the matching Open method do nothing.
	/// </summary>
	private GameObject					_prefab_loginUI			= null;
	private GameObject					_prefab_RegistrationUI	= null;
	private GameObject					_prefab_ModifPasswold	= null;	
	private GameObject					_alertPrefab			= null;

	/// <summary>
	/// Binds loginSDK to the shared Game user, creating that user if needed, then overlays saved
	/// identity. A PlayerPrefs record supplies id, ticket and password. Only when that record is
	/// absent does the area-keyed Android id record supply id and email. App, device and platform
	/// fields are then rewritten from constants and the device on every call.
	/// </summary>
	private void InitDranenexUser()
	{
		if(Game.getGame().dranenexUser == null)
		{
			Game.getGame().dranenexUser = new DranenexUser();
		}
		loginSDK._dranenexUser = Game.getGame().dranenexUser;

		if(loginSDK._dranenexUser != null)
		{
			DranenexUser wisUser = DranenexUser.LoadDranenexUserFormPlayerPrefs();
			if(wisUser != null)
			{
				loginSDK._dranenexUser._dranenex_id = wisUser._dranenex_id;
				loginSDK._dranenexUser._dranenex_WTGT = wisUser._dranenex_WTGT;
				loginSDK._dranenexUser._dranenex_wsPassword = wisUser._dranenex_wsPassword;				
			}

			// Checks wisUser == null again, so the Android record never overrides a PlayerPrefs
			// record.
			if(wisUser == null && DranenexUser.ExistsAndroidDranenexId(LoginSDKUI.SOURCEAREA))
			{
				DranenexUser androidIDUser = DranenexUser.LoadAndroidDranenexId(LoginSDKUI.SOURCEAREA);
				if(androidIDUser != null)
				{
					loginSDK._dranenexUser._dranenex_id = androidIDUser._dranenex_id;
					loginSDK._dranenexUser._dranenex_wsmail = androidIDUser._dranenex_wsmail;
				}
			}

			loginSDK._dranenexUser._dranenex_appid 							= LoginSDKUI.APPID;
			loginSDK._dranenexUser._dranenex_app_secret 						= LoginSDKUI.APP_SECTET;
			loginSDK._dranenexUser._dranenex_device_model						= LoginSDK.DeviceModel();
			loginSDK._dranenexUser._dranenex_lang								= LoginSDKUI.LANG;
			loginSDK._dranenexUser._dranenex_macid 							= LoginSDK.MacAddress();
			loginSDK._dranenexUser._dranenex_platform						 	= LoginSDKUI.PLATFORM;
			loginSDK._dranenexUser._dranenex_service							= LoginSDKUI.URL_MY_Seivice;
			loginSDK._dranenexUser._dranenex_sourceArea						= LoginSDKUI.SOURCEAREA;
			loginSDK._dranenexUser._dranenex_version 							= "1.0.2";
			loginSDK._dranenexUser._fenlenor_source 							= LoginSDKUI.SOURCE;
			
			loginSDK._dranenexUser._dranenex_androidID 						= Game.getGame()._AndroidID;
			loginSDK._dranenexUser._dranenex_IMEI 							= Game.getGame()._AndroidIMEI;
			loginSDK._dranenexUser._dranenex_SimSerialNumber 					= Game.getGame()._AndroidSimSerialNumber;			
			loginSDK._dranenexUser._dranenex_device_id 						= loginSDK.DeviceID();
		}		
	}

	/// <summary>
	/// Can be called again: it keeps an existing LoginSDK but rebinds the callback, reloads the
	/// prefabs and re-fills the user record.
	/// </summary>
	public void Init(GameObject ngui_Parent, OnEventWithNoArgs OnEventLoginOK=null, OnEventWithNoArgs OnEventRegistrationOK=null, OnEventWithNoArgs OnEventModifPasswoldOK=null)							
	{
		NGUI_Parent 			= ngui_Parent;
		_OnEventLoginOK 		= OnEventLoginOK;
		_OnEventRegistrationOK 	= OnEventRegistrationOK;
		_OnEventModifPasswoldOK = OnEventModifPasswoldOK;
		
		//load资源
		_alertPrefab 			= (GameObject)Resources.Load("UI/Alert");		
		_prefab_loginUI 		= (GameObject)Resources.Load("UI/LoginUI");
		_prefab_RegistrationUI 	= (GameObject)Resources.Load("UI/LoginRegistrationUI");
		_prefab_ModifPasswold 	= (GameObject)Resources.Load("UI/LoginModifPasswold");
		if(loginSDK == null)
		{
			loginSDK = gameObject.AddComponent<LoginSDK>();			
		}
		// Every SDK response for login, ticket, registration and password change arrives in
		// HttpCallBack.
		loginSDK._httpCallbackEvent = new OnEventWithHTTP(HttpCallBack);

		// Logging is on only when Game.ENABLELOG is exactly 1.
		bool enableLog = false;
		if(Game.ENABLELOG == 1)
		{
			enableLog = true;
		}
		LoginSDK.enableLogging(enableLog);

		// Runs last because it writes into loginSDK, which must exist by now.
		InitDranenexUser();
	}

	/// <summary>
	/// These integers are handed to the dialogs' init calls and returned through ButtonCallBack, so
	/// the values must match the cases there.
	/// </summary>
	public enum ButtonEvent : int
	{
		Button_LoginUI_Login					= 0,
		Button_LoginUI_ResetPasswold			= 1,		
		
		Button_RegistrationUI_Sure				= 2,
		Button_RegistrationUI_Cancel			= 3,
		
		Button_ModifPasswoldUI_Sure				= 4,
		Button_ModifPasswoldUI_Cancel			= 5,
	}
	
	/// <summary>
	/// Starts the flow with an id login; HttpCallBack handles the answer under Protocal_Login.
	/// </summary>
	public void Login()
	{
		loginSDK.SendLogin(LoginSDK.LoginType.DRANENEX_LOGIN_ID);
	}
	
	/// <summary>
	/// Stores the self-account flag as 1 or 0 and saves the user to PlayerPrefs. If no area-keyed
	/// Android id record exists, one is created. If an old-format record exists, it is overwritten
	/// only when its id matches the current user, so a different account never replaces it. The
	/// login callback fires last.
	/// </summary>
	private void LoginFinish()
	{
		//---------------------save to UserPrefs
		if(loginSDK.isSelfAccount())
		{
			loginSDK._dranenexUser._dranenex_SelfAccount = 1;
		}
		else
		{
			loginSDK._dranenexUser._dranenex_SelfAccount = 0;
		}
		DranenexUser.SaveDranenexUserToPlayerPrefs(loginSDK._dranenexUser);

		if(!DranenexUser.ExistsAndroidDranenexId(SOURCEAREA))
		{
			DranenexUser.SaveAndroidDranenexId(loginSDK._dranenexUser, SOURCEAREA);
		}
		else if(DranenexUser.isOldEditionAndroidDranenexId(LoginSDKUI.SOURCEAREA))			//解决handleResult传入的DranenexUser参数做了修改引起账户不一致的问题
		{
			DranenexUser androidID_User = DranenexUser.LoadAndroidDranenexId(SOURCEAREA);
			if(androidID_User != null)
			{
				if(loginSDK._dranenexUser._dranenex_id == androidID_User._dranenex_id)
				{
					DranenexUser.SaveAndroidDranenexId(loginSDK._dranenexUser, SOURCEAREA);
				}
			}
		}

		if(_OnEventLoginOK != null)
		{
			_OnEventLoginOK();
		}
	}
	
	/// <summary>
	/// If the dialog is already open it returns at once, so the email and title are not refreshed.
	/// Example: a brand-new account (login_type 2) calls this with true, which leaves the email
	/// empty, passes true to setButtonClose and uses title key Login_1029.
	/// </summary>
	private void OpenLoginUI(bool isSwitch)
	{
		if(loginUI != null)
		{
			return;
		}
		
		if(_prefab_loginUI != null)
		{
			GameObject obj = Instantiate(_prefab_loginUI) as GameObject;
			if(obj != null && NGUI_Parent != null)
			{
				Transform t 			= obj.transform;
				t.parent 				= NGUI_Parent.transform;
				// All three dialogs use the same local placement and copy the parent's layer, so
				// the camera drawing that layer also draws them.
				t.localPosition 		= Vector3.zero + new Vector3(0, 0, -550);
				t.localRotation 		= Quaternion.identity;
				t.localScale 			= Vector3.one;
				obj.layer 				= NGUI_Parent.layer;
				
				loginUI 				= obj.GetComponent<LoginUIController>();
				// Passes this GameObject and the method name ButtonCallBack along with the
				// reset-password and login indices; the dialog reports presses back by index.
				loginUI.init(this.gameObject, "ButtonCallBack", (int)LoginSDKUI.ButtonEvent.Button_LoginUI_ResetPasswold, (int)LoginSDKUI.ButtonEvent.Button_LoginUI_Login, -1, true);
			}
		}
		
		if(loginUI != null)
		{
			if(!isSwitch)
			{
				loginUI.setEmailText(loginSDK._dranenexUser._dranenex_wsmail);
			}
			
			loginUI.setButtonClose(isSwitch);
			if(isSwitch)
			{
				loginUI.SetTitle(Localization.instance.Get("Login_1029"));
			}
			else
			{
				loginUI.SetTitle(Localization.instance.Get("Login_1030"));
			}
		}	
	}
	
	/// <summary>
	/// Only asks the dialog to close and leaves loginUI as it is.
	/// </summary>
	private void CloseLoginUI()
	{
		if(loginUI != null)
		{
			loginUI.Close();
		}
	}
	
	public void OpenRegistrationUI()
	{
		if(loginRegistrationUI != null)
		{
			return;
		}
		
		if(_prefab_RegistrationUI != null)
		{
			GameObject obj = Instantiate(_prefab_RegistrationUI) as GameObject;
			if(obj != null && NGUI_Parent != null)
			{
				Transform t 			= obj.transform;
				t.parent 				= NGUI_Parent.transform;
				t.localPosition 		= Vector3.zero + new Vector3(0, 0, -550);
				t.localRotation 		= Quaternion.identity;
				t.localScale 			= Vector3.one;
				obj.layer 				= NGUI_Parent.layer;
				
				loginRegistrationUI 	= obj.GetComponent<LoginBindUI>();
				loginRegistrationUI.init( this.gameObject, "ButtonCallBack", (int)LoginSDKUI.ButtonEvent.Button_RegistrationUI_Sure, (int)LoginSDKUI.ButtonEvent.Button_RegistrationUI_Cancel);
			}
		}
	}
	
	private void CloseRegistrationUI()
	{
		if(loginRegistrationUI != null)
		{
			loginRegistrationUI.Close();
		}
	}
	
	public void OpenModifPasswold()
	{
		if(loginModifPasswold != null)
		{
			return;
		}
		
		if(_prefab_ModifPasswold != null)
		{
			GameObject obj = Instantiate(_prefab_ModifPasswold) as GameObject;
			if(obj != null && NGUI_Parent != null)
			{
				Transform t 			= obj.transform;
				t.parent 				= NGUI_Parent.transform;
				t.localPosition 		= Vector3.zero + new Vector3(0, 0, -550);
				t.localRotation 		= Quaternion.identity;
				t.localScale 			= Vector3.one;
				obj.layer 				= NGUI_Parent.layer;
				
				loginModifPasswold 		= obj.GetComponent<LoginBindUI>();
				loginModifPasswold.init( this.gameObject, "ButtonCallBack", (int)LoginSDKUI.ButtonEvent.Button_ModifPasswoldUI_Sure, (int)LoginSDKUI.ButtonEvent.Button_ModifPasswoldUI_Cancel);
			}
		}
	}
	
	public void CloseModifPasswold()
	{
		if(loginModifPasswold != null)
		{
			loginModifPasswold.Close();
		}
	}

	public void OpenSwitchAccount()
	{
		loginSDK.SendLogin(LoginSDK.LoginType.DRANENEX_LOGIN_SWITCH);
	}
	
	public void OpenResetPasswold()
	{
		loginSDK.SendResetPasswold();
	}
	
	/// <summary>
	/// The order matters: saved prefs are deleted, the in-memory record is cleared, Game drops its
	/// reference, and then InitDranenexUser builds a fresh record. With PlayerPrefs gone, only the
	/// Android id record can restore id and email.
	/// </summary>
	public void Logout()
	{
		DranenexUser.DeleteDranenexUserFormPlayerPrefs();
		loginSDK._dranenexUser.Clear();
		Game.getGame().dranenexUser = null;
		InitDranenexUser();
	}
	
	/// <summary>
	/// With the stored password empty, the next bound-account login result fails the check in
	/// HttpCallBack and opens the manual login dialog instead of auto-login.
	/// </summary>
	public void ClearPassword()
	{
		loginSDK._dranenexUser._dranenex_wsPassword = string.Empty;
		DranenexUser.SaveDranenexUserToPlayerPrefs(loginSDK._dranenexUser);
	}
	
	public bool isLocalRegisterPassword()															//在本地是否有账户和密码
	{
		return loginSDK.isLocalRegisterPassword();
	}
	
	#region 
	
	/// <summary>
	/// userData is the tag given to DoModal. Only button 0 on the two success tags closes a dialog;
	/// any other combination does nothing.
	/// </summary>
	private void WSMessageBoxCallback(int userData, int btIndex)
	{
		switch((WSMessageBoxTag)userData)
		{
		case WSMessageBoxTag.WSMessageBox_Tag_ModifSuccess:
			if(0 == btIndex )
			{
				CloseModifPasswold();
			}
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_RegisSuccess:
			if(0 == btIndex )
			{
				CloseRegistrationUI();
			}
			break;
		default:
			break;
		}
	}
	
	#endregion
	
	/// <summary>
	/// result -1 shows the server message for any command, and no case below acts on -1. Otherwise
	/// 1 means the step is done, 0 means another step is needed, and -2 on a ticket means
	/// rejection.
	/// </summary>
	private void HttpCallBack(int cmd, int result, string code, string message)
	{
		if (result == -1)
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null, false);
		}

        switch ((LoginSDK.LoginProtocol)cmd)
        {
			case LoginSDK.LoginProtocol.Protocal_Login:
				if (result == 0)
				{
					// A brand-new account opens the dialog in switch mode.
					if(loginSDK._dranenexUser._dranenex_login_type == 2)		//全新账号
					{
						OpenLoginUI(true);
					}
					else if(loginSDK._dranenexUser._dranenex_isbind == 0)		//是否绑定过账号，连接验证：是0否1
					{
						// An unbound account logs in by id without asking the user.
						loginSDK.SendLoginTocket(LoginSDK.LoginType.DRANENEX_LOGIN_ID);
					}
					else
					{
                        Debug.Log(loginSDK._dranenexUser._dranenex_wsmail);
                        // Auto-login is used only when both saved email and password are
                        // non-empty. The remember flag comes from the dialog's checkbox, or false
                        // if no dialog exists.
                        if(loginSDK._dranenexUser._dranenex_wsmail	 != null && loginSDK._dranenexUser._dranenex_wsmail	  != string.Empty
						&& loginSDK._dranenexUser._dranenex_wsPassword != null && loginSDK._dranenexUser._dranenex_wsPassword != string.Empty)
						{
							bool autologin = false;
							if(loginUI != null)
							{
								autologin = loginUI.IsChecked();
							}
							loginSDK.SendLoginTocket(LoginSDK.LoginType.DRANENEX_LOGIN_AUTO, loginSDK._dranenexUser._dranenex_wsmail, loginSDK._dranenexUser._dranenex_wsPassword, autologin);
						}
						else
						{
							OpenLoginUI(false);
						}
					}
				}
				else if (result == 1)
				{
					CloseLoginUI();
					LoginFinish();
				}
				break;
			case LoginSDK.LoginProtocol.Protocal_LoginTocket:
				if(result == 0)
				{
					// Same bind test as the login step: unbound accounts retry by id, bound ones
					// need the dialog.
					if(loginSDK._dranenexUser._dranenex_isbind == 0)
					{
						loginSDK.SendLoginTocket(LoginSDK.LoginType.DRANENEX_LOGIN_ID);
					}
					else
					{
						OpenLoginUI(false);
					}
				}
				else if(result == 1)
				{
					CloseLoginUI();
					LoginFinish();
				}
				else if(result == -2)
				{
					//判断是否是本地账户验证产生的结果
					if(loginSDK.CurLoginType() == LoginSDK.LoginType.DRANENEX_LOGIN_AUTO)
					{
						OpenLoginUI(false);
						ClearPassword();
					}
					else
					{
						WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), message, Localization.instance.Get("Sure"), null, false);
					}
				}
				break;
			case LoginSDK.LoginProtocol.Protocal_Registration:
				if(result == 1)
				{
					// The Android id record is stored only for self accounts. The message box is
					// tagged so its first button closes the registration dialog, and the callback
					// fires at once rather than after the box is dismissed.
					if(loginSDK.isSelfAccount())
					{
						DranenexUser.SaveAndroidDranenexId(loginSDK._dranenexUser, SOURCEAREA);
					}
					WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_RegisSuccess, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1006"), Localization.instance.Get("Sure"), null, false);
					
					if(_OnEventRegistrationOK != null)
					{
						_OnEventRegistrationOK();
					}
				}
				break;
			case LoginSDK.LoginProtocol.Protocal_ModifPasswold:
				if(result == 1)
				{
					// Clears the stored password so the old one is not sent by a later auto-login.
					ClearPassword();
					WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_ModifSuccess, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1007"), Localization.instance.Get("Sure"), null, false);
					
					if(_OnEventModifPasswoldOK != null)
					{
						_OnEventModifPasswoldOK();
					}
				}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Each branch checks its inputs in order, shows one box for the first failure and returns
	/// without sending.
	/// </summary>
	private void ButtonCallBack(int buttonIndex)
	{
		switch((ButtonEvent)buttonIndex)
		{
		case ButtonEvent.Button_LoginUI_Login:
			string email = loginUI.EmailText();
			string password = loginUI.PasswoldText();

			if(email == string.Empty)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1000"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(password == string.Empty)
			{	
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1001"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			// Email format is checked only after both fields are non-empty.
			if(!LoginSDK.VerifyEmail(email))
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1002"), Localization.instance.Get("Sure"), null, false);
				return;
			}

			bool autoLogin = false;
			
			if(loginUI != null)
			{
				// The checkbox value is sent with the request and decides whether the credentials
				// are kept for auto-login.
				autoLogin = loginUI.IsChecked();			//连接服务器完毕后开始自动登录？	                
            }
			
			loginSDK.SendLoginTocket(LoginSDK.LoginType.DRANENEX_LOGIN_MAIL, email, password, autoLogin);
			break;
		case ButtonEvent.Button_LoginUI_ResetPasswold:
			OpenResetPasswold();
			break;
		case ButtonEvent.Button_ModifPasswoldUI_Sure:
			string oldPassword = loginModifPasswold.PasswordText();
			string newPassword = loginModifPasswold.PasswordText2();
			string newPassword2= loginModifPasswold.PasswordText3();
			
			if(oldPassword == string.Empty || newPassword == string.Empty|| newPassword2== string.Empty)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1001"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(!LoginSDK.VerifyPasswold(newPassword))
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1009"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(newPassword != newPassword2)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1003"), Localization.instance.Get("Sure"), null, false);
				return;
			}

			// Example: old "abc1", new and repeat "abc1" pass the earlier checks but stop here
			// with Login_1033.
			if(oldPassword == newPassword)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1033"), Localization.instance.Get("Sure"), null, false);
				return;	
			}

			// Uses the saved account email, not a field from the dialog.
			loginSDK.SendModifPasswold(loginSDK._dranenexUser._dranenex_wsmail, oldPassword, newPassword);
			break;
		case ButtonEvent.Button_ModifPasswoldUI_Cancel:	

			CloseModifPasswold();
			break;
		case ButtonEvent.Button_RegistrationUI_Sure:
			string email_r = loginRegistrationUI.EmailText();
			string password_r = loginRegistrationUI.PasswordText();
			string password2_r = loginRegistrationUI.PasswordText2();
			
			if(email_r == string.Empty)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1000"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(!LoginSDK.VerifyEmail(email_r))
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1002"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(password_r == string.Empty || password2_r == string.Empty)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1001"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			// Only the repeat field is checked for strength, but the equality check below means a
			// request is sent only when both fields are identical.
			if(!LoginSDK.VerifyPasswold(password2_r))
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1009"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			if(password_r != password2_r)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1003"), Localization.instance.Get("Sure"), null, false);
				return;
			}
			
			loginSDK.SendRegistration(email_r, password_r);
			break;
		case ButtonEvent.Button_RegistrationUI_Cancel:
			CloseRegistrationUI();
			break;
		default:
			break;
		}
	}
}
