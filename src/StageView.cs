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
		if (!int.TryParse(index, out i))
			return;
		if (chooseTutorialEvent != null)
			chooseTutorialEvent(i);
		close();
	}

	public void close()
	{
		Destroy(gameObject);
	}
}
