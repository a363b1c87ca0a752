/*
 * Table cell showing one ship. Show looks the ship up by id and fills its name, type, icon,
 * quality frame and three property sliders. It toggles the choose background, the second sprite
 * and the medal, and adds or removes its own UIPanel as asked. When a target and function name are
 * given, clicks on _button are forwarded to that target by SendMessage, with this cell's
 * GameObject as the argument.
 */
using UnityEngine;

public class UIShipInfor :  OWTableViewCell
{
    public UILabel _shipName;
    public UILabel _shipTypeName;
    public UISlider _sliderRed;
    public UISlider _sliderBlue;
    public UISlider _sliderGreen;
    public UISprite _sprite;
    public UISprite _sprite2;
    public GameObject _button;
    public GameObject _chooseBg;
    public UISprite _qualityFrame;
    public UISprite _medalSprite;
    /// <summary>
    /// The last id accepted by Show, returned by ShipId.
    /// </summary>
    private int _shipId;
    private GameObject _target;
    private string _functionName;

    public void Init()
    {
    }
	
    public int ShipId()
    {
        return _shipId;
    }

    public void Show(int shipId, bool bChoose = false, string spriteName2 = null, bool bAddPanel = false, GameObject target = null, string functionName = "", string medalSpriteName = null)
    {
        // Negative ids are ignored, and the cell keeps showing its earlier content.
        if (shipId < 0)
        {
            return;
        }
        _shipId = shipId;
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // A panel is added only when missing and removed only when present, so repeated Show calls
        // on a reused cell never stack panels.
        if (bAddPanel)
        {
            if (panel == null)
            {
                gameObject.AddComponent<UIPanel>();
            }
        }
        else
        {
            if (panel != null)
            {
                Destroy(panel);
            }
        }
        // A call without a target and function name leaves any earlier ones in force, along with
        // the message component.
        if (target != null && !string.IsNullOrEmpty(functionName) && _button != null)
        {
            UIButtonMessage1 messagge = _button.GetComponent<UIButtonMessage1>();
            if (messagge == null)
            {
                messagge = _button.AddComponent<UIButtonMessage1>();
            }
            // The click comes to this cell first, so it can pass its own GameObject on to the real
            // target.
            messagge.target = gameObject;
            messagge.functionName = "ButtonCallBack";
            _target = target;
            _functionName = functionName;
        }

        sProt5109List ship = Game.getGame().getShipInfo(shipId);
        _shipName.text = ship._shipName;
        _sprite.spriteName = "ship_icon_" + ship._shipModelId;
        // Property values are read as percentages, so 75 fills the slider to 0.75.
        _sliderRed.sliderValue = ship._propertyVale / 100f;
        _sliderBlue.sliderValue = ship._propertyVale1 / 100f;
        _sliderGreen.sliderValue = ship._propertyVale2 / 100f;
        _shipTypeName.text = Game.GetShipTwoType(ship._shipTwoType);
        UILabel lable = _sliderRed.GetComponentInChildren<UILabel>();
        if (lable != null)
        {
            lable.text = ship._propertyName;
        }
        lable = _sliderBlue.GetComponentInChildren<UILabel>();
        if (lable != null)
        {
            lable.text = ship._propertyName1;
        }
        lable = _sliderGreen.GetComponentInChildren<UILabel>();
        if (lable != null)
        {
            lable.text = ship._propertyName2;
        }
        if (bChoose)
        {
            NGUITools.SetActive(_chooseBg, true);
        }
        else
        {
            NGUITools.SetActive(_chooseBg, false);
        }
        // Only null hides the second sprite; an empty string still shows it. The medal below
        // follows the same rule.
        if (spriteName2 == null)
        {
            NGUITools.SetActive(_sprite2.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(_sprite2.gameObject, true);
            _sprite2.spriteName = spriteName2;
        }
        if (medalSpriteName == null)
        {
            NGUITools.SetActive(_medalSprite.gameObject, false);
        }
        else
        { 
            NGUITools.SetActive(_medalSprite.gameObject, true);
            _medalSprite.spriteName = medalSpriteName;
        }
        _qualityFrame.spriteName = "quality_frame_" + ship._shipQualityType;
    }


    private void ButtonCallBack()
    {
        if (_target != null && !string.IsNullOrEmpty(_functionName))
        {
            // DontRequireReceiver avoids an error when the target has no such method.
            _target.SendMessage(_functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

}
