/*
 * Row of the right tab's statistics table. Init copies one WarSettlement_Tab_R_data into the
 * labels and sprites. The tab calls it again on the same row whenever the table is re-sorted, and
 * each call overwrites every shown value. The add-friend button reports this row's player id back
 * to the tab through SendMessage.
 */
using UnityEngine;

public class WarSettlement_Tab_R_item : MonoBehaviour {
    public GameObject _addFriendBtn;

    public UISprite _bk;
    public UILabel _playerName;
    public UILabel _lv;
    public UISprite _shipSprite;
    public UILabel _label1;
    public UILabel _label2;
    public UILabel _label3;
    public UILabel _label4;
    public UISprite _sprite1;
    public UISprite _sprite2;
    public UISprite _sprite3;
    public UISprite _sprite4;

    /// <summary>
    /// Set on each Init, so the button reports whichever player the row currently shows.
    /// </summary>
    public long _playId;

    public GameObject _target;
    public string _AddFriendFunName;
    /// <summary>
    /// These match UIWarSettlement._cRed and _cBlue; yellow is used for the local player's name.
    /// </summary>
    private Color _cRed = new Color(252f / 255f, 83f / 255f, 83f / 255f, 1f);
    private Color _cBlue = new Color(34f / 255f, 232f / 255f, 1f, 1f);
    private Color _cYellow = new Color(232f / 255f, 201f / 255f, 76f / 255f, 1f);

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Does nothing until _target is set; RequireReceiver makes Unity log an error if _target has
    /// no method named _AddFriendFunName.
    /// </summary>
    void AddFriendClick() {
        if (_target != null) {
            _target.SendMessage(_AddFriendFunName, _playId, SendMessageOptions.RequireReceiver);
        }
    }

    public void Init(
    WarSettlement_Tab_R_data data) {
        _playId = data._d_playId;
        if (data._d_isShowAddFriend) {
            _addFriendBtn.SetActiveRecursively(true);
        }
        else {
            _addFriendBtn.SetActiveRecursively(false);
        }
        _playerName.text = data._d_playerName;
        if (data._d_type == 0)//ship
        {
            _bk.spriteName = "Background_InformationBlue";
            _playerName.color = _cBlue;
        }
        else//Subner
        {
            _bk.spriteName = "Background_InformationRed";
            _playerName.color = _cRed;
        }

        // The local player's name turns yellow after the team color is set, while the background
        // keeps the team color.
        if (data._d_isSelf) {
            _playerName.color = _cYellow;
        }

        _lv.text = data._d_lv.ToString();

        _shipSprite.spriteName = data._d_shipSpriteName;

        _label1.text = data._d_label1.ToString();
        _label2.text = data._d_label2.ToString();
        _label3.text = data._d_label3.ToString();
        _label4.text = data._d_label4.ToString();

        // Each mark shows only for records that setAward flagged as reaching the top value in that
        // stat.
        _sprite1.enabled = data._d_isShowSprite1;
        _sprite2.enabled = data._d_isShowSprite2;
        _sprite3.enabled = data._d_isShowSprite3;
        _sprite4.enabled = data._d_isShowSprite4;
    }
}
