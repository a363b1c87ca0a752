/*
 * Two-button prompt with a message label, whose button clicks come back through one shared
 * callback. Init sets the caption and delegate of each assigned button and adds a UIButtonMessage1
 * that calls ButtonMessageCallback on this object. The callback compares the clicked object with
 * the two buttons to pick which delegate to run.
 */
using UnityEngine;

public class UserShipNumPrompt : MonoBehaviour
{
	public GameObject _leftButton;
	public GameObject _rightButton;
	
	public UILabel _leftButStr;
	public UILabel _rightButStr;
	public UILabel _label;
	public GameObject _gameObjec;
	
	private ButtonEventDelegate _leftEvent;
	private ButtonEventDelegate _rightEvent;
	
	public void Init(string leftButStr, ButtonEventDelegate leftEvent, string rightButStr, ButtonEventDelegate rightEvent, string message)
	{
		if (_leftButton != null)
		{
			_leftButStr.text = leftButStr;
			_leftEvent = leftEvent;
			
			// A new sender component is added on each Init call.
			UIButtonMessage1 btMessage = _leftButton.AddComponent<UIButtonMessage1>();
			if (btMessage != null)
			{
				btMessage.target = this.gameObject;//必须是UI节点
				btMessage.functionName = "ButtonMessageCallback";
			}
		}
		
		if (_rightButton != null)
		{
			_rightButStr.text = rightButStr;
			_rightEvent = rightEvent;
			
			UIButtonMessage1 btMessage = _rightButton.AddComponent<UIButtonMessage1>();
			if (btMessage != null)
			{
				btMessage.target = this.gameObject;//必须是UI节点
				btMessage.functionName = "ButtonMessageCallback";
			}
		}
		
		if (_label != null)
		{
			_label.text = message;
		}
	}
	
	public void UpdateMessage(string message)
	{
		if (_label != null)
		{
			_label.text = message;
		}
	}
	
	public void SetActive(bool active)
	{
		// Toggles _gameObjec and all its children, and that object need not be this one.
		_gameObjec.SetActiveRecursively(active);
	}
	
	private void ButtonMessageCallback(GameObject obj)
	{
		if (obj == _leftButton)
		{
			// A null delegate is skipped, so a button can be given no action.
			if (_leftEvent != null)
				_leftEvent();
		}
		else if (obj == _rightButton)
		{
			if (_rightEvent != null)
				_rightEvent();
		}
	}
}
