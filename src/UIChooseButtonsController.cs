/*
 * Single-choice button group plus a separate start button. Init binds items to prebuilt buttons in
 * order, routes their clicks to ButtonCallBack, and marks the chosen item with a different sprite.
 * Clicking an option makes it the only chosen item and repaints every option. Clicking start
 * passes the chosen item's id to the callback. Init must run before any click, because
 * ButtonCallBack walks the list that Init fills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data for one option; Init fills in _button with the button it is bound to.
/// </summary>
public class UIChooseButtonItem
{
    public GameObject _button;
    public string _id;
    public string _name;
    public bool _isChoose;
}

public class UIChooseButtonsController : MonoBehaviour
{
    public GameObject[] _buttons;
    public GameObject _startButton;
    /// <summary>
    /// Items bound to buttons, in button order, rebuilt on each Init.
    /// </summary>
    List<UIChooseButtonItem>  _buttonList;
    OnEventWithStr _eventCallBack;

    public void Init(UIChooseButtonItem[] buttons, OnEventWithStr callBack)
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
            _buttonList = new List<UIChooseButtonItem>();
        }
        else
        {
            _buttonList.Clear();
        }

        _eventCallBack = callBack;
        // If no item arrives marked as chosen, the first one is marked on the caller's own object,
        // so start has a selection whenever the array isn't empty.
        bool bHaveData = false;
        foreach (UIChooseButtonItem item in buttons)
        {
            if (item._isChoose)
            {
                bHaveData = true;
            }
        }
        if (bHaveData == false)
        {
            if (buttons.Length > 0)
            {
                buttons[0]._isChoose = true;
            }
        }

        // Items beyond the number of prebuilt buttons are dropped. Surplus buttons are neither
        // hidden nor rebound.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i >= _buttons.Length)
            {
                break;
            }
            GameObject button = _buttons[i];
            if (buttons == null)
            {
                continue;
            }
            UIChooseButtonItem item = buttons[i];
            // An existing message component is reused, so calling Init again doesn't stack
            // handlers on the same button.
            UIButtonMessage1 messagge = button.GetComponent<UIButtonMessage1>();
            if (messagge == null)
            {
                messagge = button.AddComponent<UIButtonMessage1>();
            }
            if (messagge != null)
            {
                // ButtonCallBack is private and is reached by name through the message component.
                messagge.functionName = "ButtonCallBack";
                messagge.target = gameObject;
            }
            UILabel buttonLabel = button.GetComponentInChildren<UILabel>();
            if (buttonLabel != null)
            {
                buttonLabel.text = item._name;
            }

            UISprite buttonSprite = button.GetComponentInChildren<UISprite>();
            if (buttonSprite != null)
            {
                if (item._isChoose)
                {
                    buttonSprite.spriteName = "button_select2";
                }
                else
                {
                    buttonSprite.spriteName = "button_select1";
                }
                buttonSprite.MakePixelPerfect();
            }
            item._button = button;
            _buttonList.Add(item);
        }
        if (_startButton != null)
        {
            UIButtonMessage1 messagge = _startButton.GetComponent<UIButtonMessage1>();
            if (messagge == null)
            {
                messagge = _startButton.AddComponent<UIButtonMessage1>();
            }
            if (messagge != null)
            {
                messagge.functionName = "ButtonCallBack";
                messagge.target = gameObject;
            }

            // Unlike the option buttons, the start button is expected to carry a UISprite child
            // and a UIImageButton, since neither lookup is checked here.
            UISprite buttonSprite = _startButton.GetComponentInChildren<UISprite>();
            buttonSprite.spriteName = Game.GetSpriteName("Button_Start1");

            UIImageButton imageButton = _startButton.GetComponent<UIImageButton>();
            imageButton.normalSprite = Game.GetSpriteName("Button_Start1");
            imageButton.hoverSprite = Game.GetSpriteName("Button_Start1");
            imageButton.pressedSprite = Game.GetSpriteName("Button_Start2");
        }  
    }

    private void ButtonCallBack(GameObject go)
    {
        if (go == _startButton)
        {
            // If several items are marked as chosen, the last one wins. If none is, an empty
            // string is sent.
            string id = string.Empty;
            foreach (UIChooseButtonItem item in _buttonList)
            {
                if (item._isChoose)
                {
                    id = item._id;
                }
            }
            if (_eventCallBack != null)
            {
                _eventCallBack(id);
            }
        }
        else
        {
            // A click that matches no bound button clears every item's flag.
            foreach (UIChooseButtonItem item in _buttonList)
            {
                if (go == item._button)
                {
                    item._isChoose = true;
                }
                else
                {
                    item._isChoose = false;
                }
            }
            UpdateButtons();
        }
    }

    private void UpdateButtons()
    {
        foreach (UIChooseButtonItem item in _buttonList)
        {
            UISprite buttonSprite = item._button.GetComponentInChildren<UISprite>();
            if (buttonSprite != null)
            {
                if (item._isChoose)
                {
                    buttonSprite.spriteName = "button_select2";
                }
                else
                {
                    buttonSprite.spriteName = "button_select1";
                }
                buttonSprite.MakePixelPerfect();
            }
        }
    }


}
