/*
 * Shows one blocking "please wait" overlay at a time. DoModal caches the prefab, closes the
 * overlay tracked in the static _waitUI, adds a new one under the UIRoot camera, arms an optional
 * auto-close timer and tracks the new one; Close closes the tracked overlay and forgets it. The
 * System.Timers callback runs on a thread-pool thread, so it only sets _isAutoClose and Update
 * does the closing on Unity's main thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

// 在屏幕上显示“请稍候”界面，以阻止操作.

public class WSLoadWaiting : UIViewBase {

	private static GameObject _prefab = null;
	static GameObject _waitUI = null;
	
	/// <summary>
	/// autoCloseTime becomes Timer.Interval, in milliseconds; zero or negative creates no timer, so
	/// the overlay stays until closed.
	/// </summary>
	void Init(long autoCloseTime = -1){
		if (autoCloseTime > 0){
			_timer = new System.Timers.Timer ();
			_timer.Elapsed += new ElapsedEventHandler(AutoClose);
			_timer.Interval = autoCloseTime;
			BeginTimer();
		}
	}

	Timer _timer;
	public void BeginTimer(){
		if (_timer!=null) {
			_timer.AutoReset = true;
			_timer.Enabled = true;
		}
	}
	
	void ReTimer(){
		if (_timer != null) {
			_timer.AutoReset = false;
			_timer.Enabled = false;
		}
	}

	bool _isAutoClose = false;
	void AutoClose (object source, System.Timers.ElapsedEventArgs e){
		_isAutoClose = true;
	}
	void Update (){
		if (_isAutoClose) {
			_isAutoClose = false;
			CloseDlg();
		}
	}

	void OnDestroy (){
		if(_timer != null){
			_timer.Dispose();
		}
	}

	/// <summary>
	/// Stops and disposes the timer first so it cannot set the flag again, then destroys the
	/// overlay.
	/// </summary>
	void CloseDlg (){
		if(_timer != null){
			ReTimer();
			_timer.Dispose();
			_isAutoClose = false;
		}
		StartCoroutine(CloseDlgInner(1));
	}

	/// <summary>
	/// With delayFix 1 the loop yields one frame before Destroy runs.
	/// </summary>
	System.Collections.IEnumerator CloseDlgInner(int delayFix){
		for (;;) {
			if(delayFix <= 0){
				break;
			}
			delayFix --;
			yield return null;
		}
		Destroy (this.gameObject);
	}

	//显示这个对话框；
	//注意，对话框都有它自己的Prefab对象；大家只要点击屏幕任何一个UIRoot的位置，均可生成。
	//因此，应该在每个对话框中初始化一下这个地方（如果还没有初始化）
	public static bool DoModal(long autoCloseTime = -1) {
		if( _prefab == null ){
			_prefab = (GameObject)Resources.Load("UI/LoadWaiting");
			if( _prefab == null ){
				Debug.LogError("Can't found loadwaitingPrefab !");
				return false;
			}
		}
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		if( root ==null ){
			Debug.LogError("Can't found UIRoot. If there is one, ensure it's tagged with 'UIRoot'");
			return false;
		}
		
		// A previous overlay is closed before the new one replaces it in _waitUI.
		if (_waitUI != null) {
			WSLoadWaiting waiting = _waitUI.GetComponent<WSLoadWaiting>();
			waiting.CloseDlg();
		}

		GameObject gObj = NGUITools.AddChild(root.GetComponentInChildren<Camera>().gameObject, _prefab);

		WSLoadWaiting newWaiting = gObj.GetComponent<WSLoadWaiting>();
		newWaiting.Init(autoCloseTime);

		_waitUI = gObj; 

		return true;
	}

	public static void Close(){
		if(_waitUI != null){
			WSLoadWaiting waiting = _waitUI.GetComponent<WSLoadWaiting>();
			waiting.CloseDlg();
			_waitUI = null;
		}
	}
}
