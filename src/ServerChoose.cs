/*
 * Server-selection screen that shows Game's version string. Each public server method stores a
 * fixed test address and port in Game, sets the test login type and loads the named scene. A null
 * or empty name loads Login instead. formateRate formats numeric strings to two decimals.
 */
using kill_boss_game_blueking;
using UnityEngine;
using LitJson;
public class ServerChoose : MonoBehaviour {

	public GameObject motherAnchor;
	public GameObject tipViewPrefab;
	
	public UILabel _lbVersion;
	void Start()
	{
		_lbVersion.text = Game.getGame().GameVersionCode;
	}
	private void openPractiseView()
	{
		tipViewPrefab = Resources.Load("UI/Tips/TipView") as GameObject;
		TipView tipView = NGUITools.AddChild(motherAnchor.gameObject,tipViewPrefab).GetComponent<TipView>();
		tipView.initTipView(TipType.MessageWith1Button,"ff","dip=" + Screen.dpi,"YES","");
	}
	/// <summary>
	/// Login.Start shows its manual test controls for the login type set here.
	/// </summary>
	public void zhang9999(string sceneName)
	{
		string sName	=	string.IsNullOrEmpty(sceneName)?"Login":sceneName;
		Game.getGame().setServerTest("192.168.1.234", 8888);
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_TEST;
		Application.LoadLevel(sName);
	}
	public void zhao9999(string sceneName)
	{
		string sName	=	string.IsNullOrEmpty(sceneName)?"Login":sceneName;
		Game.getGame().setServerTest("192.168.1.151", 9999);
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_TEST;
		Application.LoadLevel(sName);
	}
	public void zhang8888(string sceneName)
	{
		string sName	=	string.IsNullOrEmpty(sceneName)?"Login":sceneName;
		Game.getGame().setServerTest("192.168.1.193", 8888);
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_TEST;
		Application.LoadLevel(sName);
	}
	public void zhao8888(string sceneName)
	{
		string sName	=	string.IsNullOrEmpty(sceneName) ? "Login" : sceneName;
		Game.getGame().setServerTest("203.0.113.17", 8888);
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_TEST;
		Application.LoadLevel(sName);
	}

	public void OutServer(string sceneName)
	{
		string sName	=	string.IsNullOrEmpty(sceneName) ? "Login" : sceneName;
		Game.getGame().setServerTest("203.0.113.6", 18888);
		Game.getGame()._loginType = GameLoginType.GAME_LOGIN_TYPE_TEST;
		Application.LoadLevel(sName);
	}

	/// <summary>
	/// Truncates to two decimals without rounding and pads with zeros: "3.14159" gives "3.14" and
	/// "2.5" gives "2.50". "1" becomes "100", and any other string without a dot is returned
	/// unchanged.
	/// </summary>
	public string formateRate(string rateStr)
	{
	    if (rateStr.IndexOf(".") != -1)
	    {
	        int index = rateStr.IndexOf(".");
	        string dot = rateStr.Substring(0, index + 1);
	        string vaule = rateStr.Replace(dot, string.Empty);
	        while (vaule.Length < 2)
	        {
	            vaule += "0";
	        }
	        return rateStr.Substring(0,index) + "." + vaule.Substring(0,2);
	    }
	    else if (rateStr == "1")
	    {
	        return "100";
	    }
	    else
	    {
	        return rateStr;
	    }
	}

	public void OnbuttonClick()
	{
		Debug.Log("OnbuttonClick");
	}
}
