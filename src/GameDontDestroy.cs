/*
 * Keeps one object alive across scene loads; it hands its AudioSource to Game as the music player
 * and calls Game.Update every frame. While the app is paused, a one-second timer counts ticks. Its
 * Elapsed handler only sets a flag. Update reads that flag on the main thread and starts the
 * disconnect-and-quit coroutine. A web view callback runs JSON commands that open the ship store,
 * add a friend or open a URL.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Timers;

//编译器保证将该脚本挂在GameObject上指定AudioSource 
[RequireComponent(typeof(AudioSource))]

public class GameDontDestroy : MonoBehaviour {

	/// <summary>
	/// The count must exceed 120, so quitting starts on the 121st one-second tick, about two
	/// minutes into a pause.
	/// </summary>
	private const int TimeTotal = 120;
	private Timer _timer;
	private int _timeNum;
	private bool _isTimeOut = false;
    void Awake()
    {
		DontDestroyOnLoad(this.gameObject);
    }
	void Start () {
		Game.getGame().MusicPlayer = audio;
	}
	// Update is called once per frame
	void Update () {
		Game.getGame().Update();
		if(_isTimeOut){
			_isTimeOut = false;
			StartCoroutine(GameOuit());
		}
	}
	
	void OnApplicationQuit()
	{
		Game.DebugLog("OnApplicationQuit");
	}
	void OnGameQuit(string meg){
		Game.getGame().isBackKey = true;
	}
		
	/// <summary>
	/// Pausing starts the countdown from zero and resuming stops it, so every pause starts counting
	/// afresh.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		Game.DebugLog ("+++++++++++++++++++++++onApplicationPause ="+ pause);
		if(pause){
			PlayTime();
		}else{
			StopTime();
		}
	}
	
	void InitTime(){
		_timer = new Timer(1000);
		_timer.Elapsed += new ElapsedEventHandler(UpdateTime);
	}
	void UpdateTime(object source,ElapsedEventArgs e){
		_timeNum ++;
		Game.DebugLog("++++++++++++++++++++_timeNum = " + _timeNum.ToString());
		if(_timeNum > TimeTotal){
			StopTime();
			_isTimeOut = true;
		}
	}
	
	void PlayTime(){
		Game.DebugLog("++++++++++++++++++++PlayTime");
		if(_timer==null){
			InitTime();
		}
		_timeNum = 0;
		if(_timer!=null){
			_timer.AutoReset = true;
			_timer.Enabled = true;
		}
	}
	
	void StopTime(){
		
		Game.DebugLog("++++++++++++++++++++StopTime");
		_timeNum = 0;
		if(_timer!=null){
			_timer.AutoReset = false;
			_timer.Enabled = false;			
		}
	}
	/// <summary>
	/// Four frames pass between disconnecting the socket and calling Application.Quit.
	/// </summary>
	IEnumerator GameOuit(){
		Game.getGame().DisconnectSocket();
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Application.Quit();
	}
	
	
	IEnumerator TestWebViewJava()
	{
		yield return -1;
	}
	
	private void WebViewJavaScriptCallback(string jsonData)
	{
		Debug.Log("WebViewJavaScriptCallback jsonData== " + jsonData);
		jsonData = WWW.UnEscapeURL(jsonData);
		JSONObject json = new JSONObject();
		json.ParseJson(jsonData);
		
		if(json == null) {
			return;
		}
		
		// Only a positive ship id for the goods sets the forced ship and loads ShipRoom.
		String cmd = json.GetField("cmd", JSONObject.Type.NULL).str;
		switch(cmd) {
			case "OpenStore":
				int goodsId = json.GetField("goodsId", JSONObject.Type.NULL).n;
				sProt6003Item shipGoods = Game.getGame().getShipStoreItemByGoolsId(goodsId);
				if(shipGoods != null && shipGoods._shipId > 0) {
					Game.getGame().ForcePositionShipId = shipGoods._shipId;
					Application.LoadLevel("ShipRoom");
				}
			
				break;
			case "AddFriend":
				string NickName = json.GetField("nickName", JSONObject.Type.NULL).str;
				if(!string.IsNullOrEmpty(NickName)) {
					Game.getGame().addRelationShipForName(NickName,1);
				}
				break;
			case "Browse":
				string url = json.GetField("url", JSONObject.Type.NULL).str;
				if(!string.IsNullOrEmpty(url)) {
					Application.OpenURL(url);
				}
				break;
		}
	}
}
