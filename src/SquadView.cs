/*
 * Drives a two-tab squad panel from one WSSquadInfo. Init builds both tab containers hidden, then
 * selects the left tab. The left tab shows the squad name, the leader and three rows of ranking
 * and win-loss figures; the right tab shows a member table. setTab swaps the button sprites and
 * shows one tab, refreshing its content as it appears, while UdateView re-renders the header and
 * both tabs. Buttons and member-cell callbacks forward to SquadManager calls, and Close plays the
 * scale tween backwards and destroys the object when it finishes.
 */
using UnityEngine;

public class SquadView : UIViewBase {

    public GameObject _but_tab_l;
    public GameObject _but_tab_r;
    public GameObject _view;
    /// <summary>
    /// The selected tab button, compared by reference with _but_tab_l and _but_tab_r to pick the
    /// active sprite and view.
    /// </summary>
    private GameObject _curTab;

    /// <summary>
    /// Containers created under _view by InitSquadView_L/R; UpdateViewTab dereferences them, so a
    /// tab must not be set before Init has built them.
    /// </summary>
    private GameObject _view_tab_l;
    private GameObject _view_tab_r;

    private SquadManager _squadManager;
    private WSSquadInfo _wsSquadInfo;

    private SquadInfo _squadInfo;

    private SquadViewPlayerInfo _squadPlayerInfo;

    public UILabel _playerNum;

    public UILabel _buttonTitle;
    public GameObject _buttonAdd;

    public TweenScale tweenS;
    public UIInput _input;

    /// <summary>
    /// Both containers must exist before setTab, because UpdateViewTab toggles them; _curTab starts
    /// null, so on the first call setTab gets past its early return.
    /// </summary>
    public void Init(WSSquadInfo wsSquadInfo, SquadManager squadManager)
    {
        _squadManager = squadManager;
        _wsSquadInfo = wsSquadInfo;

        InitBaseView();
        InitSquadView_L();
        InitSquadView_R();

        setTab(_but_tab_l);
	}

    public void Close()
    {
        // Play(false) runs the scale tween in reverse; when it finishes, the tween calls the
        // method named "destroy" on this object, so renaming destroy would stop the panel from
        // being removed.
        tweenS.eventReceiver = gameObject;
        tweenS.callWhenFinished = "destroy";
        tweenS.Play(false);
    }

    /// <summary>
    /// Refreshes the header and both tabs from the same _wsSquadInfo, visible or not; it creates
    /// nothing, and the update helpers do nothing while their tab component is null.
    /// </summary>
    public void UdateView()
    {
        InitBaseView();
        UpdateSquadInfo();
        UpdateSquadPlayerInfo();
    }

    /// <summary>
    /// Reached only by name through the tween callback set in Close.
    /// </summary>
    private void destroy()
    {
        GameObject.Destroy(gameObject);
    }

    private void InitBaseView()
    {
        // The member count reads as count/6 with a fixed 6; for example, 4 members give "4/6" in
        // the localized format string.
        _playerNum.color = Game._cYellow;
        _playerNum.text = string.Format(
            Localization.instance.Get("Squad_View_MemberNum"),
            _wsSquadInfo._squadPlayerList.Count + "/" + 6);

        // One button serves as disband for the leader and exit for anyone else (see
        // OnClickDisbanding), and only the leader sees the invite button and the name input.
        if (_wsSquadInfo.IsMyLeader())
        {
            _buttonTitle.text = Localization.instance.Get("Squad_View_Disbanding");
            _buttonAdd.SetActiveRecursively(true);
            _input.gameObject.SetActiveRecursively(true);
        }
        else
        {
            _buttonTitle.text = Localization.instance.Get("Squad_View_ExitSquad");
            _buttonAdd.SetActiveRecursively(false);
            _input.gameObject.SetActiveRecursively(false);
        }
    }

    private void InitSquadView_L()
    {
        GameObject squadInfoPrefab = (GameObject)Resources.Load("UI/SquadView/SquadInfo");

        // Built only on the first call; the empty object takes _view's layer and a zero position
        // with unit scale, so NGUI draws its child in _view's space.
        if (_view_tab_l == null)
        {
            _view_tab_l = new GameObject();
            _view_tab_l.transform.parent = _view.transform;
            _view_tab_l.name = "Tab_L";
            _view_tab_l.transform.localPosition = Vector3.zero;
            _view_tab_l.transform.localScale = Vector3.one;
            _view_tab_l.layer = _view.gameObject.layer;
            _squadInfo = NGUITools.AddChild(_view_tab_l, squadInfoPrefab).GetComponent<SquadInfo>();
            // Filled at once so the content is ready before the tab is first shown.
            UpdateSquadInfo();
        }
        // Hidden either way; setTab decides which tab becomes visible.
        _view_tab_l.SetActiveRecursively(false);
    }

