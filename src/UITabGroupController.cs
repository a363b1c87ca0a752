/*
 * Tab bar over prebuilt buttons. Init shows one button per item, hides surplus buttons, labels
 * them and paints each with the chosen or normal sprite from its _isChoosed flag. Clicking a tab
 * makes it the only chosen one, calls the callback with its id, and repaints every tab. Init
 * doesn't enforce a single chosen tab; only clicks do.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITabGroupItem
{
    public GameObject _button;
    public string _id;
    public string _name;
    public bool _isChoosed;
}

public class UITabGroupController : MonoBehaviour
{
    public GameObject[] _buttons;
    /// <summary>
    /// Items bound to visible buttons, in order, so the index in ButtonCallBack matches the index
    /// in _buttons.
    /// </summary>
    List<UITabGroupItem> _buttonList;
    OnEventWithStr _eventCallBack;

    public void Init(UITabGroupItem[] buttons, OnEventWithStr callBack)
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
            _buttonList = new List<UITabGroupItem>();
        }
        else
        {
            _buttonList.Clear();
        }

        _eventCallBack = callBack;
        // Items beyond the button count are ignored.
        for (int i = 0; i < _buttons.Length; i++)
        {
            GameObject button = _buttons[i];
            if (i >= buttons.Length)
            {
                button.SetActiveRecursively(false);
            }
            else
            {
                UITabGroupItem item = buttons[i];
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
                UISprite buttonSprite = button.GetComponentInChildren<UISprite>();
                UILabel buttonLabel = button.GetComponentInChildren<UILabel>();
                if (buttonLabel != null)
                {
                    buttonLabel.text = item._name;
                }
                
                if (buttonSprite != null)
                {
                    // The first, last and middle branches all pick the same pair of sprites, so a
                    // tab's position doesn't change how it looks.
                    if (i == 0)
                    {
                        buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                    }
                    else if (i == buttons.Length - 1)
                    {
                        buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                    }
                    else
                    {
                        buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                    }
                    buttonSprite.MakePixelPerfect();
                }
                item._button = button;
                _buttonList.Add(item);
            }
        }

    }

    public void UpdateTabItem(GameObject choosedGO)
    {
    }

    private void ButtonCallBack(GameObject go)
    {
        int i = 0;
        // The callback fires inside the loop, so when it runs, later tabs still hold their old
        // flags and sprites. Clicking the tab that is already chosen fires the callback again.
        foreach (UITabGroupItem item in _buttonList)
        {
            if (go == item._button)
            {
                item._isChoosed = true;
                if (_eventCallBack != null)
                {
                    _eventCallBack(item._id);
                }
            }
            else
            {
                item._isChoosed = false;
            }
            UISprite buttonSprite = item._button.GetComponentInChildren<UISprite>();
            if (buttonSprite != null)
            {
                if (i == 0)
                {
                    buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                }
                else if (i == _buttonList.Count - 1)
                {
                    buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                }
                else
                {
                    buttonSprite.spriteName = item._isChoosed ? "Button_PopupChoose" : "Button_Popup1";
                }
                buttonSprite.MakePixelPerfect();
            }

            i++;
        }
    }




}
