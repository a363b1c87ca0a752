/*
 * Fills a dock detail panel for one ship from its sProt5109List record: icon, quality frame, name
 * and type, and either an owned tag or the price and level requirement. Property lines follow,
 * then one line per movement state and one line per skill.
 */
using UnityEngine;
using System.Collections.Generic;

//船坞中船的详细信息：属性、各状态性能、技能
public class ShipInforView : UIViewBase
{
	public UISprite shipIcon;
	public UISprite qualityFrame;
	public UILabel shipName;
	public UILabel shipTypeName;
	public UILabel ownLabel;		//已拥有 / 价格与等级要求
	public UILabel propertyLabel;	//耐久、氧气、装甲等
	public UILabel stateLabel;		//各状态下的速度、转向、侦测范围
	public UILabel skillLabel;		//技能列表

	public void Init(int shipId, bool own)
	{
		sProt5109List ship = Game.getGame().getShipInfo(shipId);
		shipIcon.spriteName = "ship_icon_" + ship._shipModelId;
		qualityFrame.spriteName = "quality_frame_" + ship._shipQualityType;
		shipName.text = ship._shipName;
		shipTypeName.text = Game.GetShipTwoType(ship._shipTwoType);
		if (own)
			ownLabel.text = Localization.instance.Get("ShipRoom_Tab_Own");
		else
			ownLabel.text = Localization.instance.Get("ShipRoom_Money") + ": " + ship._shipSellPrice + "  "
				+ string.Format(Localization.instance.Get("PlayerInf_LV"), ship._shipNeedLevel);

		propertyLabel.text = "HP: " + ship._shipMaxHP + "\nOP: " + ship._shipMaxOP
			+ "\n" + ship._propertyName + ": " + ship._propertyVale
			+ "\n" + ship._propertyName1 + ": " + ship._propertyVale1
			+ "\n" + ship._propertyName2 + ": " + ship._propertyVale2;

		// Each state line reads name: speed / wheel time / sonar radius, with speed and radius to
		// one decimal, for example 12.5 / 3 / 40.0.
		string states = string.Empty;
		if (ship._shipStateList != null)
		{
			foreach (sProt5109StateList state in ship._shipStateList)
			{
				// Newlines go only between lines, so the text has no trailing break.
				if (states.Length > 0)
					states += "\n";
				states += state._shipStateName + ": " + state._shipStateMoveSpeed.ToString("0.0") + " / "
					+ state._shipStateWhellTime + " / " + state._shipStateSonarRadius.ToString("0.0");
			}
		}
		stateLabel.text = states;

		string skills = string.Empty;
		List<int> skillIds = Game.getGame().getShipSkillList(shipId);
		if (skillIds != null)
		{
			foreach (int skillId in skillIds)
			{
				sProt5110SkillItem skill = Game.getGame().getSkillInfo(skillId);
				// Skills with no info are skipped rather than shown blank.
				if (skill == null)
					continue;
				if (skills.Length > 0)
					skills += "\n";
				skills += skill._skillName + ": " + skill._skillDes;
			}
		}
		skillLabel.text = skills;
		transform.localPosition = new Vector3(0f, 0f, -600f);
	}

	public void close()
	{
		Destroy(gameObject);
	}
}
