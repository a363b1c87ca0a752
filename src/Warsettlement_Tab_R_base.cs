/*
 * Runs a group of four tab buttons: the selected one shows WS_but_sort and the rest WS_but_sort3.
 * A change of selection sends funName to target with the tab index 0 to 3. Init selects button1
 * without sending any message.
 */
using UnityEngine;

public class Warsettlement_Tab_R_base : MonoBehaviour {

	public GameObject button1;
	public GameObject button2;
	public GameObject button3;
	public GameObject button4;
	public GameObject target;
	public string funName;
	public GameObject curButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Clicking the button that is already selected returns early, so no repeat message goes out.
	/// An object matching none of the four still becomes curButton, which leaves all four showing
	/// the unselected sprite.
	/// </summary>
	private void Click(GameObject obj)
	{
		if (curButton == obj)
		{
			return;
		}
		curButton = obj;
		UpdateButtonSprite();

		if (obj == button1)
		{
			// DontRequireReceiver means no error is raised if target has no method named funName.
			target.SendMessage(funName, 0, SendMessageOptions.DontRequireReceiver);
		}
		if (obj == button2)
		{
			target.SendMessage(funName, 1, SendMessageOptions.DontRequireReceiver);
		}
		if (obj == button3)
		{
			target.SendMessage(funName, 2, SendMessageOptions.DontRequireReceiver);
		}
		if (obj == button4)
		{
			target.SendMessage(funName, 3, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// All four are reset on every call, so at most one shows the selected sprite.
	/// </summary>
	private void UpdateButtonSprite()
	{
		if (curButton == button1)
		{
			setButtonSprite(button1, "WS_but_sort");
		}
		else
		{
			setButtonSprite(button1, "WS_but_sort3");
		}
		if (curButton == button2)
		{
			setButtonSprite(button2, "WS_but_sort");
		}
		else
		{
			setButtonSprite(button2, "WS_but_sort3");
		}
		if (curButton == button3)
		{
			setButtonSprite(button3, "WS_but_sort");
		}
		else
		{
			setButtonSprite(button3, "WS_but_sort3");
		}
		if (curButton == button4)
		{
			setButtonSprite(button4, "WS_but_sort");
		}
		else
		{
			setButtonSprite(button4, "WS_but_sort3");
		}
	}

	/// <summary>
	/// Only the first UISlicedSprite under the button is changed; a button without one is left as
	/// it is.
	/// </summary>
	private void setButtonSprite(GameObject button, string imgName)
	{
		UISlicedSprite us = button.GetComponentInChildren<UISlicedSprite>();
		if (us != null)
		{
			us.spriteName = imgName;
		}
	}

	public void Init()
	{
		curButton = button1;
		UpdateButtonSprite();
	}
}
