/*
 * Builds the per-player statistics table. Init turns every player of every team in the result into
 * a WarSettlement_Tab_R_data record in _list and creates one row object in _listObj, then marks
 * the top players in each of four stats and sorts by the first. Rows never move: sorting reorders
 * _list, and UpdateItem re-Inits row i with _list[Count-1-i], so the ascending sort shows the
 * highest value at the top. The header calls SortButton with a column index, rows call
 * AddFriendBackcall, and while the tab is enabled a 5402 event refreshes the add-friend buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarSettlement_Tab_R : MonoBehaviour {

    /// <summary>
    /// Prefabs are loaded from Resources on the first Init and reused afterwards.
    /// </summary>
    private GameObject _warSettlement_Tab_R_Item_prefab;
    private GameObject _warSettlement_Tab_R_base_prefab;

    /// <summary>
    /// Linked to _listObj only through the Count-1-i mapping; both are cleared and refilled
    /// together in Init.
    /// </summary>
    List<WarSettlement_Tab_R_data> _list;

    private List<GameObject> _listObj;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void Init(sProt5118 prot5118) {
        if (_warSettlement_Tab_R_Item_prefab == null) {
            _warSettlement_Tab_R_Item_prefab = (GameObject)Resources.Load("UI/Warsettlement/Warsettlement_Tab_R_item");
        }
        if (_warSettlement_Tab_R_base_prefab == null) {
            _warSettlement_Tab_R_base_prefab = (GameObject)Resources.Load("UI/Warsettlement/Warsettlement_Tab_R_base");
        }

        // The header sits 142.7 units above the rows and sends its column clicks to SortButton on
        // this object.
        GameObject baseObj = NGUITools.AddChild(this.gameObject, _warSettlement_Tab_R_base_prefab);
        if (baseObj != null) {
            baseObj.transform.localPosition += new Vector3(0f, 142.7f, 0f);
            Warsettlement_Tab_R_base script = baseObj.GetComponent<Warsettlement_Tab_R_base>();
            if (script != null) {
                script.target = this.gameObject;
                script.funName = "SortButton";
                script.Init();
            }
        }

        // Clearing keeps a repeated Init from mixing old records with new ones.
        if (_list == null) {
            _list = new List<WarSettlement_Tab_R_data>();
        }
        _list.Clear();

        if (_listObj == null) {
            _listObj = new List<GameObject>();
        }
        _listObj.Clear();

        int iIndex = 0;

        foreach (sProt5118Item item in prot5118._team) {
            foreach (sProt5118PlayItem playitem in item._playList) {
                WarSettlement_Tab_R_data infoItem = new WarSettlement_Tab_R_data();

                // Marks the local player's record so the row script colors that name yellow.
                if (Game.getGame().playid == playitem._playerId) {
                    infoItem._d_isSelf = true;
                }
                else {
                    infoItem._d_isSelf = false;
                }

                infoItem._d_playId = playitem._playerId;
                infoItem._d_type = item._type;
                infoItem._d_playerName = playitem._nickName;
                infoItem._d_lv = playitem._level;
                string shipSprite = string.Empty;
                // A ship type that is neither submarine nor warship leaves the sprite name empty.
                sProt5109List shipInfo = Game.getGame().getShipInfo(playitem._armId);
                if (shipInfo._shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) {
                    shipSprite = "Submarine_" + shipInfo._shipModelId;
                }
                else if (shipInfo._shipType == (int)enumShipType.SHIPTYPE_WARSHIP) {
                    shipSprite = "WarShip_" + shipInfo._shipModelId;
                }

                if (Game.getGame()._wsPlayerInfo.IsMyFriend(playitem._playerId)) {
                    infoItem._d_isShowAddFriend = false;
                }
                else {
                    infoItem._d_isShowAddFriend = true;
                }

                infoItem._d_shipSpriteName = shipSprite;
                // label1 to label4 hold hurt, durable, spy and attack, the same order used by
                // Compare_hurt to Compare_attack and by setAward types 0 to 3.
                infoItem._d_label1 = playitem._hurt;
                infoItem._d_label2 = playitem._durable;
                infoItem._d_label3 = playitem._spy;
                infoItem._d_label4 = playitem._attack;

                // Top-value marks start off and are set by setAward after all players are
                // collected.
                infoItem._d_isShowSprite1 = false;
                infoItem._d_isShowSprite2 = false;
                infoItem._d_isShowSprite3 = false;
                infoItem._d_isShowSprite4 = false;

                _list.Add(infoItem);

                // Rows stack downward from y = 100 in steps of the row background's y scale; with
                // a scale of 40 the first three rows sit at 100, 60 and 20.
                GameObject r_item = NGUITools.AddChild(gameObject, _warSettlement_Tab_R_Item_prefab);
                WarSettlement_Tab_R_item script = r_item.GetComponent<WarSettlement_Tab_R_item>();
                if (script != null) {
                    float height = script._bk.transform.localScale.y * iIndex;
                    r_item.transform.localPosition += new Vector3(0f, 100f - height, 0f);

                    script._target = this.gameObject;
                    script._AddFriendFunName = "AddFriendBackcall";
                    script.Init(infoItem);
                }
                _listObj.Add(r_item);

                iIndex += 1;
            }
        }

        // Each call re-sorts _list by one stat, so after these calls the order is by attack until
        // Sort(0) re-sorts it by hurt.
        setAward(0);
        setAward(1);
        setAward(2);
        setAward(3);


        Sort(0);

        // Both calls refresh all rows from _list; UpdateItem follows UpdataFriend and reapplies
        // the same data.
        UpdataFriend();
        UpdateItem();
    }

    /// <summary>
    /// UIWarSettlement sends this through SendMessage each time the tab becomes visible, so friend
    /// changes made while it was hidden are shown.
    /// </summary>
    public void UpdateTab() {
        UpdataFriend();
        UpdateItem();
    }

    /// <summary>
    /// Receives the player id sent by a row's add-friend button.
    /// </summary>
    void AddFriendBackcall(long playId) {
        Game.getGame().addRelationShipForId(playId, 1);
    }

    /// <summary>
    /// The handler is registered only while the tab is enabled, so the hidden tab does not react.
    /// cancelDelegate receives a new delegate instance, which compares equal to the registered one
    /// because C# delegate equality uses target and method.
    /// </summary>
    void OnEnable() {
        Game.getGame().setDelegate(5402, new OnEventWithNoArgs(callBack5402));
    }

    void OnDisable() {
        Game.getGame().cancelDelegate(5402, new OnEventWithNoArgs(callBack5402));
    }

    void callBack5402() {
        UpdataFriend();
    }

    /// <summary>
    /// Sorts ascending by the chosen stat, takes the last record as the best value, and marks every
    /// record that reaches it, so tied players all get the mark; a best value of 0 marks nobody.
    /// With hurt values 30, 10 and 30, both 30s get _d_isShowSprite1. Expects _list to hold at
    /// least one record, because _list[Count - 1] is read unconditionally.
    /// </summary>
    void setAward(int type) {
        if (type == 0) {
            _list.Sort(Compare_hurt);
            WarSettlement_Tab_R_data best = _list[_list.Count - 1];
            if (best._d_label1 > 0) {
                int iIndex = _list.Count;
                int iValue = best._d_label1;
                // The loop scans all records, but after the sort only the trailing ties can pass
                // the >= test.
                for (int i = iIndex - 1; i >= 0; --i) {
                    if (_list[i]._d_label1 >= iValue) {
                        _list[i]._d_isShowSprite1 = true;
                    }
                }
            }
        }
        else if (type == 1) {
            _list.Sort(Compare_durable);
            WarSettlement_Tab_R_data best = _list[_list.Count - 1];
            if (best._d_label2 > 0) {
                int iIndex = _list.Count;
                int iValue = best._d_label2;
                for (int i = iIndex - 1; i >= 0; --i) {
                    if (_list[i]._d_label2 >= iValue) {
                        _list[i]._d_isShowSprite2 = true;
                    }
                }
            }
        }
        else if (type == 2) {
            _list.Sort(Compare_spy);
            WarSettlement_Tab_R_data best = _list[_list.Count - 1];
            if (best._d_label3 > 0) {
                int iIndex = _list.Count;
                int iValue = best._d_label3;
                for (int i = iIndex - 1; i >= 0; --i) {
                    if (_list[i]._d_label3 >= iValue) {
                        _list[i]._d_isShowSprite3 = true;
                    }
                }
            }
        }
        else if (type == 3) {
            _list.Sort(Compare_attack);
            WarSettlement_Tab_R_data best = _list[_list.Count - 1];
            if (best._d_label4 > 0) {
                int iIndex = _list.Count;
                int iValue = best._d_label4;
                for (int i = iIndex - 1; i >= 0; --i) {
                    if (_list[i]._d_label4 >= iValue) {
                        _list[i]._d_isShowSprite4 = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets all four marks without redrawing the rows; a later UpdateItem is needed to show the
    /// change.
    /// </summary>
    void ClearSort() {
        foreach (WarSettlement_Tab_R_data data in _list) {
            data._d_isShowSprite1 = false;
            data._d_isShowSprite2 = false;
            data._d_isShowSprite3 = false;
            data._d_isShowSprite4 = false;
        }
    }

    /// <summary>
    /// Recomputes each record's add-friend flag from the current friend list, then re-Inits the
    /// rows using the same reversed mapping as UpdateItem.
    /// </summary>
    void UpdataFriend() {
        foreach (WarSettlement_Tab_R_data temp in _list) {
            if (Game.getGame()._wsPlayerInfo.IsMyFriend(temp._d_playId)) {
                temp._d_isShowAddFriend = false;
            }
            else {
                temp._d_isShowAddFriend = true;
            }
        }

        for (int i = 0; i < _listObj.Count; ++i) {
            GameObject r_item = _listObj[i];
            WarSettlement_Tab_R_item script = r_item.GetComponent<WarSettlement_Tab_R_item>();

            // Skips row objects that have no matching record.
            if (i < _list.Count) {
                script.Init(_list[_list.Count - 1 - i]);
            }
        }
    }

    /// <summary>
    /// Target of the header's SendMessage. Type 0 to 3 picks hurt, durable, spy or attack; any
    /// other value redraws the rows without re-sorting.
    /// </summary>
    void SortButton(int type) {
        Sort(type);
    }

    /// <summary>
    /// List.Sort is not stable, so players with equal values may swap places between sorts.
    /// </summary>
    void Sort(int type) {
        if (type == 0) {
            _list.Sort(Compare_hurt);
        }
        else if (type == 1) {
            _list.Sort(Compare_durable);
        }
        else if (type == 2) {
            _list.Sort(Compare_spy);
        }
        else if (type == 3) {
            _list.Sort(Compare_attack);
        }

        UpdateItem();
    }

    /// <summary>
    /// For example, sorted hurt values 5, 10 and 20 put 20 in row 0, 10 in row 1 and 5 in row 2.
    /// </summary>
    private void UpdateItem() {
        for (int i = 0; i < _listObj.Count; ++i) {
            GameObject r_item = _listObj[i];
            WarSettlement_Tab_R_item script = r_item.GetComponent<WarSettlement_Tab_R_item>();

            if (i < _list.Count) {
                script.Init(_list[_list.Count - 1 - i]);
            }
        }
    }

    /// <summary>
    /// Orders by _d_label1 ascending with null records first; the other three comparers do the same
    /// for labels 2 to 4.
    /// </summary>
    public int Compare_hurt(WarSettlement_Tab_R_data x, WarSettlement_Tab_R_data y) {
        if (x == null) {
            if (y == null) {
                return 0;
            }
            else {
                return -1;
            }
        }
        else {
            if (y == null) {
                return 1;
            }
            else {
                if (x._d_label1 > y._d_label1) {
                    return 1;
                }
                else if (y._d_label1 > x._d_label1) {
                    return -1;
                }
                else {
                    return 0;
                }
            }
        }
    }

    public int Compare_durable(WarSettlement_Tab_R_data x, WarSettlement_Tab_R_data y) {
        if (x == null) {
            if (y == null) {
                return 0;
            }
            else {
                return -1;
            }
        }
        else {
            if (y == null) {
                return 1;
            }
            else {
                if (x._d_label2 > y._d_label2) {
                    return 1;
                }
                else if (y._d_label2 > x._d_label2) {
                    return -1;
                }
                else {
                    return 0;
                }
            }
        }
    }

    public int Compare_spy(WarSettlement_Tab_R_data x, WarSettlement_Tab_R_data y) {
        if (x == null) {
            if (y == null) {
                return 0;
            }
            else {
                return -1;
            }
        }
        else {
            if (y == null) {
                return 1;
            }
            else {
                if (x._d_label3 > y._d_label3) {
                    return 1;
                }
                else if (y._d_label3 > x._d_label3) {
                    return -1;
                }
                else {
                    return 0;
                }
            }
        }
    }

    public int Compare_attack(WarSettlement_Tab_R_data x, WarSettlement_Tab_R_data y) {
        if (x == null) {
            if (y == null) {
                return 0;
            }
            else {
                return -1;
            }
        }
        else {
            if (y == null) {
                return 1;
            }
            else {
                if (x._d_label4 > y._d_label4) {
                    return 1;
                }
                else if (y._d_label4 > x._d_label4) {
                    return -1;
                }
                else {
                    return 0;
                }
            }
        }
    }
}

/// <summary>
/// Display record for one player row: team type (0 is drawn blue, others red), the four stat
/// values, their top-value marks, and whether the add-friend button shows.
/// </summary>
public class WarSettlement_Tab_R_data {
    public long _d_playId;
    public int _d_type;
    public bool _d_isSelf;

    public bool _d_isShowAddFriend;
    public string _d_playerName;
    public int _d_lv;
    public string _d_shipSpriteName;
    public int _d_label1;
    public int _d_label2;
    public int _d_label3;
    public int _d_label4;
    public bool _d_isShowSprite1;
    public bool _d_isShowSprite2;
    public bool _d_isShowSprite3;
    public bool _d_isShowSprite4;
}
