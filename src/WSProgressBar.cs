/*
 * Shows one progress bar overlay and drives it through static methods. DoModal closes any bar
 * tracked in _waitUI and adds a new one under the UIRoot camera; SetProgress and GetProgress reach
 * it through _waitUI, and Close destroys it one frame later. With no bar shown, SetProgress and
 * Close do nothing and GetProgress returns 0.
 */
using UnityEngine;
using System.Collections;

// 在屏幕上显示进度条界面，以阻止操作.
//
public class WSProgressBar : MonoBehaviour {
	
	private static GameObject _prefab = null;
	
	static GameObject _waitUI = null;

	public UISlider _uiSlider;

	/// <summary>
	/// Clamps into 0..1 before applying, so -0.2 shows as 0 and 1.5 shows as 1.
	/// </summary>
	public void setProgress(float progress){
		if(progress<0){
			progress = 0;
		}
		if(progress>1){
			progress = 1;
		}
		if(_uiSlider != null){
			_uiSlider.sliderValue = progress;
		}
	}

	public float getProgress(){
		if(_uiSlider != null){
			return _uiSlider.sliderValue;
		}
		return 0.0f;
	}

	//显示这个对话框；
	//注意，对话框都有它自己的Prefab对象；大家只要点击屏幕任何一个UIRoot的位置，均可生成。
	//因此，应该在每个对话框中初始化一下这个地方（如果还没有初始化）
	public static bool DoModal() {
		if( _prefab == null ){
			_prefab = (GameObject)Resources.Load("UI/WSProgressBar");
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
		
		// The old bar is closed before the new one takes its place, so only one is tracked.
		if (_waitUI != null) {
			WSProgressBar waiting = _waitUI.GetComponent<WSProgressBar>();
			waiting.CloseDlg();
		}
		
		GameObject gObj = NGUITools.AddChild(root.GetComponentInChildren<Camera>().gameObject, _prefab);

		_waitUI = gObj; 

		return true;
	}
	
	public static void Close(){
		if(_waitUI != null){
			WSProgressBar waiting = _waitUI.GetComponent<WSProgressBar>();
			waiting.CloseDlg();
			_waitUI = null;
		}
	}

	void CloseDlg (){
		StartCoroutine(CloseDlgInner());
	}

	System.Collections.IEnumerator CloseDlgInner(){
		// Waits one frame, then destroys the bar.
		yield return null;
		Destroy (this.gameObject);
	}

	public static void SetProgress(float progress){
		if(_waitUI != null){
			WSProgressBar waiting = _waitUI.GetComponent<WSProgressBar>();
			waiting.setProgress(progress);
		}
	}

	public static float GetProgress(){
		if(_waitUI != null){
			WSProgressBar waiting = _waitUI.GetComponent<WSProgressBar>();
			return waiting.getProgress();
		}
		return 0.0f;
	}
}
