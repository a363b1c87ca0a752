/*
 * Fills the two team summaries from the result: a team with _type 0 sets the ship side, _type 1
 * sets the submarine side, and any other type logs an error. A side with no matching team keeps
 * its prefab values, and a repeated type overwrites the earlier one.
 */
using UnityEngine;

public class WarSettlement_Tab_C_content : MonoBehaviour {
    public UISprite _shipResult;
    public UILabel _merchantman;
    public UILabel _sunkSub;
    public UILabel _shipSurvival;

    public UISprite _subResult;
    public UILabel _sunkMerchantman;
    public UILabel _sunkShip;
    public UILabel _subSurvival;

    public void Init(sProt5118 prot5118) {
        foreach (object item in prot5118._team) {
            sProt5118Item netItem = (sProt5118Item)item;

            if (netItem._type == 0) {
                _shipResult.spriteName = GetResult(netItem._result);
                _merchantman.text = netItem._merLeft.ToString();
                _sunkSub.text = netItem._kill.ToString();
                _shipSurvival.text = netItem._leftPlayer.ToString();
            }
            else if (netItem._type == 1) {
                _subResult.spriteName = GetResult(netItem._result);
                _sunkMerchantman.text = netItem._merDied.ToString();
                _sunkShip.text = netItem._kill.ToString();
                _subSurvival.text = netItem._leftPlayer.ToString();
            }
            else {
                Debug.LogError("Unknown combat result!!");
            }
        }
    }

    /// <summary>
    /// Only the exact string "win" gives the success sprite; anything else, null included, shows
    /// failure.
    /// </summary>
    string GetResult(string victory) {
        if (victory == "win") {
            return Game.GetSpriteName("WarState_WarSucceed");
        }
        else {
            return Game.GetSpriteName("WarState_WarFail");
        }
    }
}
