/*
 * Builds the nine-slot left popup menu and forwards its clicks to UserInfo. Init must run before
 * any click, because the callback uses the stored UserInfo. Each slot's _id is its
 * DragPanelFunction value as a string; PopupButtonCallback parses it back and casts it to the
 * enum.
 */
using UnityEngine;

public class DragPanelManage : MonoBehaviour {
	
	private UserInfo _userInfo;
	
	public UIPopupButtonController _leftPopupButtonController;
	
	public void Init(UserInfo userInfo)
	{
		_userInfo = userInfo;
		
		// Seven function buttons plus two disabled placeholders, at index 5 and index 8, that have
		// no id, name or sprite.
		UIPopupButtonItem[] leftButtons = new UIPopupButtonItem[9];
		int i = 0;
		
		//创建Help
		UIPopupButtonItem helpBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_HELP;
		helpBt._id = i.ToString();
		helpBt._name = Localization.instance.Get("Help_Title");
		helpBt._spriteName = "Button_Help1";
		helpBt._enabled = true;//是否可用
		leftButtons[0] = helpBt;
		
		//Feedback
		UIPopupButtonItem feedbackBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_FEEDBACK;
		feedbackBt._id = i.ToString();
		feedbackBt._name = Localization.instance.Get("Feedback_Title");
		feedbackBt._spriteName = "Button_FeedBack1";
		feedbackBt._enabled = true;//是否可用
		leftButtons[1] = feedbackBt;
		
		//toturial
		UIPopupButtonItem toturialBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_TOTURIAL;
		toturialBt._id = i.ToString();
		toturialBt._name = Localization.instance.Get("Toturial_Title");
		toturialBt._spriteName = "Button_toturial";
		toturialBt._enabled = true;//是否可用
		leftButtons[2] = toturialBt;
		
		//小队排行
		UIPopupButtonItem squadRankBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_SQUADRANK;
		squadRankBt._id = i.ToString();
		squadRankBt._name = Localization.instance.Get("SquadRank_Btn");
		squadRankBt._spriteName = "Button_SquadRank1";
		squadRankBt._enabled = true;//是否可用
		leftButtons[3] = squadRankBt;
		
		//创建排行榜
		UIPopupButtonItem rankBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_RANK;
		rankBt._id = i.ToString();
		rankBt._name = Localization.instance.Get("Rank_Title");
		rankBt._spriteName = "Button_Rank1";
		rankBt._enabled = true;//是否可用
		leftButtons[4] = rankBt;
		
		//创建中间占位空位
		UIPopupButtonItem centerBt = new UIPopupButtonItem();
		// Disabled and with no id, so this slot only fills its position.
		centerBt._enabled = false;//是否可用
		leftButtons[5] = centerBt;
		
		//创建军团
		UIPopupButtonItem squadBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_SQUAD;
		squadBt._id = i.ToString();
		squadBt._name = Localization.instance.Get("Squad_Title");
		squadBt._spriteName = "Button_Squad1";
		squadBt._enabled = true;//是否可用
		leftButtons[6] = squadBt;
		
		//玩家库
		UIPopupButtonItem depotBt = new UIPopupButtonItem();
		i = (int)DragPanelFunction.DRAGPANEL_FUNCTION_DEPOT;
		depotBt._id = i.ToString();
		depotBt._name = Localization.instance.Get("Depot_Title");
		depotBt._spriteName = "Button_Treasure1";
		depotBt._enabled = true;//是否可用
		leftButtons[7] = depotBt;
		
		//创建补位
		UIPopupButtonItem topLeftBt = new UIPopupButtonItem();
		topLeftBt._enabled = false;//是否可用
		leftButtons[8] = topLeftBt;
		
		_leftPopupButtonController.Init(leftButtons, PopupButtonCallback);
	}
	
	private void PopupButtonCallback(string id)
	{
		// A null or empty id becomes -1, which is still cast to DragPanelFunction and passed to
		// DragPanelClick.
		int func = -1;//-1为None，不在枚举列表内
		if (!string.IsNullOrEmpty(id))
		{
			func = int.Parse(id);
		}
		_userInfo.DragPanelClick((DragPanelFunction)func);
	}
}
