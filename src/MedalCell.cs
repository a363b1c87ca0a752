/*
 * Shows a medal icon in a table cell, with a description that is visible only while the cell is
 * held down. Press and release also pass the medal id to the callbacks given to Init.
 */
using UnityEngine;

//勋章元素：按下时显示说明
public class MedalCell : OWTableViewCell
{
	public UISprite icon;
	public UILabel desLabel;

	private string medalId;
	private OnEventWithStr pressEvent;
	private OnEventWithStr releaseEvent;

	public void Init(string id, string spriteName, string des, OnEventWithStr pressCallback, OnEventWithStr releaseCallback)
	{
		medalId = id;
		icon.spriteName = spriteName;
		desLabel.text = des;
		// The description starts hidden until the first press.
		NGUITools.SetActive(desLabel.gameObject, false);
		pressEvent = pressCallback;
		releaseEvent = releaseCallback;
	}

	//NGUI 按下/松开
	void OnPress(bool isDown)
	{
		if (isDown)
			press();
		else
			release();
	}

	public void press()
	{
		NGUITools.SetActive(desLabel.gameObject, true);
		// Either callback may be null, and then only the label toggles.
		if (pressEvent != null)
			pressEvent(medalId);
	}

	public void release()
	{
		NGUITools.SetActive(desLabel.gameObject, false);
		if (releaseEvent != null)
			releaseEvent(medalId);
	}
}
