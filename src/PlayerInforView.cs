/*
 * initPlayerInforView stores whether the account section is shown and fills every label from the
 * game's player info. While the view is enabled, a handler registered for message 5200 refreshes
 * it. Buttons forward to events, and the account events are raised only when showAccount is set,
 * matching the buttons that are shown.
 */
using UnityEngine;

//玩家详细信息：等级经验、金钱钻石、战绩、帐号管理
public class PlayerInforView : UIViewBase
{
	public UISprite headIcon;
	public UILabel nameLabel;
	public UILabel squadLabel;
	public UILabel levelLabel;
	public UILabel expLabel;
	public UISlider expSlider;
	public UILabel moneyLabel;
	public UILabel dimondLabel;
	public UILabel battleLabel;		//总场次与胜率
	public UILabel warLabel;		//战舰场次与胜率
	public UILabel subLabel;		//潜艇场次与胜率
	public UILabel accountLabel;	//帐号（邮箱）
	public GameObject changeAccountBtn;	//切换帐号
	public GameObject logoutBtn;	//注销
	public GameObject registBtn;	//未绑定：注册/绑定
	public GameObject modifyPWBtn;	//已绑定：改密码
	public GameObject clearPWBtn;	//已绑定：清除保存的密码

	public event OnEventWithNoArgs modifyNameEvent;
	public event OnEventWithNoArgs modifyPWEvent;
	public event OnEventWithNoArgs changeAccountEvent;
	public event OnEventWithNoArgs logoutEvent;
	public event OnEventWithNoArgs registEvent;
	public event OnEventWithNoArgs expUpEvent;
	public event OnEventWithNoArgs moneyUpEvent;
	public event OnEventWithNoArgs dimondUpEvent;
	public event OnEventWithNoArgs clearPWEvent;

	private bool showAccount;

	void OnEnable()
	{
		// The handler is registered on each enable and removed in OnDisable, which also runs
		// base.OnDisable.
		Game.getGame().setDelegate(5200, callBack5200);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5200, callBack5200);
	}

	/// <param name="account">是否显示帐号管理部分</param>
	public void initPlayerInforView(bool account)
	{
		showAccount = account;
		transform.localPosition = new Vector3(0f, 0f, -400f);
		show();
	}

	private void show()
	{
		WSPlayerInfo info = Game.getGame()._wsPlayerInfo;
		headIcon.spriteName = "Head" + info._icon;
		nameLabel.text = info._nickName;
		// The squad name shows only when the player has a squad and squad info is loaded;
		// otherwise the label shows "--".
		if (info._isHaveSquad && Game.getGame()._wsSquadInfo != null)
			squadLabel.text = Game.getGame()._wsSquadInfo._squadName;
		else
			squadLabel.text = "--";
		levelLabel.text = string.Format(Localization.instance.Get("PlayerInf_LV"), info._LV);
		// A non-positive next-level requirement shows total EXP with a full bar, and this also
		// avoids dividing by zero.
		if (info._nextLvExp > 0)
		{
			expLabel.text = info._nextLvCurExp + "/" + info._nextLvExp;
			// Having 30 of 120 gives "30/120" and a bar at 0.25; the clamp keeps an over-full
			// value at 1.
			expSlider.sliderValue = Mathf.Clamp01((float)info._nextLvCurExp / info._nextLvExp);
		}
		else
		{
			expLabel.text = info._EXP.ToString();
			expSlider.sliderValue = 1f;
		}
		moneyLabel.text = string.Format(Localization.instance.Get("PlayerInf_MoneyNew"), info._money);
		dimondLabel.text = string.Format(Localization.instance.Get("PlayerInf_DimondNew"), info._diamond);
		battleLabel.text = record(info._battleCount, info._winBattleCount);
		warLabel.text = record(info._warBattleCount, info._warWinBattleCount);
		subLabel.text = record(info._subBattleCount, info._subWinBattleCount);

		DranenexUser user = Game.getGame().dranenexUser;
		// The account counts as bound only when the user exists and its flag equals 1, and only
		// then is the mail shown.
		bool bound = user != null && user._dranenex_isbind == 1;
		accountLabel.text = bound ? user._dranenex_wsmail : string.Empty;
		NGUITools.SetActive(changeAccountBtn, showAccount);
		NGUITools.SetActive(logoutBtn, showAccount);
		// With the account section on, either the register button or the modify and clear buttons
		// show, never both; with it off, all five are hidden.
		NGUITools.SetActive(registBtn, showAccount && !bound);
		NGUITools.SetActive(modifyPWBtn, showAccount && bound);
		NGUITools.SetActive(clearPWBtn, showAccount && bound);
	}

	private string record(int total, int win)
	{
		// The result is wins first, then total, then UsefulMath.countPercent(win, total) with a
		// percent sign.
		return win + "/" + total + "  " + UsefulMath.countPercent(win, total) + "%";
	}

	private void callBack5200()
	{
		show();
	}

	public void modifyName() { raise(modifyNameEvent); }
	/// <summary>
	/// Account actions are ignored when the section is off, even if they are called directly.
	/// </summary>
	public void modifyPW() { if (showAccount) raise(modifyPWEvent); }
	public void changeAccount() { if (showAccount) raise(changeAccountEvent); }
	public void logout() { if (showAccount) raise(logoutEvent); }
	public void regist() { if (showAccount) raise(registEvent); }
	public void expUp() { raise(expUpEvent); }
	public void moneyUp() { raise(moneyUpEvent); }
	public void dimondUp() { raise(dimondUpEvent); }
	public void clearPW() { if (showAccount) raise(clearPWEvent); }

	private void raise(OnEventWithNoArgs e)
	{
		if (e != null)
			e();
	}

	public void close()
	{
		// Destroying the object also runs OnDisable, which unregisters the 5200 handler.
		Destroy(gameObject);
	}
}
