/*
 * Runs the matchmaking queue screen around server commands 5800, 5801 and 5892. Send5800 posts the
 * chosen ship and battle type, and its callback either opens a QueueHallUI wired to Cancel and
 * ChangeShip or, after a ship change, restarts the hall's timer. Cancel posts 5801, whose callback
 * closes the hall. Choosing a different ship instead posts 5801 flagged as in-hall, so its
 * callback re-sends 5800 rather than closing. A 5892 result of Stopped also closes the hall. Init
 * must run first to supply the anchor, the user data and the prefabs.
 */
using UnityEngine;

public class APersonBattleRoom : MonoBehaviour
{
    private const int TotalTimeCount = 300;

    private UserInfo _userInfo = null;
    private GameObject _motherAnchor = null;

    private GameObject _queueHallUIPrefab = null;
    private GameObject _shipChooseViewPrefab = null;

    private QueueHallUI _queueHallView;

    public bool isMatching = false;

    private APresonBattleType _type = APresonBattleType.APresonBattleType_2v2;

    /// <summary>
    /// Each flag is set by its send method and then read and cleared by the matching callback; true
    /// marks a request made during a ship change inside an open hall.
    /// </summary>
    private bool _isInQueueHall5801 = false;
    private bool _isInQueueHall5800 = false;

    public void Init(UserInfo userInfo, GameObject motherAnchor)
    {
        _motherAnchor = motherAnchor;
        _userInfo = userInfo;

        _queueHallUIPrefab = Resources.Load("UI/QueueHallUI") as GameObject;
        _shipChooseViewPrefab = Resources.Load("UI/Views/ShipChooseView") as GameObject;
    }

    private void CreateAPersonBattleRoom()
    {
        // Returns while a hall is already open, so a repeated 5800 response does not stack a
        // second window.
        if (isMatching)
        {
            return;
        }

        GameObject queueHallObject = NGUITools.AddChild(_motherAnchor.gameObject, _queueHallUIPrefab);
        _queueHallView = queueHallObject.GetComponent<QueueHallUI>();
        string des1 = string.Empty;
        string des2 = string.Empty;
        if (_type == APresonBattleType.APresonBattleType_2v2)
        {
            des1 = Localization.instance.Get("MatchingWaitUI_Personal2v2_Des");
            des2 = Localization.instance.Get("MatchingWaitUI_Personal2v2_Des_1");
        }
        else if (_type == APresonBattleType.APresonBattleType_4v4)
        {
            des1 = Localization.instance.Get("MatchingWaitUI_Personal_Des");
            des2 = Localization.instance.Get("MatchingWaitUI_Personal_Des_1");
        }
        if (_queueHallView != null)
        {
            // The hall shows the name of the ship currently chosen in the user data.
            WSShipInfo shipInfo = Game.getGame()._wsPlayerInfo.GetShipInfo(_userInfo.CurChooseShipid());
            _queueHallView.Init(_type, Cancel, ChangeShip,  shipInfo._shipInfoBase._shipName);

        }

        isMatching = true;
        _queueHallView.BeginTimer();
    }

    private void OnEnable()
    {
        // The callbacks are registered only while this component is enabled, and OnDisable removes
        // the same three.
        Game.getGame().setDelegate(5800, callBack5800);
        Game.getGame().setDelegate(5801, callBack5801);

        Game.getGame().setDelegate(5892, callBack5892);
    }

    private void OnDisable()
    {
        Game.getGame().cancelDelegate(5800, callBack5800);
        Game.getGame().cancelDelegate(5801, callBack5801);

        Game.getGame().cancelDelegate(5892, callBack5892);
    }

    private void callBack5892()
    {
        if (Game.getGame().info5892._result == Prot5892Result.Stopped)
        {
            APersonMatchCancel();
        }
    }

    private void callBack5800()
    {
        WSLoadWaiting.Close();

        if (!_isInQueueHall5800)
        {
            CreateAPersonBattleRoom();
        }
        else
        {
            // Clearing the flag first sends the next 5800 response down the normal create path.
            _isInQueueHall5800 = false;
            _queueHallView.ForceInitTime();
        }
    }

    private void callBack5801()
    {
        WSLoadWaiting.Close();

        if (!_isInQueueHall5801)
        {
            APersonMatchCancel();
        }
        else
        {
            // This continues the ship-change chain: it clears the flag and resubmits with the ship
            // onChooseShip just stored, passing the in-hall flag so the 5800 callback reuses the
            // open hall.
            _isInQueueHall5801 = false;
            Send5800(_userInfo.CurChooseShipid(), _type, true);
        }
    }

    private void Send5801(bool isInQueueHall = false)
    {
        WSLoadWaiting.DoModal(10000);

        _isInQueueHall5801 = isInQueueHall;

        JSONObject jd = new JSONObject(JSONObject.Type.OBJECT);
        jd.AddField("cmd", 5801);
        Game.getGame().getRequest().SendGet(jd, null);
    }

    public void Send5800(int shipId, APresonBattleType type, bool isInQueueHall = false)
    {
        WSLoadWaiting.DoModal(10000);

        _isInQueueHall5800 = isInQueueHall;

        _type = type;

        JSONObject jd = new JSONObject(JSONObject.Type.OBJECT);
        jd.AddField("cmd", 5800);
        // A 4v4 request carries only cmd and armId; the other types add their numeric type field.
        if (type != APresonBattleType.APresonBattleType_4v4)
        {
            jd.AddField("type", (int)type);
        }
        jd.AddField("armId", shipId);
        Game.getGame().getRequest().SendGet(jd, null);
    }

    private void Cancel()
    {
        Send5801();
    }

    private void ChangeShip()
    {
        OpenChooseShipView();
    }

    private void onChooseShip(int shipId)
    {
        // Ship ids of zero or below are ignored.
        if (shipId <= 0)
        {
            return;
        }

        Debug.Log("onChooseShip" + shipId);
        // Choosing the ship that is already in use does nothing.
        if (_userInfo.CurChooseShipid() != shipId)
        {
            _userInfo.setChooseShipPosition(shipId);
            Send5801(true);
        }
    }

    public void OpenChooseShipView()
    {
        GameObject shipChooseObject = NGUITools.AddChild(_motherAnchor, _shipChooseViewPrefab);
        ShipChooseView shipChooseView = shipChooseObject.GetComponent<ShipChooseView>();
        shipChooseView.initShipChooseView(_userInfo.CurChooseShipid());
        // The view reports the confirmed choice back through onChooseShip.
        shipChooseView.sureEvent += onChooseShip;
    }

    private void APersonMatchCancel()
    {
        // Guards against closing twice, for example when a 5801 response arrives after a 5892
        // Stopped result has already closed the hall.
        if (!isMatching)
        {
            return;
        }

        Debug.Log("APersonMatchCancel");

        isMatching = false;

        if (_queueHallView != null)
        {
            _queueHallView.AutoClose();
        }

    }
}