    private void UpdateSquadInfo()
    {
        // Does nothing until both the instantiated SquadInfo and the squad data exist.
        if (_squadInfo != null && _wsSquadInfo != null)
        {
            _squadInfo._squadName.color = Game._cYellow;
            _squadInfo._squadName.text = string.Format(
                Localization.instance.Get("Squad_View_SquadName"),
                _wsSquadInfo._squadName);

            _squadInfo._leaderName.color = Game._cYellow;
            _squadInfo._leaderName.text = string.Format(
                Localization.instance.Get("Squad_View_leaderName"),
                _wsSquadInfo._leaderName);

            // Three rows (green for total, blue for war, red for sub) each hold four name/value
            // pairs; names use one colour and values another.
            _squadInfo._greenName0.color = Game._cYellowWhite;
            _squadInfo._greenName1.color = Game._cYellowWhite;
            _squadInfo._greenName2.color = Game._cYellowWhite;
            _squadInfo._greenName3.color = Game._cYellowWhite;
            _squadInfo._blueName0.color = Game._cYellowWhite;
            _squadInfo._blueName1.color = Game._cYellowWhite;
            _squadInfo._blueName2.color = Game._cYellowWhite;
            _squadInfo._blueName3.color = Game._cYellowWhite;
            _squadInfo._redName0.color = Game._cYellowWhite;
            _squadInfo._redName1.color = Game._cYellowWhite;
            _squadInfo._redName2.color = Game._cYellowWhite;
            _squadInfo._redName3.color = Game._cYellowWhite;
            _squadInfo._greenNum0.color = Game._cYellow;
            _squadInfo._greenNum1.color = Game._cYellow;
            _squadInfo._greenNum2.color = Game._cYellow;
            _squadInfo._greenNum3.color = Game._cYellow;
            _squadInfo._blueNum0.color = Game._cYellow;
            _squadInfo._blueNum1.color = Game._cYellow;
            _squadInfo._blueNum2.color = Game._cYellow;
            _squadInfo._blueNum3.color = Game._cYellow;
            _squadInfo._redNum0.color = Game._cYellow;
            _squadInfo._redNum1.color = Game._cYellow;
            _squadInfo._redNum2.color = Game._cYellow;
            _squadInfo._redNum3.color = Game._cYellow;

            _squadInfo._greenName0.text = Localization.instance.Get("Squad_View_TotalRanking");
            _squadInfo._greenName1.text = Localization.instance.Get("Squad_View_Total_VictoryDefeat");
            _squadInfo._greenName2.text = Localization.instance.Get("Squad_View_TotalLv");
            _squadInfo._greenName3.text = Localization.instance.Get("Squad_View_week_VictoryDefeat");

            _squadInfo._blueName0.text = Localization.instance.Get("Squad_View_WarRanking");
            _squadInfo._blueName1.text = Localization.instance.Get("Squad_View_War_VictoryDefeat");
            _squadInfo._blueName2.text = Localization.instance.Get("Squad_View_WarLv");
            _squadInfo._blueName3.text = Localization.instance.Get("Squad_View_WarWeek_VictoryDefeat");

            _squadInfo._redName0.text = Localization.instance.Get("Squad_View_SubRanking");
            _squadInfo._redName1.text = Localization.instance.Get("Squad_View_Sub_VictoryDefeat");
            _squadInfo._redName2.text = Localization.instance.Get("Squad_View_SubLv");
            _squadInfo._redName3.text = Localization.instance.Get("Squad_View_SubWeek_VictoryDefeat");

            // NGUI inline colour tags in the label text, used to tint only the ranking change that
            // follows the rank.
            string colorG = "[80ff00]";
            string colorY = "[e8c94c]";
            string colorR = "[FC5353]";

            // A positive change counts as a drop (down arrow, colorR), zero as unchanged (colorY),
            // and a negative one as a rise, shown as its absolute value; for example, rank 12 with
            // -3 reads "12   " then 3 in colorG, with the up arrow.
            if (_wsSquadInfo._totalRankingFloat > 0)
            {
                _squadInfo._greenNum0.text = _wsSquadInfo._totalRanking + "   " + colorR + _wsSquadInfo._totalRankingFloat;
                _squadInfo._greenSprite.spriteName = "OW_ArrowDown";
                _squadInfo._greenSprite.MakePixelPerfect();
            }
            else if (_wsSquadInfo._totalRankingFloat == 0)
            {
                _squadInfo._greenNum0.text = _wsSquadInfo._totalRanking + "   " + colorY + _wsSquadInfo._totalRankingFloat;
                _squadInfo._greenSprite.spriteName = "OW_Arrow";
                _squadInfo._greenSprite.MakePixelPerfect();
            }
            else
            {
                _squadInfo._greenNum0.text = _wsSquadInfo._totalRanking + "   " + colorG + Mathf.Abs(_wsSquadInfo._totalRankingFloat);
                _squadInfo._greenSprite.spriteName = "OW_ArrowUp";
                _squadInfo._greenSprite.MakePixelPerfect();
            }
            // Win-loss pairs show as wins-losses, so 7 wins and 2 defeats give "7-2".
            _squadInfo._greenNum1.text = _wsSquadInfo._totalVictoryNum + "-" + _wsSquadInfo._totalDefeatNum;
            _squadInfo._greenNum2.text = _wsSquadInfo._totalLv.ToString();
            _squadInfo._greenNum3.text = _wsSquadInfo._weekVictoryNum + "-" + _wsSquadInfo._weekDefeatNum;

            // Same sign rule as the total ranking, applied to the war figures.
            if (_wsSquadInfo._warRankingFloat > 0)
            {
                _squadInfo._blueNum0.text = _wsSquadInfo._warRanking + "   " + colorR + _wsSquadInfo._warRankingFloat;
                _squadInfo._blueSprite.spriteName = "OW_ArrowDown";
                _squadInfo._blueSprite.MakePixelPerfect();
            }
            else if (_wsSquadInfo._warRankingFloat == 0)
            {
                _squadInfo._blueNum0.text = _wsSquadInfo._warRanking + "   " + colorY + _wsSquadInfo._warRankingFloat;
                _squadInfo._blueSprite.spriteName = "OW_Arrow";
                _squadInfo._blueSprite.MakePixelPerfect();
            }
            else
            {
                _squadInfo._blueNum0.text = _wsSquadInfo._warRanking + "   " + colorG + Mathf.Abs(_wsSquadInfo._warRankingFloat);
                _squadInfo._blueSprite.spriteName = "OW_ArrowUp";
                _squadInfo._blueSprite.MakePixelPerfect();
            }
            _squadInfo._blueNum1.text = _wsSquadInfo._warVictoryNum + "-" + _wsSquadInfo._warDefeatNum;
            _squadInfo._blueNum2.text = _wsSquadInfo._warLv.ToString();
            _squadInfo._blueNum3.text = _wsSquadInfo._warWeekVictoryNum + "-" + _wsSquadInfo._warWeekDefeatNum;

            // Same sign rule again, for the sub figures.
            if (_wsSquadInfo._subRankingFloat > 0)
            {
                _squadInfo._redNum0.text = _wsSquadInfo._subRanking + "   " + colorR + _wsSquadInfo._subRankingFloat;
                _squadInfo._redSprite.spriteName = "OW_ArrowDown";
                _squadInfo._redSprite.MakePixelPerfect();
            }
            else if (_wsSquadInfo._subRankingFloat == 0)
            {
                _squadInfo._redNum0.text = _wsSquadInfo._subRanking + "   " + colorY + _wsSquadInfo._subRankingFloat;
                _squadInfo._redSprite.spriteName = "OW_Arrow";
                _squadInfo._redSprite.MakePixelPerfect();
            }
            else
            {
                _squadInfo._redNum0.text = _wsSquadInfo._subRanking + "   " + colorG + Mathf.Abs(_wsSquadInfo._subRankingFloat);
                _squadInfo._redSprite.spriteName = "OW_ArrowUp";
                _squadInfo._redSprite.MakePixelPerfect();
            }
            _squadInfo._redNum1.text = _wsSquadInfo._subVictoryNum + "-" + _wsSquadInfo._subDefeatNum;
            _squadInfo._redNum2.text = _wsSquadInfo._subLv.ToString();
            _squadInfo._redNum3.text = _wsSquadInfo._subWeekVictoryNum + "-" + _wsSquadInfo._subWeekDefeatNum;
        }
    }

