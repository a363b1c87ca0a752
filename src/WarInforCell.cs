/*
 * Fills one ship row from a 5408 ship item. The icon comes from the ship's model id. The player's
 * own name is yellow, group members are white and others light red, and live HP is shown only for
 * group members. The add-friend button shows for non-friends other than the player and hides
 * itself before addFirendEvent fires.
 */
using UnityEngine;

//战况界面中一艘船的信息行
public class WarInforCell : MonoBehaviour
{
	public UISprite shipIcon;		//船图标
	public UILabel nameLabel;		//昵称
	public UILabel killLabel;		//击杀数
	public UILabel hpLabel;			//耐久（只显示己方）
	public UISlider hpSlider;
	public GameObject addFriendBtn;	//加好友按钮

	public OnEventWithLong addFirendEvent;

	private long playerId;

	public void configWarInforCell(bool isFriend, bool isGroup, sProt5408ShipInfItem item)
	{
		playerId = item._playerId;
		shipIcon.spriteName = "ship_thumb_" + Game.getGame().getShipInfo(item._shipId)._shipModelId;
		nameLabel.text = item._nickName;
		nameLabel.color = item._playerId == Game.getGame().playid ? Game._cYellow : (isGroup ? Color.white : new Color(1f, 0.33f, 0.33f, 1f));
		killLabel.text = item._killCount.ToString();
		if (item._state != 0)	//1 沉没, 2 离开
		{
			hpLabel.text = Localization.instance.Get(item._state == 1 ? "InGame_Destroy" : "InGame_Left");
			hpSlider.sliderValue = 0f;
		}
		else if (isGroup)
		{
			hpLabel.text = item._hp + "/" + item._maxHp;
			// A maxHp of 0 gives an empty bar instead of a division by zero; 30/120 fills a
			// quarter.
			hpSlider.sliderValue = item._maxHp > 0 ? (float)item._hp / item._maxHp : 0f;
		}
		else
		{
			hpLabel.text = "--";
			hpSlider.sliderValue = 1f;
		}
		NGUITools.SetActive(addFriendBtn, !isFriend && item._playerId != Game.getGame().playid);
	}

	//加好友按钮
	public void addFriend()
	{
		NGUITools.SetActive(addFriendBtn, false);
		if (addFirendEvent != null)
			addFirendEvent(playerId);
	}
}
