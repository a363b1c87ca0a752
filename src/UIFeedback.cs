/*
 * A feedback form that sends the entered text as command 5503 and counts characters against a 1000
 * limit. It registers the reply handler only while enabled. The reply clears the form and shows
 * the server's message.
 */
using UnityEngine;

public class UIFeedback : UIViewBase {
	public UIInput _input;
	public UILabel _numLabel;
	public TweenScale tweenS;
	public void autoClose () {
		tweenS.eventReceiver = this.gameObject;
		tweenS.callWhenFinished = "destroy";
		tweenS.Play(false);
	}
	
	public void close () {
		
	}
	public void destroy (){
		Destroy(this.gameObject);
	}
		
	public void submit (){

		// Input that is empty or equal to the localized "Feedback_message" text is rejected with
		// an error box and is not sent.
		if(_input == null || _input.text.Length <= 0 || _input.text == Localization.instance.Get("Feedback_message")) {
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get("Public_Input_Error"), Localization.instance.Get("Sure"), null);
			return;
		}
		
		Send5503(_input.text);
	}

	void OnEnable()
	{
		Game.getGame().setDelegate(5503, callBack5503);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5503, callBack5503);
	}
	
	void Send5503(string msg)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 5503);
		json.AddField("feedback", msg);
		
		// Sent with no callback. The reply arrives through the 5503 delegate registered in
		// OnEnable.
		Game.getGame().getRequest().SendGet(json, null);
	}
	
	void callBack5503()
	{
		if(_input != null)
		{
			_input.text = string.Empty;
		}
		if(_numLabel != null)
		{
			_numLabel.text = 0 + "/1000";
		}
		WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Game.getGame().info5503._message, Localization.instance.Get("Sure"), null);
	}
	
	/// <summary>
	/// Updates the counter as length over 1000. OnSubmit calls this.
	/// </summary>
	void InuptEventBack()
	{
		if(_input != null && _numLabel != null)
		{
			_numLabel.text = _input.text.Length + "/1000";	
		}
	}
	
	void OnSubmit() {
		InuptEventBack();
	}
}
