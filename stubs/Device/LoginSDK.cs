// Stand-in for the account sign-in SDK plug-in: accounts kept in PlayerPrefs on this machine, answered
// through _httpCallbackEvent(cmd, result, code, message) a frame later, as the SDK's HTTP replies arrive.
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class LoginSDK : MonoBehaviour
{
	public enum LoginType
	{
		DRANENEX_LOGIN_ID,		// this device's account
		DRANENEX_LOGIN_SWITCH,	// ask for another account's e-mail and password
		DRANENEX_LOGIN_AUTO,	// the stored e-mail and password
		DRANENEX_LOGIN_MAIL,	// an e-mail and password typed in
	}

	public enum LoginProtocol
	{
		Protocal_Login,
		Protocal_LoginTocket,
		Protocal_Registration,
		Protocal_ModifPasswold,
	}

	public const int LOGIN_TYPE_SWITCH = 2;	// _dranenex_login_type that makes the UI ask for another account

	public static string AndroidDranenexPath = "/Dranenex";

	public DranenexUser _dranenexUser;
	public OnEventWithHTTP _httpCallbackEvent;

	static bool _logging;
	LoginType _curLoginType = LoginType.DRANENEX_LOGIN_ID;

	const string KEY = "LoginSDK.";

	public static void enableLogging(bool enable)
	{
		_logging = enable;
	}

	public static void DebugLog(string tag, string message)
	{
		if(_logging)
			Debug.Log("LoginSDK " + tag + ": " + message);
	}

	public static string DeviceModel()
	{
		return SystemInfo.deviceModel;
	}

	// The first network card's hardware address, else the test address.
	public static string MacAddress()
	{
		try {
			foreach(NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
				byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
				if(nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6)
					return FormatMac(mac);
			}
		} catch(Exception) {
		}
		return TestMacAddress();
	}

	// A locally administered address made from this device's id, stable as long as its PlayerPrefs.
	public static string TestMacAddress()
	{
		byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(DeviceIdentifier()));
		byte[] mac = new byte[6];
		Array.Copy(hash, mac, 6);
		mac[0] = (byte)((mac[0] & 0xFC) | 0x02);
		return FormatMac(mac);
	}

	public static bool VerifyEmail(string mail)
	{
		return mail != null && mail.Length <= 64
			&& Regex.IsMatch(mail, @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$");
	}

	// 6 to 16 letters, digits or ASCII symbols, no spaces.
	public static bool VerifyPasswold(string password)
	{
		return password != null && Regex.IsMatch(password, @"^[\x21-\x7E]{6,16}$");
	}

	public string DeviceID()
	{
		return DeviceIdentifier();
	}

	public LoginType CurLoginType()
	{
		return _curLoginType;
	}

	// The signed-in account is the one this device made.
	public bool isSelfAccount()
	{
		return _dranenexUser != null && _dranenexUser._dranenex_id != ""
			&& PlayerPrefs.GetString(KEY + "device." + DeviceIdentifier(), "") == _dranenexUser._dranenex_id;
	}

	public bool isLocalRegisterPassword()
	{
		return _dranenexUser != null && !string.IsNullOrEmpty(_dranenexUser._dranenex_wsmail)
			&& !string.IsNullOrEmpty(_dranenexUser._dranenex_wsPassword);
	}

	// Device sign-in: a new device gets a new account; a known account with an e-mail answers 0 so that
	// the UI signs in with e-mail and password; SWITCH answers 0 with login type 2 (the UI asks for an account).
	public void SendLogin(LoginType type)
	{
		_curLoginType = type;
		if(type == LoginType.DRANENEX_LOGIN_SWITCH) {
			_dranenexUser._dranenex_login_type = LOGIN_TYPE_SWITCH;
			Answer(LoginProtocol.Protocal_Login, 0, "switch account");
			return;
		}
		_dranenexUser._dranenex_login_type = (int)type;
		if(string.IsNullOrEmpty(_dranenexUser._dranenex_id)) {
			string deviceKey = KEY + "device." + DeviceIdentifier();
			string id = PlayerPrefs.GetString(deviceKey, "");
			if(id == "") {
				id = NewAccountId();
				PlayerPrefs.SetString(deviceKey, id);
				DebugLog("SendLogin", "new account " + id);
			}
			_dranenexUser._dranenex_id = id;
		}
		string mail = PlayerPrefs.GetString(KEY + "mail." + _dranenexUser._dranenex_id, "");
		_dranenexUser._dranenex_isbind = (byte)(mail == "" ? 0 : 1);
		if(mail == "") {
			SignIn(_dranenexUser._dranenex_id, "", "");
			Answer(LoginProtocol.Protocal_Login, 1, "ok");
		} else {
			_dranenexUser._dranenex_wsmail = mail;
			Answer(LoginProtocol.Protocal_Login, 0, "account has an e-mail");
		}
	}

	// Ticket sign-in of the device account (not bound to an e-mail).
	public void SendLoginTocket(LoginType type)
	{
		_curLoginType = type;
		string id = _dranenexUser._dranenex_id;
		if(string.IsNullOrEmpty(id)) {
			Answer(LoginProtocol.Protocal_LoginTocket, -2, "no account on this device");
		} else if(PlayerPrefs.GetString(KEY + "mail." + id, "") != "") {
			_dranenexUser._dranenex_isbind = 1;
			Answer(LoginProtocol.Protocal_LoginTocket, 0, "account has an e-mail");
		} else {
			_dranenexUser._dranenex_isbind = 0;
			SignIn(id, "", "");
			Answer(LoginProtocol.Protocal_LoginTocket, 1, "ok");
		}
	}

	// Sign-in with an e-mail and password: a registered pair signs in, anything else is refused (-2).
	public void SendLoginTocket(LoginType type, string mail, string password, bool autoLogin)
	{
		_curLoginType = type;
		string id = mail == null ? "" : PlayerPrefs.GetString(KEY + "account." + mail.ToLowerInvariant(), "");
		if(id == "" || PlayerPrefs.GetString(KEY + "password." + id, "") != Hash(id, password)) {
			Answer(LoginProtocol.Protocal_LoginTocket, -2, "Wrong e-mail or password.");
			return;
		}
		_dranenexUser._dranenex_isbind = 1;
		SignIn(id, PlayerPrefs.GetString(KEY + "mail." + id, mail), autoLogin || type == LoginType.DRANENEX_LOGIN_AUTO ? password : "");
		Answer(LoginProtocol.Protocal_LoginTocket, 1, "ok");
	}

	// Binds an e-mail and password to the signed-in account (a new account if there is none).
	public void SendRegistration(string mail, string password)
	{
		if(!VerifyEmail(mail) || !VerifyPasswold(password)) {
			Answer(LoginProtocol.Protocal_Registration, -1, "Invalid e-mail or password.");
			return;
		}
		string mailKey = KEY + "account." + mail.ToLowerInvariant();
		if(PlayerPrefs.GetString(mailKey, "") != "") {
			Answer(LoginProtocol.Protocal_Registration, -1, "This e-mail is already registered.");
			return;
		}
		string id = _dranenexUser._dranenex_id;
		if(string.IsNullOrEmpty(id) || PlayerPrefs.GetString(KEY + "mail." + id, "") != "")
			id = NewAccountId();
		PlayerPrefs.SetString(mailKey, id);
		PlayerPrefs.SetString(KEY + "mail." + id, mail);
		PlayerPrefs.SetString(KEY + "password." + id, Hash(id, password));
		_dranenexUser._dranenex_isbind = 1;
		SignIn(id, mail, password);
		Answer(LoginProtocol.Protocal_Registration, 1, "ok");
	}

	// Changes the password of the account of that e-mail; the old password must match.
	public void SendModifPasswold(string mail, string oldPassword, string newPassword)
	{
		string id = mail == null ? "" : PlayerPrefs.GetString(KEY + "account." + mail.ToLowerInvariant(), "");
		if(id == "" || PlayerPrefs.GetString(KEY + "password." + id, "") != Hash(id, oldPassword)) {
			Answer(LoginProtocol.Protocal_ModifPasswold, -1, "The old password is wrong.");
			return;
		}
		if(!VerifyPasswold(newPassword)) {
			Answer(LoginProtocol.Protocal_ModifPasswold, -1, "Invalid new password.");
			return;
		}
		PlayerPrefs.SetString(KEY + "password." + id, Hash(id, newPassword));
		Answer(LoginProtocol.Protocal_ModifPasswold, 1, "ok");
	}

	// The SDK sends its reset page to the browser; the service mails the link.
	public void SendResetPasswold()
	{
		string mail = _dranenexUser == null ? "" : _dranenexUser._dranenex_wsmail;
		Application.OpenURL(LoginSDKUI.URL_MY_Seivice + "?cmd=resetPassword&mail=" + Uri.EscapeDataString(mail == null ? "" : mail));
	}

	void SignIn(string id, string mail, string password)
	{
		_dranenexUser._dranenex_id = id;
		_dranenexUser._dranenex_wsmail = mail;
		_dranenexUser._dranenex_wsPassword = password;
		_dranenexUser._WST = Guid.NewGuid().ToString("N");
		_dranenexUser._dranenex_WTGT = _dranenexUser._WST;
		_dranenexUser._loginTicket = _dranenexUser._WST;
		_dranenexUser._serverUrlPrefix = _dranenexUser._dranenex_service;
		_dranenexUser._dranenex_registerPlatform = _dranenexUser._dranenex_platform;
		DebugLog("SignIn", id + " " + mail);
	}

	void Answer(LoginProtocol cmd, int result, string message)
	{
		DebugLog(cmd.ToString(), result + " " + message);
		StartCoroutine(AnswerNextFrame((int)cmd, result, message));
	}

	IEnumerator AnswerNextFrame(int cmd, int result, string message)
	{
		yield return null;
		if(_httpCallbackEvent != null)
			_httpCallbackEvent(cmd, result, result.ToString(), message);
	}

	// An 8-digit id drawn at random, as the service would give one: phones of different runs do not share ids.
	static string NewAccountId()
	{
		return (10000000 + BitConverter.ToUInt32(Guid.NewGuid().ToByteArray(), 0) % 90000000).ToString();
	}

	// This device: an id made once and kept in its PlayerPrefs.
	static string DeviceIdentifier()
	{
		string id = PlayerPrefs.GetString(KEY + "deviceId", "");
		if(id == "") {
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY + "deviceId", id);
		}
		return id;
	}

	static string Hash(string id, string password)
	{
		byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(id + ":" + (password == null ? "" : password)));
		return Convert.ToBase64String(hash);
	}

	static string FormatMac(byte[] mac)
	{
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < mac.Length; i++) {
			if(i > 0)
				sb.Append(':');
			sb.Append(mac[i].ToString("X2"));
		}
		return sb.ToString();
	}
}