    private void InitSquadView_R()
    {
        if (_view_tab_r == null)
        {
            // Here the prefab is loaded only when the container is first built.
            GameObject playerInfoPrefab = (GameObject)Resources.Load("UI/SquadView/SquadViewPlayerInfo");
            _view_tab_r = new GameObject();
            _view_tab_r.transform.parent = _view.transform;
            _view_tab_r.name = "Tab_R";
            _view_tab_r.transform.localPosition = Vector3.zero;
            _view_tab_r.transform.localScale = Vector3.one;
            _view_tab_r.layer = _view.gameObject.layer;
            _squadPlayerInfo = NGUITools.AddChild(_view_tab_r, playerInfoPrefab).GetComponent<SquadViewPlayerInfo>();
            UpdateSquadPlayerInfo();
        }
        _view_tab_r.SetActiveRecursively(false);
    }

    private void UpdateSquadPlayerInfo()
    {
        if (_squadPlayerInfo != null && _wsSquadInfo != null)
        {
            // Hands over this view's handlers so member-cell buttons end up calling SquadManager;
            // Init also reloads the member table.
            _squadPlayerInfo.Init(_wsSquadInfo._squadPlayerList, EventChat, EventDelete, EventInfo);
        }
    }

    private void setTab(GameObject but_tab)
    {
        // Clicking the tab that is already selected does nothing, so its content is not refreshed.
        if (_curTab == but_tab)
        {
            return;
        }
        _curTab = but_tab;

        UpdateButTab();
        UpdateViewTab();
    }

