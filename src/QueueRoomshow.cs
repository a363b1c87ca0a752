/*
 * Fills a room row with the room id and the counts of warships and submarines taken from the room
 * info. It then lists the players one per line, with the player's own name coloured and a (S) or
 * (W) tag after each name.
 */
using UnityEngine;

//排队大厅中的房间元素：房间号、两种舰数、房内玩家
public class QueueRoomshow : OWTableViewCell
{
	public UILabel roomLabel;		//房间号
	public UILabel warCountLabel;	//战舰数
	public UILabel subCountLabel;	//潜艇数
	public UILabel playersLabel;	//房内玩家，每行一人

	public void InitData(QueueRoomInfo info)
	{
		roomLabel.text = info._roomId.ToString();
		warCountLabel.text = info.GetCurShipTypeCount((int)enumShipType.SHIPTYPE_WARSHIP).ToString();
		subCountLabel.text = info.GetCurShipTypeCount((int)enumShipType.SHIPTYPE_SUBMARINE).ToString();
		string players = string.Empty;
		// A null player list leaves the label empty.
		if (info._playerList != null)
		{
			foreach (QueueRoomPlayerInfo player in info._playerList)
			{
				if (players.Length > 0)
					players += "\n";
				//自己用黄色标出
				if (player._playerId == Game.getGame().playid)
					players += "[e8c94c]" + player._nickName + "[-]";
				else
					players += player._nickName;
				// Any ship type other than submarine is tagged (W).
				players += player._shipType == (int)enumShipType.SHIPTYPE_SUBMARINE ? " (S)" : " (W)";
			}
		}
		playersLabel.text = players;
	}
}
