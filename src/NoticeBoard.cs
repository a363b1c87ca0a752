/*
 * reload joins the system-board messages from the game's chat list, one per line, into the list
 * label. It runs on every chat update while the board is enabled and each time ShowGrid toggles
 * the list. An empty result shows a localized notice instead.
 */
using UnityEngine;

//大厅公告板：服务器推送的系统公告（频道 cSystemBoard 的消息），ShowGrid 打开或收起列表
public class NoticeBoard : MonoBehaviour
{
	public GameObject grid;			//公告列表
	public UILabel listLabel;		//每行一条公告
	public UILabel emptyLabel;		//无公告提示

	void Awake()
	{
		// The list starts hidden.
		NGUITools.SetActive(grid, false);
	}

	void OnEnable()
	{
		// The handler is subscribed only while the board is enabled; OnDisable removes it.
		Game.getGame().updateChatEvent += reload;
	}

	void OnDisable()
	{
		Game.getGame().updateChatEvent -= reload;
	}

	public void ShowGrid()
	{
		NGUITools.SetActive(grid, !grid.activeSelf);
		reload();
	}

	private void reload()
	{
		string text = string.Empty;
		foreach (sProt5400 chat in Game.getGame().ChatList)
		{
			if (chat._channelId == (int)enumChannelId.cSystemBoard)
				text += (text.Length > 0 ? "\n" : string.Empty) + chat._message;
		}
		listLabel.text = text;
		emptyLabel.text = text.Length > 0 ? string.Empty : Localization.instance.Get("Notice_Empty");
	}
}
