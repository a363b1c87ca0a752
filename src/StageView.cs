/*
 * A tutorial picker: a choice is parsed into an index and passed to any chooseTutorialEvent
 * listeners, and then the view destroys itself.
 */
using UnityEngine;

//教程关卡选择
public class StageView : UIViewBase
{
	public UILabel titleLabel;

	public event OnEventWithInt chooseTutorialEvent;

	public void initStageView()
	{
		titleLabel.text = Localization.instance.Get("Toturial_Title");
		transform.localPosition = new Vector3(0f, 0f, -1000f);
	}

	//选择教程，index 为 "0"、"1"、"2"
	public void chooseTutorial(string index)
	{
		int i;
		// A string that is not a number does nothing and leaves the view open.
		if (!int.TryParse(index, out i))
			return;
		if (chooseTutorialEvent != null)
			chooseTutorialEvent(i);
		close();
	}

	public void chooseTutorial1() { chooseTutorial("0"); }	//港区
	public void chooseTutorial2() { chooseTutorial("1"); }	//潜艇
	public void chooseTutorial3() { chooseTutorial("2"); }	//战舰

	public void close()
	{
		Destroy(gameObject);
	}
}
