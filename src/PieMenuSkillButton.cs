/*
 * Plain holder for one pie menu skill button's button, label and sprite references.
 */
using UnityEngine;

public class PieMenuSkillButton {
	public UIImageButton _button;
	public UILabel _name;
	public UILabel _depotCount;
	public UILabel _price;
	public UISprite _diamond;
}
