/*
 * Popup menu of prebuilt buttons that reports clicks by item id. Init shows a button only for an
 * enabled item at the same index, sets its label and sprite, and resets the popup to hidden.
 * PopupAniFinished flips the shown flag each time an open or close animation ends.
 * UpdateControllerButton then switches the toggle button's arrow sprite to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupButtonItem
{
    public GameObject _button;
    public string _id;
    public string _name;
    public bool _enabled;
    public string _spriteName;
}

public class UIPopupButtonController : MonoBehaviour
{
    public GameObject[] _buttons;
    public GameObject _ControllerButton;
    /// <summary>
    /// Holds only enabled items, so after a disabled item the positions here no longer match the
    /// indices in _buttons.
    /// </summary>
    List<UIPopupButtonItem> _buttonList;
    OnEventWithStr _eventCallBack;
    bool _isShow;

    public void Init(UIPopupButtonItem[] buttons, OnEventWithStr callBack)
    {
        if (_buttons == null || buttons == null)
        {
            return;
        }
        if (_buttonList == null)
        {
            _buttonList = new List<UIPopupButtonItem>();
        }
        else
        {
            _buttonList.Clear();
        }

        _eventCallBack = callBack;
        for (int i = 0; i < _buttons.Length; i++)
        {
            GameObject button = _buttons[i];
            if (i >= buttons.Length)
            {
                button.SetActiveRecursively(false);
            }
            else
            {
                UIPopupButtonItem item = buttons[i];
                // A disabled item hides its button and is left out of the list, so clicks can't
                // reach it.
                if (!item._enabled)
                {
                    button.SetActiveRecursively(false);
                    continue;
                }
                button.SetActiveRecursively(true);
                UIButtonMessage1 messagge = button.GetComponent<UIButtonMessage1>();
                if (messagge == null)
                {
                    messagge = button.AddComponent<UIButtonMessage1>();
                }
                if (messagge != null)
                {
                    messagge.functionName = "ButtonCallBack";
                    messagge.target = gameObject;
                }
                UILabel buttonLabel = button.GetComponentInChildren<UILabel>();
                if (buttonLabel != null)
                {
                    buttonLabel.text = item._name;
                }

                // The sprite is set through a UIButtonSpriteController in the children, so a
                // button without one keeps its current sprite.
                UIButtonSpriteController buttonSprite = button.GetComponentInChildren<UIButtonSpriteController>();
                if (buttonSprite != null)
                {
                    buttonSprite.SetSpriteName(item._spriteName);
                }
                item._button = button;
                _buttonList.Add(item);
            }
        }

        // The flag only drives the arrow sprite. Init assumes the popup starts closed.
        _isShow = false;
        UpdateControllerButton();
    }

    private void ButtonCallBack(GameObject go)
    {
        foreach (UIPopupButtonItem item in _buttonList)
        {
            if (go == item._button)
            {
                if (_eventCallBack != null)
                {
                    _eventCallBack(item._id);
                }
                break;
            }
        }
    }

    private void PopupAniFinished()
    {
        // Flipping the flag, rather than setting it, stays in step only while the animation end
        // fires exactly once per open or close.
        _isShow = !_isShow;
        UpdateControllerButton();
    }

    private void UpdateControllerButton()
    {
        if (_ControllerButton != null)
        {
            UIButtonSpriteController controller = _ControllerButton.GetComponentInChildren<UIButtonSpriteController>();
            if (controller != null)
            {
                if (_isShow)
                {
                    controller.SetSpriteName("Button_Popup_Down");
                }
                else
                {
                    controller.SetSpriteName("Button_Popup_Up");
                }
            }
        }
    }

}
