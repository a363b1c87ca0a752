/*
 * Fills one leaderboard row from a sProt5410Item and picks the columns by its concrete subtype:
 * ship, team or personal rank. A click reports the row's rank through chooseEvent. configRankCell
 * also clears the selection frame, so a reused cell never keeps an old highlight.
 */
using UnityEngine;

//排行榜元素
public class RankCell : OWTableViewCell
{
	public UILabel rankLabel;		//名次
	public UILabel nameLabel;		//昵称
	public UILabel battleLabel;		//场次 / 积分 / 经验
	public UILabel winLabel;		//胜利场次
	public UILabel rateLabel;		//胜率
	public UISprite rankIcon;		//前三名图标
	public GameObject chooseBg;		//选中框

	/// <summary>
	/// Set from the rank, not the list position, so chooseEvent reports the rank number (rank 1
	/// gives 1).
	/// </summary>
	public int index;

	public event OnEventWithInt chooseEvent;

	public void configRankCell(sProt5410Item item, RankType type)
	{
		index = (int)item._rank;
		rankLabel.text = item._rank.ToString();
		// Only ranks 1 to 3 get an icon, named Rank_1 to Rank_3; every other row hides it.
		if (item._rank >= 1 && item._rank <= 3)
		{
			NGUITools.SetActive(rankIcon.gameObject, true);
			rankIcon.spriteName = "Rank_" + item._rank;
		}
		else
		{
			NGUITools.SetActive(rankIcon.gameObject, false);
		}

		if (item is ShipRank)
		{
			ShipRank ship = (ShipRank)item;
			nameLabel.text = ship._nickName;
			battleLabel.text = ship._battleCount.ToString();
			winLabel.text = ship._winCount.ToString();
			rateLabel.text = winRate(ship._winCount, ship._battleCount);
		}
		else if (item is TeamRank)
		{
			TeamRank team = (TeamRank)item;
			nameLabel.text = team._nickNames;
			// For teams the second column shows the integral rather than the battle count, while
			// the rate still divides by the battle count.
			battleLabel.text = team._integral.ToString();
			winLabel.text = team._winCount.ToString();
			rateLabel.text = winRate(team._winCount, team._battleCount);
		}
		else if (item is PersonalRank)
		{
			PersonalRank person = (PersonalRank)item;
			nameLabel.text = person._nickName;
			battleLabel.text = person._exp.ToString();
			// Personal ranks have no win figures, so both columns are blanked to avoid text left
			// over from a previous use of the cell.
			winLabel.text = string.Empty;
			rateLabel.text = string.Empty;
		}
		//自己高亮
		long myId = Game.getGame().playid;
		// Only ship and personal entries are compared by player id; team rows are never
		// highlighted.
		bool isMe = (item is ShipRank && ((ShipRank)item)._playerId == myId) || (item is PersonalRank && ((PersonalRank)item)._playerId == myId);
		nameLabel.color = isMe ? Game._cYellow : Color.white;
		setChoose(false);
	}

	private string winRate(long win, long total)
	{
		return UsefulMath.countPercent(win, total) + "%";
	}

	public void setChoose(bool choose)
	{
		NGUITools.SetActive(chooseBg, choose);
	}

	//点击元素
	public void choose()
	{
		setChoose(true);
		if (chooseEvent != null)
			chooseEvent(index);
	}
}
