/*
 * Shows the end-of-battle settlement window from an sProt5118 result. OpenWindows fills a header
 * with the win title, round, merchant ships left and elapsed time, then builds one hidden child
 * view per tab, each initialized from the same result. Views go into _views in build order: an
 * optional squad view first, then the L, C and R views. Tab buttons in _curTabs are matched to
 * those views by index, so both must keep the same order and length. setTab shows one view and
 * restyles the buttons, and closing destroys the window and loads the ScreenUserInfo scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWarSettlement : MonoBehaviour {

    public GameObject[] _tabNormal;
    public GameObject[] _tabSquad;
    public UILabel _round_num;
    public UILabel _ship_num;
    public UILabel _title;
    public UILabel _userTime;

    public GameObject _bk;

    /// <summary>
    /// Set to either _tabNormal or _tabSquad in InitWarSettlement_Squad; it is null until
    /// OpenWindows runs, so OnClickTab and UpdateButTab rely on it being set first.
    /// </summary>
    private GameObject[] _curTabs;
    private sProt5118 _prot5118;
    /// <summary>
    /// Starts at -1 so the first setTab(0) is never skipped by the same-index check.
    /// </summary>
    private int _curTabInx = -1;

    private List<GameObject> _views = new List<GameObject>();

    /// <summary>
    /// Returns a new Color on each call; Tab_L uses blue for names on the type 0 team and red for
    /// the others.
    /// </summary>
    public static Color _cRed {
        get { return new Color(252f / 255f, 83f / 255f, 83f / 255f, 1f); }
    }
    public static Color _cBlue {
        get { return new Color(34f / 255f, 232f / 255f, 1f, 1f); }
    }

    /// <summary>
    /// Order matters: _prot5118 must be stored before the Init methods read it, the squad view must
    /// be added before L, C and R so it takes index 0, and setTab(0) comes last because it needs
    /// _curTabs and _views filled.
    /// </summary>
    public void OpenWindows(sProt5118 prot5118) {
        _prot5118 = prot5118;
        setActive(true);

        InitWarSettlement_Base();

        InitWarSettlement_Squad();
        InitWarSettlement_L();
        InitWarSettlement_C();
        InitWarSettlement_R();

        setTab(0);
    }

    /// <summary>
    /// Unity defers Destroy until the end of the frame, so Exit still runs on this object.
    /// </summary>
    public void CloseWindows() {
        Destroy(gameObject);
        Exit();
    }

    /// <summary>
    /// Repeated clicks on the tab that is already open do nothing.
    /// </summary>
    private void setTab(int index) {
        if (_curTabInx == index) {
            return;
        }
        _curTabInx = index;
        UpdateButTab();
        UpdateViewTab();
    }

    private void InitWarSettlement_Base() {
        // The title comes from the global info5118 rather than _prot5118; an unknown type logs an
        // error and leaves the label text unchanged.
        switch (Game.getGame().info5118._winType) {
            case WinType.ShipAllDie:
                _title.text = Localization.instance.Get("WINTYPE_0");
                break;
            case WinType.SubAllDie:
                _title.text = Localization.instance.Get("WINTYPE_1");
                break;
            case WinType.Arrive:
                _title.text = Localization.instance.Get("WINTYPE_2");
                break;
            case WinType.MerchAllDie:
                _title.text = Localization.instance.Get("WINTYPE_3");
                break;
            default:
                Debug.LogError("Invalid Win Type ");
                break;
        }

        // _ring is shown one-based, so a value of 0 displays as "1".
        int round = Game.getGame().info5107._ring + 1;
        _round_num.text = round.ToString();

        // Takes _merLeft from the first team with _type 0; if there is no such team the label
        // shows 0.
        int merchNum = 0;
        foreach (sProt5118Item item in _prot5118._team) {
            if (item._type == 0) {
                merchNum = item._merLeft;
                break;
            }
        }
        _ship_num.text = merchNum.ToString();

        Debug.Log("_usetTime.text = " + UsefulMath.getTime(_prot5118._useTime));
        _userTime.text = UsefulMath.getTime(_prot5118._useTime);
    }

    private void InitWarSettlement_Squad() {
        // Only in squad arena are the squad tab buttons and an extra squad view used; otherwise
        // the squad buttons are hidden and _views holds three views.
        if (_prot5118._battleType == BattleType5118.SquadArean) {
            foreach (GameObject item in _tabNormal) {
                item.SetActiveRecursively(false);
            }
            _curTabs = _tabSquad;

            GameObject warSettlement_Tab_Squad_prefab = (GameObject)Resources.Load("UI/Warsettlement/Warsettlement_Tab_Squad");
            GameObject warSettlement_Tab_Squad_Obj = NGUITools.AddChild(this.gameObject, warSettlement_Tab_Squad_prefab);
            // Shifts the view 11.3 units down, the same offset Tab_C applies to its content.
            warSettlement_Tab_Squad_Obj.transform.localPosition += new Vector3(0f, -11.3f, 0f);
            WarSettlement_Tab_Squad warSettlement_Tab_Squad = warSettlement_Tab_Squad_Obj.GetComponent<WarSettlement_Tab_Squad>();
            warSettlement_Tab_Squad.Init(_prot5118);

            // The view is built hidden; UpdateViewTab shows it when its tab is selected.
            warSettlement_Tab_Squad_Obj.SetActiveRecursively(false);
            _views.Add(warSettlement_Tab_Squad_Obj);
        } else {
            foreach (GameObject item in _tabSquad) {
                item.SetActiveRecursively(false);
            }
            _curTabs = _tabNormal;
        }
    }

    private void InitWarSettlement_L() {
        // Creates an empty holder parented to the window with zero local position, unit scale and
        // the window's layer, so the tab's NGUI children are placed relative to the window and
        // share its layer.
        GameObject obj = new GameObject();
        obj.transform.parent = this.gameObject.transform;
        obj.name = "Warsettlement_Tab_L";
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.layer = this.gameObject.layer;

        WarSettlement_Tab_L tabCell = obj.AddComponent<WarSettlement_Tab_L>();
        tabCell.Init(_prot5118);

        obj.SetActiveRecursively(false);
        _views.Add(obj);
    }

    private void InitWarSettlement_C() {
        GameObject obj = new GameObject();
        obj.transform.parent = this.gameObject.transform;
        obj.name = "Warsettlement_Tab_C";
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.layer = this.gameObject.layer;

        WarSettlement_Tab_C tabCell = obj.AddComponent<WarSettlement_Tab_C>();
        tabCell.Init(_prot5118);

        obj.SetActiveRecursively(false);
        _views.Add(obj);
    }

    private void InitWarSettlement_R() {
        GameObject obj = new GameObject();
        obj.transform.parent = this.gameObject.transform;
        obj.name = "Warsettlement_Tab_R";
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.layer = this.gameObject.layer;

        WarSettlement_Tab_R tabCell = obj.AddComponent<WarSettlement_Tab_R>();
        tabCell.Init(_prot5118);

        obj.SetActiveRecursively(false);
        _views.Add(obj);
    }

    /// <summary>
    /// Only the view whose index equals _curTabInx is active, and a view is toggled only when its
    /// state changes. A newly shown view is sent UpdateTab with RequireReceiver, which makes Unity
    /// log an error if no component on that view has an UpdateTab method.
    /// </summary>
    private void UpdateViewTab() {
        for (int i = 0; i < _views.Count; ++i) {
            bool b = _curTabInx == i ? true : false;
            if (_views[i].active != b) {
                _views[i].SetActiveRecursively(b);
                if (b) {
                    _views[i].SendMessage("UpdateTab", SendMessageOptions.RequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Picks each sprite by position: the first tab uses L, the last uses R and the rest use M,
    /// with suffix 2 for the selected tab and 1 otherwise. With three tabs and index 1 selected
    /// this gives Button_TabL1, Button_TabM2 and Button_TabR1. A single tab is styled as L because
    /// i == 0 is checked first.
    /// </summary>
    private void UpdateButTab() {
        for (int i = 0; i < _curTabs.Length; ++i) {
            string s = string.Empty;
            if (i == 0) {
                s = _curTabInx == i ? "Button_TabL2" : "Button_TabL1";
            }
            else {
                if (i == _curTabs.Length - 1) {
                    s = _curTabInx == i ? "Button_TabR2" : "Button_TabR1";
                }
                else {
                    s = _curTabInx == i ? "Button_TabM2" : "Button_TabM1";
                }
            }

            // Tabs with no UISprite among their children keep their current look.
            UISprite bkSprite = _curTabs[i].GetComponentInChildren<UISprite>();
            if (bkSprite != null) {
                bkSprite.spriteName = s;
                bkSprite.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// _bk is optional and is toggled together with the window when it is set.
    /// </summary>
    public void setActive(bool active) {
        this.transform.gameObject.SetActiveRecursively(active);
        if (_bk != null) {
            _bk.SetActiveRecursively(active);
        }
    }

    /// <summary>
    /// Clicks from objects that are not in _curTabs are ignored.
    /// </summary>
    public void OnClickTab(GameObject obj) {
        for (int i = 0; i < _curTabs.Length; i++) {
            if (_curTabs[i] == obj) {
                setTab(i);
                break;
            }
        }
    }

    public void Close() {
        CloseWindows();
    }

    public void Exit() {
        // Records the screen-open type on the global game object before the scene load.
        Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.GAME_LOGIN_TYPE_LOGOUT_GAME_BACK;

        Application.LoadLevel("ScreenUserInfo");
    }
}
