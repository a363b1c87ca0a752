/*
 * Runs a tutorial aiming step for a gun or torpedo skill. TurnOn enables the component, shows the
 * target, firing range and hand pointer, and spawns a marker from _targetSign. While enabled, a
 * touch that begins within 60 pixels of the target shows the marker, and a touch that ends
 * confirms it. Confirming disables the step, sends the skill icon name to the GameController
 * through AddFrame and fires _onOk; TurnOff destroys the marker and this object.
 */
using UnityEngine;

public class TutorialPaoAim : MonoBehaviour
{
    public Camera _mainCamera;
    public bool _isTorpedo = false;
    public GameObject _targetSign;
    public Renderer _range;
    public string _skillIconName;
    public GameObject _skillDetail;
    public int _skillId;
    public Transform _ship;
    public Transform _target;
    public UISprite _hand;
    public NotifyObjects _onOk; 

    SelfTurnAround _sign;
    TorpedoLine _torpedoLine;

    TutorialController _controller;

    void Awake()
    {
        // Starts disabled, so Update ignores touches until TurnOn; the target, hand and range stay
        // hidden until then.
        enabled = false;
        foreach (Renderer rd in _target.GetComponentsInChildren<Renderer>())
        {
            rd.enabled = false;
        }
        _hand.alpha = 0;
        if (_range != null)
        {
            _range.enabled = false;
        }
    }

    void Start()
    {
        _controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<TutorialController>();
    }

    void Update()
    {
        if (!_controller.PopWindow)
        {
            // Only single-finger touches count, and none while the controller's PopWindow flag is
            // set.
            if (Input.touchCount != 1)
                return;

            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                PickTarget(touch.position);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                ConfirmTarget();
            }
        }
    }

    void PickTarget(Vector3 screenPos)
    {
        if (_isTorpedo)
        {
            // Once placed, the marker is not moved by further touches.
            if (_torpedoLine.isVisible())
            {
                return;
            }

            Vector3 sp = _mainCamera.WorldToScreenPoint(_target.position);
            Vector3 touchP = screenPos;
            sp.z = 0;
            touchP.z = 0;
            Vector3 v = touchP - sp;
            float m = v.sqrMagnitude;

            // 3600 is a squared screen distance, so the touch must land within 60 pixels of the
            // target's projected position, with depth ignored.
            if (m < 3600)
            {
                // The marker is placed 0.5 above the target, and the target's own renderers are
                // hidden so the marker takes its place.
                _torpedoLine.setSecondPos(_target.position + new Vector3(0, 0.5f, 0));
                _torpedoLine.setVisible(true);
                foreach (Renderer rd in _target.GetComponentsInChildren<Renderer>())
                {
                    rd.enabled = false;
                }
            }
        }
        else
        {
            if (_sign.isVisible())
            {
                return;
            }

            Vector3 sp = _mainCamera.WorldToScreenPoint(_target.position);
            Vector3 touchP = screenPos;
            sp.z = 0;
            touchP.z = 0;
            Vector3 v = touchP - sp;
            float m = v.sqrMagnitude;
            if (m < 3600)
            {
                _sign.transform.position = _target.position + new Vector3(0, 0.5f, 0);
                _sign.setVisible(true);
                foreach (Renderer rd in _target.GetComponentsInChildren<Renderer>())
                {
                    rd.enabled = false;
                }
            }
        }
    }

    void ConfirmTarget()
    {
        if (_isTorpedo)
        {
            // Confirming does nothing until a touch has placed the marker.
            if (_torpedoLine.isVisible())
            {
                enabled = false;
                _hand.alpha = 0;
                if (_range != null)
                {
                    _range.enabled = false;
                }
                _torpedoLine.settleDown(true);
                _skillDetail.SetActiveRecursively(false);
                GameObject.FindGameObjectWithTag("GameController").SendMessage("AddFrame", _skillIconName);

                if (_onOk != null)
                {
                    _onOk.Notify();
                }
            }
        }
        else if (_sign.isVisible())
        {
            enabled = false;
            _hand.alpha = 0;
            if (_range != null)
            {
                _range.enabled = false;
            }
            _sign.settleDown(true);
            _skillDetail.SetActiveRecursively(false);
            GameObject.FindGameObjectWithTag("GameController").SendMessage("AddFrame", _skillIconName);

            if (_onOk != null)
            {
                _onOk.Notify();
            }
        }
    }

    void TurnOn()
    {
        enabled = true;

        foreach (Renderer rd in _target.GetComponentsInChildren<Renderer>())
        {
            rd.enabled = true;
        }

        // The range ring sits under the ship at a fixed height of y = 1, and the same point
        // becomes the torpedo line's origin.
        Vector3 pos = _ship.position;
        pos.y = 1;
        if (_range != null)
        {
            _range.transform.position = pos;
            _range.enabled = true;
        }

        // The hand is positioned by projecting the target through the main camera to the screen,
        // then into the UI camera's world space, then into the hand's parent space.
        Camera uiCam = GameObject.FindGameObjectWithTag("UIRoot").GetComponentInChildren<Camera>();
        Vector3 sc = _mainCamera.WorldToScreenPoint(_target.position);
        Vector3 uiWorld = uiCam.ScreenToWorldPoint(sc);
        Vector3 uiLocal = _hand.transform.parent.InverseTransformPoint(uiWorld);
        uiLocal.z = 0;
        _hand.transform.localPosition = uiLocal;
        TweenPosition tp = _hand.GetComponent<TweenPosition>();
        // The hand's tween runs from 10 units left and 20 up toward the target point.
        tp.from = uiLocal + new Vector3(-10, 20, 0);
        tp.to = uiLocal;
        _hand.alpha = 1;

        _skillDetail.SetActiveRecursively(true);
        // If the skill lookup returns null, the detail panel keeps whatever label text it already
        // had.
        sProt5110SkillItem skill = Game.getGame().getSkillInfo(_skillId);
        if( skill != null )
        {
            _skillDetail.GetComponentInChildren<UILabel>().text = skill._skillDes;
        }

        // Each TurnOn makes a new marker; only its gun or torpedo component is kept, depending on
        // _isTorpedo, and it starts unsettled and hidden.
        GameObject target = (GameObject)Instantiate(_targetSign);
        if (!_isTorpedo)
        {
            _sign = target.GetComponent<SelfTurnAround>();
            _sign.settleDown(false);
            _sign.setVisible(false);
        }
        else
        {
            _torpedoLine = target.GetComponent<TorpedoLine>();
            _torpedoLine.settleDown(false);
            _torpedoLine.setVisible(false);
            _torpedoLine.transform.position = pos;
            _torpedoLine.setWidth(5);
        }
    }

    void TurnOff()
    {
        if (_sign != null)
        {
            Destroy(_sign.gameObject);
        }

        if (_torpedoLine != null)
        {
            Destroy(_torpedoLine.gameObject);
        }

        Destroy(gameObject);
    }
}