    /// <summary>
    /// Each button's child sprite takes the name ending in 2 when selected and 1 otherwise; a
    /// button with no child UISprite is left as it is.
    /// </summary>
    private void UpdateButTab()
    {
        if (_but_tab_l != null)
        {
            UISprite sprite = _but_tab_l.GetComponentInChildren<UISprite>();

            string spritename = string.Empty;

            if (_but_tab_l == _curTab)
            {
                spritename = "Button_TabL2";
            }
            else {
                spritename = "Button_TabL1";
            }

            if (sprite != null)
            {
                sprite.spriteName = spritename;
                sprite.MakePixelPerfect();
            }
        }
        if (_but_tab_r != null)
        {
            UISprite sprite = _but_tab_r.GetComponentInChildren<UISprite>();

            string spritename = string.Empty;

            if (_but_tab_r == _curTab)
            {
                spritename = "Button_TabR2";
            }
            else {
                spritename = "Button_TabR1";
            }

            if (sprite != null)
            {
                sprite.spriteName = spritename;
                sprite.MakePixelPerfect();
            }
        }
    }

    private void UpdateViewTab()
    {
        // When _curTab is one of the two buttons, exactly that view is shown and refreshed from
        // current data; any other object hides both.
        if (_curTab == _but_tab_l)
        {
            _view_tab_l.SetActiveRecursively(true);
            UpdateSquadInfo();
        }
        else {
            _view_tab_l.SetActiveRecursively(false);
        }
        if (_curTab == _but_tab_r)
        {
            _view_tab_r.SetActiveRecursively(true);
            UpdateSquadPlayerInfo();
        }
        else {
            _view_tab_r.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Click handler for both tab buttons; obj must be _but_tab_l or _but_tab_r for a tab to
    /// appear.
    /// </summary>
    public void OnClickTab(GameObject obj)
    {
        setTab(obj);
    }

    public void OnClickInvitation()
    {
        // An empty input, or one still holding the localized placeholder text, brings up a modal
        // error instead of an invitation.
        if (_input.text == Localization.instance.Get("Squad_View_InputName")
            || _input.text == string.Empty)
        {
            WSMessageBox.DoModal(null, -1,
                Localization.instance.Get("Login_1005"),
                Localization.instance.Get("Public_Input_Error"),
                Localization.instance.Get("Sure"), null, false);
            return;
        }
        // The raw input text is passed on as the invitee name.
        _squadManager.Invitation(_input.text);
    }

    public void OnClickDisbanding()
    {
        // Leadership is checked at click time, matching the label InitBaseView chose.
        if (_wsSquadInfo.IsMyLeader())
        {
            //解散
            _squadManager.Disbanding();
        }
        else
        {
            //退出
            _squadManager.ExitSquad();
        }
    }

    /// <summary>
    /// rel is the member's player id as text, set per cell from _playId; long.Parse throws if the
    /// text is not a valid integer.
    /// </summary>
    public void EventChat(string rel)
    {
        Debug.Log(rel);
        _squadManager.Chat(long.Parse(rel));
    }

    public void EventDelete(string rel)
    {
        // Same id conversion as EventChat.
        _squadManager.KickOut(long.Parse(rel));
    }

    public void EventInfo(string rel)
    {
        _squadManager.MemberInfo(long.Parse(rel));
    }
}
