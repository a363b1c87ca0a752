/*
 * A generic login dialog with two action buttons, an optional close button, email and password
 * fields and an optional checkbox. Start routes both action buttons to ButtonMessage and the close
 * button's tween finish to ButtonMessageClose. init chooses the target, the method name and one
 * integer code per button. A press is then reported to the target by SendMessage with that code.
 * Closing destroys the dialog one frame later, and setting the email is also deferred one frame.
 */
using UnityEngine;
using System.Collections;

public class LoginUIController : UIViewBase
{
	public UILabel lable;
	public UILabel _title;
	public GameObject _button_0;
	public GameObject _button_1;
	public GameObject _button_close;
	public UIInput _email;
	public UIInput _passwold;
	public UICheckbox _checkBox;
	
	private GameObject _target;
	private int _message_0;
	private int _message_1;
	private int _message_close;
	private string _functionName = "FunctionName";
	
	
	protected override void Start ()
	{
		base.Start();

		if (_button_0 != null) 
		{
			UIButtonMessage1 button = _button_0.GetComponent<UIButtonMessage1>();
			if(button != null)
			{
				button.target = this.gameObject;
				button.functionName = "ButtonMessage";
			}
		}
		
		if (_button_1 != null) 
		{
			UIButtonMessage1 button = _button_1.GetComponent<UIButtonMessage1>();
			if(button != null)
			{
				button.target = this.gameObject;
				button.functionName = "ButtonMessage";
			}
		}
		if (_button_close != null)
		{
			UIButtonTween button = _button_close.GetComponent<UIButtonTween>();
            if(button != null)
			{
				button.eventReceiver = this.gameObject;
				button.callWhenFinished = "ButtonMessageClose";
			}
		}
	}
	
	/// <summary>
	/// message_2 is the close button's code. Its default of -1 means no message is sent when the
	/// close tween finishes. isChecked is applied only when a checkbox exists.
	/// </summary>
	public void init(GameObject target, string functionName, int message_0, int message_1, int message_2 = -1, bool isChecked = true)
	{
		_target  = target;
		
		_functionName = functionName;
		
		_message_0 = message_0;
		_message_1 = message_1;
		_message_close = message_2;
		
		if(_checkBox != null)
		{
			_checkBox.isChecked = isChecked;
		}
	}
	
	/// <summary>
	/// Returns false when there is no checkbox, the same as an unchecked one.
	/// </summary>
	public bool IsChecked()
	{
		if(_checkBox != null)
		{
			return _checkBox.isChecked;
		}
		
		return false;
	}
	
	public string EmailText()
	{
		return _email.text;
	}

	public void setButtonClose(bool isShow)
	{
		if (_button_close != null)
		{
			// Skips the recursive activation when the button is already in the requested state.
			if(isShow == _button_close.active)
			{
				return;
			}
			
			_button_close.SetActiveRecursively(isShow);
		}
	}
	
	public void SetTitle(string str)
	{
		if(_title != null)
		{
			_title.text = str;
		}
	}
	
	/// <summary>
	/// The text is assigned one frame later, so EmailText called right after this still returns the
	/// old value.
	/// </summary>
	public void setEmailText(string email)
	{
		StartCoroutine(DelayFixedUpdateEmailTest(1, email));
	}
	
	IEnumerator DelayFixedUpdateEmailTest(int delayFix, string email)
	{
		while(true)
		{
			if(delayFix <= 0)
				break;
			delayFix--;
			yield return null;
		}
		_email.text = email;
	}
	
	public string PasswoldText()
	{
		return _passwold.text;
	}
	
	public void SetActive(bool show)
	{
		this.gameObject.SetActiveRecursively(show);
	}
	
	public void SetLabel(string text){
		if(lable != null)
		{
			lable.text = text;
		}
	}
	
	public void ButtonMessage(GameObject obj)
	{
		int message = -1;
		if(obj == _button_0)
		{
			message = _message_0;
		}
		else if(obj == _button_1)
		{
			message = _message_1;
		}
		else if(obj == _button_close)
		{
			message = _message_close;
			Close();
		}
		
		if(_target != null)
		{
			_target.SendMessage(_functionName, message, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Destruction is scheduled first but happens a frame later, so the message below still goes
	/// out from a live object.
	/// </summary>
	public void ButtonMessageClose()
	{
		Close();
		
		if(_target != null && _message_close != -1)
		{
			_target.SendMessage(_functionName, _message_close, SendMessageOptions.DontRequireReceiver);
		}
	}
	

	public void Close()
	{	
		StartCoroutine(DelayFixedUpdate(1));
	}
	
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
