/*
 * Links the account UI to the login SDK panel and to the user info view. Init registers three
 * completion callbacks with the LoginSDKUI singleton. A successful login and a logout both drop
 * the session, set the login type and reload the "Login" scene. A confirm box can clear the stored
 * password, and a once-per-day prompt suggests binding an unbound account. Both boxes share
 * WSMessageBoxCallback and are told apart by their tag.
 */
using UnityEngine;

public class LoginInfoController : MonoBehaviour
{
	GameObject _motherAnchor;
	UserInfo _userInfo;

	/// <summary>
	/// Must run before the other methods, since the SDK callbacks and the view refresh depend on
	/// the fields set here.
	/// </summary>
	public void Init(UserInfo userInfo, GameObject motherAnchor)
	{
		_motherAnchor = motherAnchor;
		
		_userInfo = userInfo;
		
		LoginSDKUI.Instance.Init(_motherAnchor, LoginOK, RegistrationOK, ModifPasswoldOK);
		
	}
	
	/// <summary>
	/// Called by the SDK after a login. The socket is closed and the switch login type is set
	/// before the scene reload, so the Login scene starts a fresh connection in switch mode.
	/// </summary>
	void LoginOK()
	{
		Game.getGame().DisconnectSocket();
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_SWITCH;
		Application.LoadLevel("Login");
	}
	
	void RegistrationOK()
	{
		if(_userInfo != null)
		{
			Debug.Log("RegistrationOK");
			_userInfo.UpdatePlyaerInfoView();
		}
	}
	
	void ModifPasswoldOK()
	{

	}
	
	public void SwitchAccount()
	{
		LoginSDKUI.Instance.OpenSwitchAccount();
	}
	
	public void OpenRegistrationUI()
	{
		LoginSDKUI.Instance.OpenRegistrationUI();
	}
	
	public void OpenModifPasswold()
	{
		LoginSDKUI.Instance.OpenModifPasswold();
	}
	
	
	public void Logout()
	{
		LoginSDKUI.Instance.Logout();
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_LOGOUT;
		Application.LoadLevel("Login");
	}
	
	public void LoginPropmt()
	{
		Propmt();
	}
	
	public void ClearPW()
	{
		WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_ClearPWSure, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1031"), Localization.instance.Get("Sure"), Localization.instance.Get("Cancel"));
	}
	
	private void ClearPWSure()
	{
		LoginSDKUI.Instance.ClearPassword();
	}
	
	// 提示用户开启联通之门
	private void Propmt()
	{
		if(Game.getGame().dranenexUser._dranenex_isbind == 1)
		{
			return;//　已经绑定
		}
		
		// The date is compared as a culture-formatted short date string, so the prompt shows at
		// most once per distinct string. On the first run, the stored value is missing, localDate
		// stays empty and the prompt shows.
		string date = System.DateTime.Now.ToShortDateString();
		
		string localDate = string.Empty;//　上次提示日期
		if(PlayerPrefs.HasKey("Dranenex_PromptData"))
		{
			localDate = PlayerPrefs.GetString("Dranenex_PromptData");
		}
		else
		{
			PlayerPrefs.SetString("Dranenex_PromptData", date);
		}

		if( date != localDate )
		{
			WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_Propmt, Localization.instance.Get("Login_1005"), Localization.instance.Get("Login_1025"), Localization.instance.Get("Sure"), Localization.instance.Get("Cancel"));
			PlayerPrefs.SetString("Dranenex_PromptData",date);
		}
	}
	
	/// <summary>
	/// btIndex 0 is the first button, labeled "Sure". Any other index, or an unknown tag, does
	/// nothing.
	/// </summary>
	private void WSMessageBoxCallback(int userData, int btIndex)
	{
		switch((WSMessageBoxTag)userData)
		{
		case WSMessageBoxTag.WSMessageBox_Tag_Propmt:
			if(btIndex == 0)
			{
				// 玩家决定提前联通之门
				OpenRegistrationUI();
			}
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_ClearPWSure:
			if(btIndex == 0)
			{
				// 玩家确认清除密码
				ClearPWSure();
				if(_userInfo != null)
				{
					_userInfo.UpdatePlyaerInfoView();
				}
			}
			break;
		default:
			break;
		}
	}
}
