/*
 * Fills the seat through configPractiseCell, then tints the ship icon white when shipIsSame is
 * true and light red (1, 0.33, 0.33) otherwise.
 */
using UnityEngine;

//组队/军团房间的座位元素：与练习房间的座位相同，另把与队长舰种不同的船标红
public class TeamCell : PractiseCell
{
	public void configTeamCell(string id, bool noUser, bool canInvite, bool isMe, bool isLeader, int isReady,
		string shipSprite, string nickName, int level, bool shipIsSame)
	{
		configPractiseCell(id, noUser, canInvite, isMe, isLeader, isReady, shipSprite, nickName, level);
		shipIcon.color = shipIsSame ? Color.white : new Color(1f, 0.33f, 0.33f, 1f);
	}
}
