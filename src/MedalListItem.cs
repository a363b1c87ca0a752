/*
 * Fills one medal list row with the icon and name looked up by medal id.
 */
using UnityEngine;

public class MedalListItem : MonoBehaviour {
	public UISprite		_icon;
	public UILabel		_name;
	
	public void Init(int medalId)
	{
		MedalItemBase medal =  Game.getGame().getShipMedalInfoBase(medalId);
		_icon.spriteName = "medal_icon_" + medal._medalId;
		_name.text = medal._medalName;
	}
}
