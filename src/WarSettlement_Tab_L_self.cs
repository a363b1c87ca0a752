/*
 * Panel for the local player on the left tab. Init writes the name, level, ship thumbnail and ship
 * name, experience and coins, and styles the background and both split lines by bkType.
 */
using UnityEngine;

public class WarSettlement_Tab_L_self : MonoBehaviour {
    public UISprite _BK;

    public UILabel _playerName;
    public UILabel _lv;
    public UISlicedSprite _shipSprite;
    public UILabel _shipName;
    public UILabel _exp;
    public UISprite _expx2;

    public UISprite _moneyx2;
    public UILabel _money;
    public UISprite _line1;
    public UISprite _line2;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// bkType 0 selects the blue background and lines, other values red. This method takes exp and
    /// money before the two double flags, a different order from WarSettlement_Tab_L_Item.Init.
    /// </summary>
    public void Init(byte bkType, string playName, int lv, string shipName, string shipimgName, int exp, int money, bool expx2, bool moneyx2) {
        if (bkType == 0) {
            _BK.spriteName = "Background_InformationBlue";
            _line1.spriteName = "WS_Splitline_blue";
            _line2.spriteName = "WS_Splitline_blue";
        }
        else {
            _BK.spriteName = "Background_InformationRed";
            _line1.spriteName = "WS_Splitline_red";
            _line2.spriteName = "WS_Splitline_red";
        }
		  
        _playerName.text = playName;

        _lv.text = lv.ToString();

        _shipSprite.spriteName = shipimgName;

        _shipName.text = shipName;

        _exp.text = exp.ToString();

        // Disabling a sprite hides the marker while keeping its object in place.
        _expx2.enabled = expx2;

        _money.text = money.ToString();

        _moneyx2.enabled = moneyx2;
    }
}
