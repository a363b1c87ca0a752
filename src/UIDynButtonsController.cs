/*
 * Binds items with string ids to press-and-hold buttons. UpdateView shows one prebuilt button per
 * item and hides the rest. It sets each button's sprite from the item's _name and attaches two
 * message components, so pressing and releasing each report the item's id. Each call replaces the
 * callbacks and the bound list.
 */
using System.Collections.Generic;
using UnityEngine;

//可以按下保持不放的按钮项目
public class UIDynButtonsItem
{
    public GameObject _button;
    public string _id;
    public string _name;
}
public class UIDynButtonsController : MonoBehaviour
{
    public GameObject[] _buttons;
    /// <summary>
    /// Only items bound to visible buttons, in button order.
    /// </summary>
    List<UIDynButtonsItem> _buttonList;
    OnEventWithStr _eventCallBackPress, _eventCallBackRelease;

    public void Init()
    { 
    }

    public void UpdateView(UIDynButtonsItem[] buttons, OnEventWithStr callBackPress, OnEventWithStr callBackRelease)
    {
        if (_buttons == null)
        {
            return;
        }
        if (buttons == null)
        {
            return;
        }
        if (_buttonList == null)
        {
            _buttonList = new List<UIDynButtonsItem>();
        }
        else
        {
            _buttonList.Clear();
        }

        _eventCallBackPress = callBackPress;
        _eventCallBackRelease = callBackRelease;

        // The loop runs over the buttons, not the items, so items beyond the button count are
        // ignored and surplus buttons are hidden.
        for (int i = 0; i < _buttons.Length; i++)
        {
            GameObject button = _buttons[i];
            if (i >= buttons.Length)
            {
                NGUITools.SetActive(button, false);
            }
            else
            {
                NGUITools.SetActive(button, true);
                UIDynButtonsItem item = buttons[i];
                // The first message component on the button handles the press.
                UIButtonMessage1 messagge = button.GetComponent<UIButtonMessage1>();
                if (messagge == null)
                {
                    messagge = button.AddComponent<UIButtonMessage1>();
                }
                if (messagge != null)
                {
                    messagge.functionName = "ButtonOnPress";
                    messagge.target = gameObject;
                    messagge.trigger = UIButtonMessage1.Trigger.OnPress;
                }

                // The second component, when present, handles the release. On a first call,
                // GetComponents finds only the one just added, so a second is created. Later calls
                // reuse both, keeping two per button.
                UIButtonMessage1[] messagges = button.GetComponents<UIButtonMessage1>();
                UIButtonMessage1 messagge_up = messagges.Length > 1 ? messagges[1] : button.AddComponent<UIButtonMessage1>();
                if (messagge_up != null)
                {
                    messagge_up.functionName = "ButtonOnRelease";
                    messagge_up.target = gameObject;
                    messagge_up.trigger = UIButtonMessage1.Trigger.OnRelease;
                }

                UISprite buttonSprite = button.GetComponentInChildren<UISprite>();
                if (buttonSprite != null)
                {
                    // The item's _name is used as the sprite name, not as label text.
                    buttonSprite.spriteName = item._name;
                }
                item._button = button;
                _buttonList.Add(item);       
            }
        }
    }

    private void ButtonOnPress(GameObject go)
    {
         // Only the first matching item reports, so a button bound twice still fires once.
         foreach (UIDynButtonsItem item in _buttonList)
        {
            if (go == item._button)
            {
                if (_eventCallBackPress != null)
                {
                    _eventCallBackPress(item._id);
                }
                break;
            }
        }
    }

    private void ButtonOnRelease(GameObject go)
    {
        foreach (UIDynButtonsItem item in _buttonList)
        {
            if (go == item._button)
            {
                if (_eventCallBackRelease != null)
                {
                    _eventCallBackRelease(item._id);
                }
                break;
            }
        }
    }
}
