/*
 * Dialog that renames the player, using a rename card if one is owned or buying one with diamonds
 * first. Start shows the current nickname, checks the item list for card 101 and labels the
 * confirm button to match. OnConfirm validates the name, then either sends request 5205 or asks to
 * buy goods 1. A confirmed purchase sends 6002, and callBack6002 sends 5205 on result 0, prompts
 * to charge on result 1 and otherwise closes the dialog. The 5205 and 6002 handlers are registered
 * with Game only while the dialog is enabled.
 */
using UnityEngine;
using System.Collections;

public class RenameNickName : MonoBehaviour
{
	#region attributes
	/// <summary>
	/// 钻石id
	/// </summary>
	private const int _goodsId = 1;
	/// <summary>
	/// 改名卡id
	/// </summary>
	private const int _propId = 101;
	public UILabel _lbOldName;
	public UIInput _inputNewName;
	public UIImageButton _btConfirm;
	public UIImageButton _btCancel;
	public GameObject _view;
	
	/// <summary>
	/// Set once in Start; after a purchase the code does not read it again, because callBack6002
	/// sends 5205 directly.
	/// </summary>
	private bool _hasItem;
	/// <summary>
	/// 释放确定按键锁
	/// </summary>
	private bool _confirming;
	#endregion
	
	private void Start()
	{
		//在产生的时候，偏移到Z轴-2000的地方，避免和场景上物体训练
		transform.localPosition = new Vector3(0, 0, -2000);
		
		_lbOldName.text = Game.getGame()._wsPlayerInfo._nickName;
		
		_hasItem = false;
		foreach(WSItemInfo info in Game.getGame()._wsPlayerInfo._itemList)
		{
			if (info._itemId == _propId)
			{
				_hasItem = true;
				break;
			}
		}
		
		string textKey = _hasItem ? "PlayerInf_ModifyNickNameYes" : "PlayerInf_ModifyNickNameBuy";
		
		_btConfirm.GetComponentInChildren<UILabel>().text = Localization.instance.Get(textKey);
		
		// Confirm is wired in code to call OnConfirm by name; the cancel button's tween calls
		// OnCancel when it finishes.
		UIButtonMessage btmes = _btConfirm.gameObject.AddComponent<UIButtonMessage>();
		btmes.trigger = UIButtonMessage.Trigger.OnClick;
		btmes.target = this.gameObject;
		btmes.functionName = "OnConfirm";
		
		UIButtonTween bttween = _btCancel.GetComponent<UIButtonTween>();
		bttween.callWhenFinished = "OnCancel";
		bttween.eventReceiver = this.gameObject;
	}
	
	private void OnEnable()
	{
		Game.getGame().setDelegate(5205, callBack5205);
		Game.getGame().setDelegate(6002, callBack6002);
	}
	
	private void OnDisable()
	{
		Game.getGame().cancelDelegate(5205, callBack5205);
		Game.getGame().cancelDelegate(6002, callBack6002);
	}
	
	/// <summary>
	/// 改名请求的回调，成功则播放动作关闭界面
	/// </summary>
	private void callBack5205()
	{
		// Shrinks the view to zero over 0.3 s; destroying it at 0.5 s lets the shrink finish
		// first.
		TweenScale.Begin(_view, 0.3f, new Vector3(0, 0, 1));
		GameObject.Destroy(gameObject, 0.5f);
	}
	
	/// <summary>
	/// 确定按钮点击函数
	/// </summary>
	private void OnConfirm()
	{
		if (_confirming)//如果占用锁就返回
			return;
		
		// The lock is released by ReleaseConfirm after 3 seconds whatever happens next, so any
		// clicks in that window are ignored, even after a validation error.
		_confirming = true;
		StartCoroutine(ReleaseConfirm());
		
		// The trimmed name must pass VerifyName with bounds 1..16 and WordsLen with bounds 4..16.
		string newName = _inputNewName.label.text.Trim();
		
		//判断并提示输入的用户名是否合法
		if (!UsefulMath.VerifyName(newName, 1, 16) || !UsefulMath.WordsLen(newName, 4, 16))
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"),
				Localization.instance.Get("PlayerInf_ModifyNickInValid"), Localization.instance.Get("Sure"),null,false);
			return;
		}
		
		//如果有改名卡就发送请求，否则弹出购买确认
		if (_hasItem)
		{
			send5205();
		}
		else
		{
			string mes = Localization.instance.Get("PlayerInf_ModifyNickBuyTip");
			string dimond = Localization.instance.Get("PlayerInf_Dimond");
			// Fills the template with goods 1's price and the localized diamond word, in that
			// order.
			mes = string.Format(mes,
				Game.getGame().getGoodsInfo(_goodsId)._price, dimond);
			WSMessageBox.DoModal(new WSMessageBoxDelegate(NotifyBuyDelegate), -1
				,Localization.instance.Get("Login_1005"), mes, Localization.instance.Get("Sure"), Localization.instance.Get("Cancel"),false);
		}
	}
	
	/// <summary>
	/// 发送改名请求
	/// </summary>
	private void send5205()
	{
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("cmd",5205);
		// The input is read and trimmed again here rather than reusing the copy checked in
		// OnConfirm.
		obj.AddField("nickName", _inputNewName.label.text.Trim());
		obj.AddField("propId", _propId);//传输当前改名所使用的卡的id
		Game.getGame().getRequest().SendGet(obj,null);
	}
	
	/// <summary>
	/// 用户购买确认界面回调
	/// </summary>
	/// <param name="userData"></param>
	/// <param name="btIndex"></param>
	private void NotifyBuyDelegate(int userData, int btIndex)
	{
		// Index 0 starts the purchase; any other index closes the dialog.
		if (btIndex == 0)
			send6002();
		else
			Destroy(gameObject);
	}
		
	/// <summary>
	/// 发送购买请求
	/// </summary>
	private void send6002()
	{
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("cmd",6002);
		obj.AddField("goodsId", _goodsId);
		obj.AddField("count",1);
		obj.AddField("type", 0);
		Game.getGame().getRequest().SendGet(obj,null);
	}
	
	/// <summary>
	/// 购买成功后的回调
	/// </summary>
	private void callBack6002()
	{
		sProt6002 info = Game.getGame().info6002;
		// Result 0 sends the rename at once; 1 shows the charge prompt; any other value reports
		// failure and closes the dialog.
		if (info._result == 0)
		{
			Debug.Log("Buy item successfuly, then use it");
			//购买成功后马上发送使用这个道具的消息
			send5205();
		}
		else if (info._result == 1)
		{
			//充值提示
			string tip = Localization.instance.Get("PlayerInf_ModifyNickNamePay");
			WSMessageBox.DoModal(NotifyChargeDelegate, -1
				, Localization.instance.Get("Login_1005"), tip, Localization.instance.Get("Sure"), null, false);
		}
		else
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005")
				, Localization.instance.Get("NoticeResult_Fail"), Localization.instance.Get("Sure"), null, false);
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// 退出充值界面后退出本界面
	/// </summary>
	/// <param name="userData"></param>
	/// <param name="btIndex"></param>
	private void NotifyChargeDelegate(int userData, int btIndex)
	{
		// Closes the dialog whichever button was pressed.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// 取消界面
	/// </summary>
	private void OnCancel()
	{
		Destroy(gameObject);
	}
	
	private IEnumerator ReleaseConfirm()
	{
		// Length of the confirm lock.
		yield return new WaitForSeconds(3f);
		_confirming = false;
	}
}
