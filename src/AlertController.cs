/*
 * Shows an alert with a title, a message and zero, one or two buttons, and reports the pressed
 * button back to a target object by message. CreateAlert must run first to store the target,
 * callback name and tag. A button press then goes to ButtonBackCall, which records the button
 * index, sends the callback and destroys the alert one frame later.
 */
using UnityEngine;
using System.Collections;

public class AlertController : MonoBehaviour {
	public GameObject	_button_L;
	public GameObject	_button_R;
	public UILabel		_titleLabel;
	public UILabel 		_message;
	private GameObject	_target;
	private string  	_functionName;
	public int      	_tag;
	public int      	_buttonIndex;
	private AlertType	_alertType = AlertType.ALERT_TYPE_NULL;
	public enum AlertType
	{
		ALERT_TYPE_NULL = -1,       //控件未初始化
		ALERT_TYPE_0 = 0,			//无按钮
		ALERT_TYPE_1 = 1,			//一个纯确定按钮
		ALERT_TYPE_2 = 2,			//两个按钮
	};

	/// <summary>
	/// With ALERT_TYPE_1 and a null buttonName, the right button shows the localized "Sure" text.
	/// With ALERT_TYPE_2, a null name leaves that button's current label. Types 1 and 2 never
	/// re-enable a button, so each button keeps its prior active state.
	/// </summary>
	public void CreateAlert(AlertType type, string title, string message, GameObject target = null, string functionName = null, int tag = -1, string buttonName = null, string buttonName1 = null)
	{
		_titleLabel.text = title;
		_message.text = message;
		_target = target;
		_functionName = functionName;
		_tag = tag;
		_alertType = type;

		if (_alertType == AlertType.ALERT_TYPE_0)
		{
			_button_L.SetActiveRecursively(false);
			_button_R.SetActiveRecursively(false);
		}
		else if (_alertType == AlertType.ALERT_TYPE_1)
		{
			_button_L.SetActiveRecursively(false);
			UILabel l = _button_R.GetComponentInChildren<UILabel>();
			if (l != null)
			{
				if (buttonName == null)
				{
					l.text = Localization.instance.Get("Sure");
				}
				else
				{
					l.text = buttonName;
				}
			}
		}
		else if (_alertType == AlertType.ALERT_TYPE_2)
		{
			if (buttonName != null)
			{
				UILabel l = _button_L.GetComponentInChildren<UILabel>();
				if (l != null)
				{
					l.text = buttonName;
				}
			}
			if (buttonName1 != null)
			{
				UILabel l = _button_R.GetComponentInChildren<UILabel>();
				if (l != null)
				{
					l.text = buttonName1;
				}
			}
		}
		
		transform.localPosition = new Vector3(0, 0, -1800);
	}
	
	/// <summary>
	/// A press on the left button sets _buttonIndex to 0 and on the right to 1; any other object
	/// leaves the old value. The alert's own GameObject is sent, so the receiver can read
	/// _buttonIndex and _tag from it.
	/// </summary>
	public void ButtonBackCall(GameObject obj)
	{
		if (obj == _button_L)
		{
			_buttonIndex = 0;
		}
		else if (obj == _button_R)
		{
			_buttonIndex = 1;
		}

		if (_target != null)
		{
			_target.SendMessage(_functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		DestorySelf();
	}

	public void DestorySelf()
	{
		StartCoroutine(DelayFixedUpdate(1));
	}

	/// <summary>
	/// Traced with delayFix 1: 1 is above 0, so it drops to 0 and yields one frame; next pass
	/// breaks, then the object is destroyed.
	/// </summary>
	IEnumerator DelayFixedUpdate(int delayFix)
	{
		while (true)
		{
			if (delayFix <= 0)
			{
				break;
			}
			delayFix--;
			yield return null;
		}
		Destroy(gameObject);
	}
}
