using UnityEngine;

//组队/军团房间的座位元素
public class TeamCell : MonoBehaviour
{
	public UISprite shipIcon;		//船图标
	public UILabel nameLabel;		//昵称
	public UILabel levelLabel;		//等级
	public GameObject leaderSign;	//队长标记
	public GameObject readySign;	//准备标记
	public GameObject selfBg;		//自己的底框
	public GameObject inviteBtn;	//邀请按钮（空位且自己是队长）

	public event OnEventWithStr clickCotentEvent;
	public event OnEventWithStr inviteEvent;

	private string cellId;

	public void configTeamCell(string id, bool noUser, bool canInvite, bool isMe, bool isLeader, int isReady,
		string shipSprite, string nickName, int level, bool shipIsSame)
	{
		cellId = id;
		NGUITools.SetActive(inviteBtn, noUser && canInvite);
		NGUITools.SetActive(shipIcon.gameObject, !noUser);
		if (noUser)
		{
			nameLabel.text = string.Empty;
			levelLabel.text = string.Empty;
			NGUITools.SetActive(leaderSign, false);
			NGUITools.SetActive(readySign, false);
			NGUITools.SetActive(selfBg, false);
			return;
		}
		shipIcon.spriteName = shipSprite;
		//与队长舰种不同的船标红
		shipIcon.color = shipIsSame ? Color.white : new Color(1f, 0.33f, 0.33f, 1f);
		nameLabel.text = nickName;
		levelLabel.text = string.Format(Localization.instance.Get("PlayerInf_LV"), level);
		NGUITools.SetActive(leaderSign, isLeader);
		NGUITools.SetActive(readySign, !isLeader && isReady == 1);
		NGUITools.SetActive(selfBg, isMe);
	}

	//点击玩家
	public void clickContent()
	{
		if (clickCotentEvent != null)
			clickCotentEvent(cellId);
	}

	//点击邀请
	public void invite()
	{
		if (inviteEvent != null)
			inviteEvent(cellId);
	}
}
