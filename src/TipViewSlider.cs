/*
 * Quantity picker for buying one shop item. fillItemInfor sets the unit price and works out the
 * largest count the player's money or diamonds can pay for. The slider, or a numeric input popup,
 * then picks a count, and the count and total price labels are refreshed after each change. ok
 * hands the chosen count to backEvent subscribers. maxItemNum, price and currentnum are shared by
 * all handlers, so fillItemInfor has to run before the slider or the input is used.
 */
using UnityEngine;


public class TipViewSlider : UIViewBase
{
    public GameObject view;
    public UISprite itemIcon;
    public UILabel itemName;
    public UILabel itemPrice;
    public UILabel itemNumber;
    public UISprite sellType;
    public UILabel ownFortuneNum;
    public UILabel titleLabel;
    public UILabel sureLabel;
    public UILabel buyCount;
    public UILabel buyPrice;
    public UISlider numberSlider;
    /// <summary>
    /// Upper bound on the count. It uses integer division, so 250 money at price 100 gives 2. If
    /// the sell type is neither 0 nor 1, it keeps whatever value it already had.
    /// </summary>
    int maxItemNum;
    int price;
    int currentnum;
    GameObject tipViewInputPrefab;

    public event OnTipViewSliderBack backEvent;

    void Awake()
    {
        tipViewInputPrefab = (GameObject)Resources.Load("UI/Tips/TipViewInput");
    }

    public void fillItemInfor(sProt6001Item sp6001, int money, int dimond)
    {
        price = sp6001._truePrice;
        itemIcon.spriteName = "Tool_" + sp6001._imageId;
        itemName.text = sp6001._toolName;
        itemPrice.text = Localization.instance.Get("Shop_Price") + price.ToString();
        itemNumber.text = Localization.instance.Get("Shop_TotalNum") + sp6001._storageCount.ToString();
        if (sp6001._sellType == 0)
        {
            sellType.spriteName = "Sell_Money";
            ownFortuneNum.text = money.ToString();
            if (price != 0)
            {
                maxItemNum = money / price;
            }
            else
            {
                // A zero price gives no spending limit, so the count is capped at 1000 instead of
                // dividing by zero.
                maxItemNum = 1000;
            }
        }
        else if (sp6001._sellType == 1)
        {
            sellType.spriteName = "Sell_DimondSmall";
            ownFortuneNum.text = dimond.ToString();
            if (price != 0)
            {
                maxItemNum = dimond / price;
            }
            else
            {
                maxItemNum = 1000;
            }
        }
        // The count starts at one when at least one unit is affordable and at zero otherwise, so
        // an unaffordable item shows a total of 0.
        if (maxItemNum > 0)
        {
            currentnum = 1;
        }
        else
        {
            currentnum = 0;
        }
        buyCount.text = Localization.instance.Get("Shop_Number") + ":" + currentnum.ToString();
        buyPrice.text = Localization.instance.Get("Shop_TotalPrice") + ":" + (price * currentnum).ToString();
        numberSlider.sliderValue = 0;
    }

    public void initTipViewSlider(string title, string sureStr)
    {
        titleLabel.text = title;
        sureLabel.text = sureStr;
        transform.localPosition = new Vector3(0, 0, -1750);
    }

    void OnSliderChange()
    {
        // When nothing is affordable, slider moves leave the count at zero and the labels
        // unchanged.
        if (maxItemNum <= 0)
        {
            return;
        }
        // Positions near zero map to one rather than zero. Other positions are scaled and
        // truncated, so with maxItemNum 7 a value of 0.5 gives (int)3.5 = 3, and 1.0 gives 7.
        if (numberSlider.sliderValue < 0.001)
        {
            currentnum = 1;
        }
        else
        {
            currentnum = (int)(maxItemNum * numberSlider.sliderValue);
        }
        buyCount.text = Localization.instance.Get("Shop_Number") + ":" + currentnum.ToString();
        buyPrice.text = Localization.instance.Get("Shop_TotalPrice") + ":" + (price * currentnum).ToString();
    }

    void fillNum()
    {
        // The input popup is added under this view's parent, not under this view.
        GameObject inputGO = NGUITools.AddChild(transform.parent.gameObject, tipViewInputPrefab);
        TipViewInput input = inputGO.GetComponent<TipViewInput>();
        // Opens a number-pad input whose confirm event is routed to finishFill below.
        input.initTipView(Localization.instance.Get("Public_Cancel"), Localization.instance.Get("Public_Sure"), 8,
            UIInput.KeyboardType.NumberPad, string.Empty, Localization.instance.Get("Shop_InputNum"), maxItemNum, false, string.Empty);
        input.sureEvent += new OnEventWithStr(finishFill);
    }

    void finishFill(string message)
    {
        int num;
        // Text that doesn't parse and negative numbers both become 0, which the next check treats
        // like 1.
        if (!int.TryParse(message, out num))
        {
            num = 0;
        }
        else if (num < 0)
        {
            num = 0;
        }
        // Entries of 0 or 1 select one unit with the slider at the start, and entries above
        // maxItemNum clamp to the maximum with the slider at the end.
        if (num <= 1)
        {
            numberSlider.sliderValue = 0;
            currentnum = 1;
        }
        else if (num > maxItemNum)
        {
            numberSlider.sliderValue = 1;
            currentnum = maxItemNum;
        }
        else
        {
			// Other entries place the slider proportionally, so 3 of a maximum of 12 sets it to
			// 0.25.
			numberSlider.sliderValue = (float)num / (float)maxItemNum;
			currentnum = num;
        }
        buyCount.text = Localization.instance.Get("Shop_Number") + ":" + currentnum.ToString();
        buyPrice.text = Localization.instance.Get("Shop_TotalPrice") + ":" + (price * currentnum).ToString();
    }

    void ok()
    {
        // Passes the chosen count to the subscribers of backEvent.
        backEvent(currentnum);
    }

    void destroy()
    {
        Destroy(gameObject);
    }

}
