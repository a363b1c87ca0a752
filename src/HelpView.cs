/*
 * Shows the localized help title in front of the scene, then passes the chosen ship type as an int
 * to selectEvent subscribers and destroys its own GameObject.
 */
using UnityEngine;

//新手帮助：介绍两种舰种并让玩家选择首发的船
public class HelpView : UIViewBase
{
	public UILabel titleLabel;

	public event HelpViewChooseDeleg selectEvent;

	void Awake()
	{
		titleLabel.text = Localization.instance.Get("Help_Title");
		transform.localPosition = new Vector3(0f, 0f, -1000f);
	}

	//选择战舰
	public void chooseWarship()
	{
		choose(enumShipType.SHIPTYPE_WARSHIP);
	}

	//选择潜艇
	public void chooseSubmarine()
	{
		choose(enumShipType.SHIPTYPE_SUBMARINE);
	}

	private void choose(enumShipType type)
	{
		if (selectEvent != null)
			selectEvent((int)type);
		Destroy(gameObject);
	}
}
