/*
 * Modal message box with up to two labelled buttons and an optional close button. DoModal caches
 * the prefab, places the new box one depth below the lowest UIAnchor depthOffset under UIRoot, and
 * Init stores the callback and removes buttons that are not wanted. Every exit runs through
 * CloseDlgInner, which plays the tween backwards, waits 0.3 s, reports the button index to the
 * delegate and destroys the box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 一个对话框，至多有两个按钮和一个关闭按钮。
//
// 1、先调用其中DoModal()函数，传入各个参数。第一个参数用于等一下响应对话框的回调函数。
// 这将生成一个对话框（调用WSMessageBoxPrefab生成）。之后打开一个或者二个按钮，
//  与你传入的参数对应（按钮的label由btName1/btName2决定）。

// 如果你希望显示右上角关闭按钮，在最后一个参数传入true即可。
//
// 2、回调函数中，先判断是哪个对话框；再判断哪个按钮按下。
// 0表示第一个按钮按下；1表示第二个按下。
//
// 将控制显示和回调的部分，单独抽出来，便于以后其他要对话框复用本功能


public class WSMessageBox : UIViewBase {

	private static GameObject _prefab = null;

	public 	UIImageButton _btn1;
	public 	UIImageButton _btn2;
	public 	UIImageButton _btnClose;
	public 	UILabel _lbMsg;
	public 	UILabel _lbTitle;

	public	TweenScale _tweener;

	private int _userData;
	private WSMessageBoxDelegate _delegate;
	/// <summary>
	/// Set by the first close; any later close coroutine exits at once, so the delegate fires at
	/// most once even on repeated taps.
	/// </summary>
	private bool _isClosing = false;

	void Init(WSMessageBoxDelegate deleFunction,int userData,
	          string title, string msg, string btName1, string btName2,
	          bool bCloseBut) {

		//一些初始化工作
		_delegate = deleFunction;
		_userData = userData;
		_lbTitle.text = title;
		_lbMsg.text = msg;
		
		// A null or empty label removes that button entirely rather than leaving it blank.
		if( !string.IsNullOrEmpty(btName1) ){
			_btn1.GetComponentInChildren<UILabel>().text = btName1;
		} else {
			Destroy(_btn1.gameObject);
		}
		if( !string.IsNullOrEmpty(btName2) ){
			_btn2.GetComponentInChildren<UILabel>().text = btName2;
		} else {
			Destroy(_btn2.gameObject);
		}
		if( !bCloseBut ){
			Destroy(_btnClose.gameObject);
		}
	}
	
	//回调函数来处理对象中的事件。
	void OnButton1(){
		StartCoroutine(CloseDlgInner(0));
	}

	void OnButton2(){
		StartCoroutine(CloseDlgInner(1));
	}

	void OnButtonClose(){
		CloseDlg();
	}

	void CloseDlg (){
		StartCoroutine(CloseDlgInner(-1));
	}

	System.Collections.IEnumerator CloseDlgInner(int btIndex){
		if(_isClosing)
			yield break;
		_isClosing = true;
		// 播放动画。
		_tweener.Play(false);
		yield return new WaitForSeconds(0.3f);
		// The close button and the static Close pass -1, so the delegate is not called for them.
		if(btIndex != -1 && _delegate != null)
			_delegate(_userData,btIndex);
		Destroy (this.gameObject);
	}

	//显示这个对话框；
	//注意，对话框都有它自己的Prefab对象；大家只要点击屏幕任何一个UIRoot的位置，均可生成。
	//因此，应该在每个对话框中初始化一下这个地方（如果还没有初始化）
	public static GameObject DoModal(WSMessageBoxDelegate deleFunction,int userData,
	                                 string title, string msg, string btName1,
	                                 string btName2 = null,
	                                 bool bCloseBut = false)
	{
		if( _prefab == null ){
			_prefab = (GameObject)Resources.Load("Prefabs/WSMessageBoxPrefab");
			if( _prefab == null ){
				Debug.LogError("Can't found WSMessageBoxPrefab !");
				return null;
			}
		}
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		if( root ==null ){
			Debug.LogError("Can't found UIRoot. If there is one, ensure it's tagged with 'UIRoot'");
			return null;
		}
		
		//找所有UI中的UIAnchor，并找出一个最小的位置，让MsgBox可以正确贴在上边且不会被遮挡。
		float anchorMin = -20.0f;
		UIAnchor[] uianchor = root.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor g in uianchor) {
			if(g.depthOffset < anchorMin)
				anchorMin = g.depthOffset;
		}

		GameObject gObj = NGUITools.AddChild(root.GetComponentInChildren<Camera>().gameObject, _prefab);
		// The prefab must contain a UIAnchor for its depth to be set.
		gObj.GetComponentInChildren<UIAnchor>().depthOffset = anchorMin - 1;

		WSMessageBox component = gObj.GetComponent<WSMessageBox>();
		component.Init(deleFunction, userData, title, msg, btName1, btName2, bCloseBut);
		
		return gObj;
	}

	public static void Close(GameObject dlg) {
		dlg.GetComponent<WSMessageBox>().CloseDlg();
	}
}
