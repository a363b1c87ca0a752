/*
 * A bind dialog with an email field and three password fields, which the caller reads back through
 * the getters. Start connects the sure button's click and the cancel button's tween finish to this
 * view. init names a target object, a method name and two integer codes. Each button press is then
 * forwarded to the target as one SendMessage carrying the matching code. Close removes the dialog
 * one frame later.
 */
using UnityEngine;
using System.Collections;

public class LoginBindUI : UIViewBase
{
	public UIInput _email;
	public UIInput _password;
	public UIInput _password2;
	public UIInput _password3;
	public GameObject _buttonSure;
	public GameObject _buttonCancel;
	
	private GameObject _target;
	private int _message_sure;
	private int _message_cancel;
	/// <summary>
	/// Until init sets it, messages go to a method literally named "FunctionName".
	/// </summary>
	private string _functionName = "FunctionName";
	
	
	protected override void Start ()
	{
		base.Start();

		if (_buttonSure != null) 
		{
			UIButtonMessage1 button = _buttonSure.GetComponent<UIButtonMessage1>();
			if(button != null)
			{
				button.target = this.gameObject;
				button.functionName = "ButtonMessage";
			}
		}
		
		if (_buttonCancel != null ) 
		{
			UIButtonTween  button = _buttonCancel.GetComponent<UIButtonTween>();
			if(button != null)
			{
				button.eventReceiver = this.gameObject;
				button.callWhenFinished = "ButtonMessageClose";
			}
		}
	}
	
	public void init(GameObject target, string functionName, int message_sure, int message_cancel)
	{
		_target  = target;
		
		_functionName = functionName;
		
		_message_sure = message_sure;
		_message_cancel = message_cancel;
	}

	
	public void setEmailText(string email)
	{
		_email.text = email;
	}
	
	public string EmailText()
	{
		return _email.text;
	}
	
	public string PasswordText()
	{
		return _password.text;
	}
	
	public string PasswordText2()
	{
		return _password2.text;
	}
	
	public string PasswordText3()
	{
		return _password3.text;
	}
	
	/// <summary>
	/// A sender other than the two buttons yields -1. DontRequireReceiver keeps a missing handler
	/// on the target from logging an error.
	/// </summary>
	public void ButtonMessage(GameObject obj)
	{
		int message = -1;
		if(obj == _buttonSure)
		{
			message = _message_sure;
		}
		else if(obj == _buttonCancel)
		{
			message = _message_cancel;
		}
		
		if(_target != null)
		{
			_target.SendMessage(_functionName, message, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ButtonMessageClose()
	{
		// A cancel code of -1 means the caller wants no notice when the cancel tween ends.
		if(_target != null && _message_cancel != -1)
		{
			_target.SendMessage(_functionName, _message_cancel, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Close()
	{	
		StartCoroutine(DelayFixedUpdate(1));
	}
	
	/// <summary>
	/// With delayFix 1, the loop yields once and breaks on the next frame, so destruction waits one
	/// frame. With 0 or less, it destroys without yielding.
	/// </summary>
	IEnumerator DelayFixedUpdate(int delayFix)
	{
		while(true)
		{
			if(delayFix <= 0)
				break;
			delayFix--;
			yield return null;
		}
		
		destroy ();
	}
	
	void destroy ()
	{
		Destroy(this.gameObject);
	}
}
