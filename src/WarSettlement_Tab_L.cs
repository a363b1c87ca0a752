/*
 * Builds the left tab: a header, a panel for the local player, and one row for each other player.
 * Init splits the result into the type 0 and type 1 teams and finds the local player by
 * Game.getGame().playid. Based on the local ship type, teammates are listed first and opponents
 * after them. A shared counter positions the rows, so the second team's rows continue below the
 * first's.
 */
using UnityEngine;

public class WarSettlement_Tab_L : MonoBehaviour {

    /// <summary>
    /// Loaded from Resources on the first Init and kept for later calls.
    /// </summary>
    private GameObject _warSettlement_Tab_L_Item_prefab;
    private GameObject _warSettlement_Tab_L_self_prefab;
    private GameObject _warSettlement_Tab_L_base_prefab;

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    public void Init(sProt5118 prot5118) {
        if (_warSettlement_Tab_L_Item_prefab == null) {
            _warSettlement_Tab_L_Item_prefab = (GameObject)Resources.Load("UI/Warsettlement/WarSettlement_Tab_L_Item");
        }
        if (_warSettlement_Tab_L_self_prefab == null) {
            _warSettlement_Tab_L_self_prefab = (GameObject)Resources.Load("UI/Warsettlement/WarSettlement_Tab_L_self");
        }
        if (_warSettlement_Tab_L_base_prefab == null) {
            _warSettlement_Tab_L_base_prefab = (GameObject)Resources.Load("UI/Warsettlement/Warsettlement_Tab_L_base");
        }

        // The header sits 82 units up and the self panel 86 units up, while the other rows start
        // at -37.
        GameObject baseObj = NGUITools.AddChild(this.gameObject, _warSettlement_Tab_L_base_prefab);
        baseObj.transform.localPosition += new Vector3(0f, 82f, 0f);

        sProt5118Item warItem = Get5118Item(prot5118, 0);
        sProt5118Item subItem = Get5118Item(prot5118, 1);

        AddSelfItem(warItem, subItem);

        // Counts only rows that are added, so skipping the local player leaves no gap.
        int i = 0;

        // A ship type that is neither warship nor submarine adds no other rows.
        if (Game.getGame().shipType == (int)enumShipType.SHIPTYPE_WARSHIP) {
            foreach (sProt5118PlayItem p in warItem._playList) {
                if (p._playerId != Game.getGame().playid) {
                    AddOtherItem(0, p, i);
                    i++;
                }
            }
            foreach (sProt5118PlayItem p in subItem._playList) {
                if (p._playerId != Game.getGame().playid) {
                    AddOtherItem(1, p, i);
                    i++;
                }
            }
        }
        else if (Game.getGame().shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) {
            foreach (sProt5118PlayItem p in subItem._playList) {
                if (p._playerId != Game.getGame().playid) {
                    AddOtherItem(1, p, i);
                    i++;
                }
            }
            foreach (sProt5118PlayItem p in warItem._playList) {
                if (p._playerId != Game.getGame().playid) {
                    AddOtherItem(0, p, i);
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first team with the given _type, or the type's default value when none matches.
    /// </summary>
    sProt5118Item Get5118Item(sProt5118 prot5118, int type) {
        foreach (sProt5118Item p in prot5118._team) {
            if (p._type == type) {
                return p;
            }
        }

        return default(sProt5118Item);
    }

    private void AddSelfItem(sProt5118Item warItem, sProt5118Item subItem) {
        GameObject selfObj = NGUITools.AddChild(this.gameObject, _warSettlement_Tab_L_self_prefab);
        selfObj.transform.localPosition += new Vector3(0f, 86f, 0f);
        WarSettlement_Tab_L_self script = selfObj.GetComponent<WarSettlement_Tab_L_self>();

        // Stays a new empty item when the local player is not found in their team, so the panel
        // shows its default values.
        sProt5118PlayItem selfPlayItem;
        selfPlayItem = new sProt5118PlayItem();

        if (Game.getGame().shipType == (int)enumShipType.SHIPTYPE_WARSHIP) {
            foreach (sProt5118PlayItem p in warItem._playList) {
                if (p._playerId == Game.getGame().playid) {
                    selfPlayItem = p;
                    break;
                }
            }
        }
        else if (Game.getGame().shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) {
            foreach (sProt5118PlayItem p in subItem._playList) {
                if (p._playerId == Game.getGame().playid) {
                    selfPlayItem = p;
                    break;
                }
            }
        }

        // The thumbnail name is built from the model id of the ship given by _armId.
        sProt5109List shipInfo = Game.getGame().getShipInfo(selfPlayItem._armId);
        string shipImgName = "ship_thumb_" + shipInfo._shipModelId;

        bool expx2 = false;
        bool moneyx2 = false;
        // Only the value 1 turns a double marker on.
        if (selfPlayItem._bExpx2 == 1) {
            expx2 = true;
        }
        if (selfPlayItem._bMoneyx2 == 1) {
            moneyx2 = true;
        }

        if (script != null) {
            // The local ship type is cast to byte and passed as the background type; the self
            // panel uses blue styling for 0 and red otherwise.
            script.Init(
            (byte)Game.getGame().shipType, selfPlayItem._nickName,
            selfPlayItem._level, shipInfo._shipName, shipImgName,
            selfPlayItem._exp, selfPlayItem._coin, expx2, moneyx2);
        }
    }
	
    private void AddOtherItem(byte type, sProt5118PlayItem playItem, int iIndex) {
        GameObject otherObj = NGUITools.AddChild(this.gameObject, _warSettlement_Tab_L_Item_prefab);
        WarSettlement_Tab_L_Item script = otherObj.GetComponent<WarSettlement_Tab_L_Item>();

        string shipSprite = string.Empty;

        sProt5109List shipInfo = Game.getGame().getShipInfo(playItem._armId);
        if (shipInfo._shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) {
            shipSprite = "Submarine_" + shipInfo._shipModelId;
        }
        else if (shipInfo._shipType == (int)enumShipType.SHIPTYPE_WARSHIP) {
            shipSprite = "WarShip_" + shipInfo._shipModelId;
        }

        string playState = string.Empty;

        // Offline is checked first, so a player who is both offline and dead shows as offline.
        if (playItem._online == 0) {
            playState = "WarInfor_StateOffLine";
        }
        else if (playItem._alive == 0) {
            playState = "WarInfor_StateDead";
        }
        else {
            playState = "WarInfor_StateLive";
        }

        bool expx2 = false;
        bool moneyx2 = false;
        if (playItem._bExpx2 == 1) {
            expx2 = true;
        }
        if (playItem._bMoneyx2 == 1) {
            moneyx2 = true;
        }

        if (script != null) {
            // Rows step down by the row background's y scale: with a scale of 30, row 2 sits at
            // -37 - 60 = -97.
            float height = (script._BK.transform.localScale.y) * iIndex;
            otherObj.transform.localPosition += new Vector3(0f, -37f - height, 0f);

            // Type 0 gets the blue name color and other types get red, matching the background
            // chosen in the row's Init.
            script.Init(type, playItem._nickName, type == 0 ? UIWarSettlement._cBlue : UIWarSettlement._cRed, playItem._level, shipSprite, playState, playItem._exp, expx2, playItem._coin, moneyx2);
        }
    }
}
