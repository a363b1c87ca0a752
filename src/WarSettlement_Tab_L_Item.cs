/*
 * Row view for another player on the left tab. Init sets the background by team, the name color,
 * level, ship sprite, state sprite, experience and coins, and shows each double marker only when
 * its flag is true.
 */
using UnityEngine;

public class WarSettlement_Tab_L_Item : MonoBehaviour {
    public UISprite _BK;

    public UILabel _playerName;
    public UILabel _lv;
    public UISlicedSprite _shipSprite;
    public UISlicedSprite _PlayerState;
    public UILabel _exp;
    public UISprite _expx2;
    public UILabel _money;
    public UISprite _moneyx2;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// bkType 0 gives the blue background and any other value red; the name color is passed in
    /// separately. The parameter order here is exp, expx2, money, moneyx2, unlike
    /// WarSettlement_Tab_L_self.Init.
    /// </summary>
    public void Init(byte bkType, string playName, Color color, int lv, string shipimgName, string stateName, int exp, bool expx2, int money, bool moneyx2) {
        if (bkType == 0) {
            _BK.spriteName = "Background_InformationBlue";
        }
        else {
            _BK.spriteName = "Background_InformationRed";
        }

        _playerName.color = color;
        _playerName.text = playName;

        _lv.text = lv.ToString();

        _shipSprite.spriteName = shipimgName;

        _PlayerState.spriteName = stateName;

        _exp.text = exp.ToString();

        _expx2.enabled = expx2;

        _money.text = money.ToString();

        _moneyx2.enabled = moneyx2;
    }
}
