/*
 * Runs the startup loading chain as a linear state machine. Start sets the BEGIN state, and
 * SetState sends the next server request for each state it enters. Each reply reaches a callback
 * registered in OnEnable, and that callback calls SetState with the matching state, which sends
 * the following request. The order is 5109, 5110, 5111, 5113, 5119, 5120, 5133 and 5536. After
 * that ResourceFinish opens the tutorial or the user info screen. The 5536 step also keeps an
 * English localization cache on disk and compares its version with the server's.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class LoadResource : MonoBehaviour
{
	/// <summary>
	/// The numeric values set the order of the chain and the progress fraction, not the command
	/// numbers: 5113 is 4 and comes before 5119 at 5. END must stay the largest value because
	/// SetState divides by it.
	/// </summary>
	public enum LoadResourceState {
		LOADRESOURCE_STATE_BEGIN = 0,
		LOADRESOURCE_STATE_5109 = 1,
		LOADRESOURCE_STATE_5110 = 2,
		LOADRESOURCE_STATE_5111 = 3,
		LOADRESOURCE_STATE_5119 = 5,
		LOADRESOURCE_STATE_5113 = 4,
		LOADRESOURCE_STATE_5120 = 6,
		LOADRESOURCE_STATE_5133 = 7,
		LOADRESOURCE_STATE_5536 = 8,
		LOADRESOURCE_STATE_END = 9
	}

	/// <summary>
	/// FPSKEY is not read anywhere in this class.
	/// </summary>
	private const string FPSKEY = "PerformanceFPS";

	/// <summary>
	/// Optional label that shows the current state name; it is skipped when it is not assigned.
	/// </summary>
	public UILabel _label;

	LoadResourceState _state;

	/// <summary>
	/// Every command in the chain needs its handler here, or the chain stops at the state before
	/// that command.
	/// </summary>
	void OnEnable ()
	{
		Game.getGame ().setDelegate (5109, new OnEventWithNoArgs (callback5109));
		Game.getGame ().setDelegate (5110, new OnEventWithNoArgs (Callback5110));
		Game.getGame ().setDelegate (5111, new OnEventWithNoArgs (callBack5111));
		Game.getGame ().setDelegate (5119, new OnEventWithNoArgs (callBack5119));
		Game.getGame ().setDelegate (5113, new OnEventWithNoArgs (Callback5113));
		Game.getGame ().setDelegate (5120, new OnEventWithNoArgs (callBack5120));
		Game.getGame ().setDelegate (5133, new OnEventWithNoArgs (callBack5133));
		Game.getGame ().setDelegate (5536, new OnEventWithNoArgs (callBack5536));
	}

	/// <summary>
	/// Cancels the same eight command handlers, so a disabled object no longer advances the chain.
	/// </summary>
	void OnDisable ()
	{
		Game.getGame ().cancelDelegate (5109, new OnEventWithNoArgs (callback5109));
		Game.getGame ().cancelDelegate (5110, new OnEventWithNoArgs (Callback5110));
		Game.getGame ().cancelDelegate (5111, new OnEventWithNoArgs (callBack5111));
		Game.getGame ().cancelDelegate (5119, new OnEventWithNoArgs (callBack5119));
		Game.getGame ().cancelDelegate (5113, new OnEventWithNoArgs (Callback5113));
		Game.getGame ().cancelDelegate (5120, new OnEventWithNoArgs (callBack5120));
		Game.getGame ().cancelDelegate (5133, new OnEventWithNoArgs (callBack5133));
		Game.getGame ().cancelDelegate (5536, new OnEventWithNoArgs (callBack5536));
	}

	void Awake ()
	{
		// The progress bar is opened in Awake, so it already exists when Start makes the first
		// SetState call.
		WSProgressBar.DoModal ();
	}

	void Start ()
	{
		// The language is forced to "en", which matches the cache_en.dat name used by
		// GetLocalizationCacheFile.
		Localization.instance.currentLanguage = "en";
		Game.getGame ().setCurFirstInGameStep (QuitFlag.QF_LoginFinsh);
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_BEGIN);
	}

	/// <summary>
	/// Progress is the enum value divided by END. For example, entering LOADRESOURCE_STATE_5111 (3)
	/// gives 3 / 9 ≈ 0.33, and END gives 1.0. The switch then sends the request for the next step,
	/// so each reply moves the chain forward by exactly one step.
	/// </summary>
	void SetState (LoadResourceState state)			
	{
		float percent = (float)state / (float)LoadResourceState.LOADRESOURCE_STATE_END;
		WSProgressBar.SetProgress (percent);
		Game.DebugLog ("downLoad Resource ====" + state);
		if (_label != null) {
			_label.text = "downLoad Resource ::" + state;
		}			
		_state = state;
				
		switch (_state) {
		case LoadResourceState.LOADRESOURCE_STATE_BEGIN:
						this.Send5109 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5109:
						this.Send5110 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5110:
						this.Send5111 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5111:
						this.Send5113 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5113:
						this.Send5119 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5119:
						this.Send5120 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5120:
						this.Send5133 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5133:
						this.Send5536 ();
						break;
		case LoadResourceState.LOADRESOURCE_STATE_5536:
						this.ResourceFinish ();
						break;
		// END, and any value not listed, sends nothing, so the chain stops there.
		default:
			break;
		}

	}
	
	/// <summary>
	/// A first game loads the tutorial that matches the device type. Otherwise it marks
	/// ScreenUserInfo to open in its INIT mode and loads that scene. Calling SetState(END)
	/// afterwards fills the progress bar and ends the chain through the default case.
	/// </summary>
	private void ResourceFinish ()
	{
		if (Game.getGame().isFirstGame()) {
			if (Game.getGame().currentDevice  == DeviceType.pad) {
				WaitingRoom.LoadTutorial ("Tutorial_01");   
			} else { 
				WaitingRoom.LoadTutorial ("Tutorial_01_Phone");   
						 
			}
		} else {
			Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_INIT;
			Application.LoadLevel ("ScreenUserInfo");
		}
		
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_END);
	}
	
	void callback5109 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5109);
	}
	
	void Callback5110 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5110);
	}
	
	void callBack5119 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5119);
	}
	
	void callBack5111 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5111);
	}
	
	void Callback5113 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5113);
	}
	
	void callBack5120 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5120);
	}
	
	void callBack5133 ()
	{
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5133);
	}
	
	/// <summary>
	/// Called when the 5536 reply arrives. If the cached file parses and its "version" equals the
	/// version in the server reply, the cached JSON replaces info5536.jsonObj. Otherwise the server
	/// JSON is written to the cache. Either way the chosen object feeds Localization before the
	/// chain moves on.
	/// </summary>
	void callBack5536 ()
	{
		bool cacheIsCurrent = false;
		JSONObject versionJsonObj = Game.getGame().info5536.jsonObj;
		JSONObject cacheJsonObj = LoadLocalizationCache();
		if(cacheJsonObj != null)
		{
			int cacheVersion = cacheJsonObj.GetField("version", JSONObject.Type.NULL).n;
			int sVersion = versionJsonObj.GetField("version", JSONObject.Type.NULL).n;
			if(cacheVersion == sVersion)
			{
				cacheIsCurrent = true;
			}
		}
		
		if(cacheIsCurrent == true)
		{
			Game.getGame().info5536.jsonObj = cacheJsonObj;
		}
		else
		{
			// The cache write opens the file with append set to false, so it replaces the old
			// file. A write failure is only logged, and the server data is still used for this
			// session.
			string content = versionJsonObj.print();
			try
			{
            	string path = this.GetLocalizationCacheFile();
				using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
              	{
					sw.Write(content);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error saving localization file" + ex.ToString());
			}
		}

		Localization.instance.LoadFromServer(Game.getGame().info5536.jsonObj);
		this.SetState (LoadResourceState.LOADRESOURCE_STATE_5536);
	}
	
	void Send5109 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5109);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5110 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5110);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5111 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5111);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5119 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5119);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5113 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5113);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5120 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5120);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private void Send5133 ()
	{
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5133);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	/// <summary>
	/// Sends the cached version with the request, or -1 when no cache file could be read or parsed.
	/// </summary>
	private void Send5536 ()
	{
		int version = -1;
		JSONObject cacheJsonObj = LoadLocalizationCache();
		if(cacheJsonObj != null)
		{
			version = cacheJsonObj.GetField("version", JSONObject.Type.NULL).n;
		}
		JSONObject jsonData = new JSONObject (JSONObject.Type.OBJECT);
		jsonData.AddField ("cmd", 5536);
		jsonData.AddField ("version", version);
		Game.getGame ().getRequest ().SendGet (jsonData);
	}
	
	private string GetLocalizationCacheFile()
	{
		return Application.temporaryCachePath + "/cache_en.dat";
	}
	
	/// <summary>
	/// Any exception, such as a missing file or a failed parse, returns null. Callers treat null as
	/// "no cache".
	/// </summary>
	private JSONObject LoadLocalizationCache()
	{
		JSONObject jsonObj = null;
		try
		{
			string path = this.GetLocalizationCacheFile();
			using (StreamReader sr = new StreamReader(path, Encoding.UTF8)) 
	        {
				string content = sr.ReadToEnd();
				jsonObj = new JSONObject();
				jsonObj.ParseJson(content);
			}
		}
		catch (Exception)
		{
			return null;
		}
		return jsonObj;
	}
}
