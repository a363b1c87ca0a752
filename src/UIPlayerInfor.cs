/*
 * Fills the player summary labels from the game's current player info each time Show runs: name,
 * head icon, squad name, level, diamonds, money and ship count, using localized format strings.
 */
using System;
using UnityEngine;

public class UIPlayerInfor : MonoBehaviour
{
    public UILabel _playerName;
    public UILabel _suqadName;
    public UILabel _playerLV;
    public UILabel _dimond;
    public UILabel _money;
    public UILabel _shipNum;
    public UISprite _icon;

    public void Init()
    { 
    }

    public void Show()
    {
        showPlayerInfor();
    }


    private void showPlayerInfor()
    {
        WSPlayerInfo info = Game.getGame()._wsPlayerInfo;

        _playerName.text = info._nickName;
        // The head sprite name is "Head" followed by the icon value.
        _icon.spriteName = "Head" + info._icon;
        // When the player has a squad but no squad info is loaded, the squad label keeps its
        // previous text.
        if (info._isHaveSquad)
        {
            if (Game.getGame()._wsSquadInfo != null)
            {
                _suqadName.text = Game.getGame()._wsSquadInfo._squadName;
            }
        }
        else
        {
            _suqadName.text = "--";
        }
        _playerLV.text = string.Format(Localization.instance.Get("PlayerInf_LV"), info._LV);
        _dimond.text = string.Format(Localization.instance.Get("PlayerInf_DimondNew"), info._diamond);
        _money.text = string.Format(Localization.instance.Get("PlayerInf_MoneyNew"), info._money);
        // A missing ship list is shown as zero ships.
        if (info._shipList != null)
        {
            _shipNum.text = string.Format(Localization.instance.Get("PlayerInf_ShipNum"), info._shipList.Count);
        }
        else
        {
            _shipNum.text = string.Format(Localization.instance.Get("PlayerInf_ShipNum"), 0);
        }
    }
}
