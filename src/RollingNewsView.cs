/*
 * Shows new system chat messages one at a time in a label that scrolls from right to left. The
 * chat update event queues fresh messages, and Update takes the next one whenever the label is
 * idle.
 */
using UnityEngine;
using System.Collections.Generic;

//聊天界面顶部的滚动公告：依次从右向左滚过新到的系统消息
public class RollingNewsView : MonoBehaviour
{
	public UILabel newsLabel;
	public float speed = 120f;		//每秒移动的像素
	public float width = 800f;		//滚动区域宽度

	private Queue<string> news = new Queue<string>();
	private sProt5400 lastSeen;		//已读过的最后一条聊天
	private bool rolling;

	void OnEnable()
	{
		List<sProt5400> chats = Game.getGame().ChatList;
		// Messages already in the list when the view is enabled count as seen, so only later ones
		// are shown.
		lastSeen = chats != null && chats.Count > 0 ? chats[chats.Count - 1] : null;
		Game.getGame().updateChatEvent += onChatUpdate;
		newsLabel.text = string.Empty;
	}

	void OnDisable()
	{
		Game.getGame().updateChatEvent -= onChatUpdate;
	}

	private void onChatUpdate()
	{
		List<sProt5400> chats = Game.getGame().ChatList;
		//ChatList 满后从头删除，所以从尾部向前找到上次读到的那条
		int start = chats.Count;
		// If lastSeen is no longer in the list, the scan reaches 0 and every message in the list
		// is read.
		while (start > 0 && chats[start - 1] != lastSeen)
			start--;
		for (int i = start; i < chats.Count; i++)
		{
			enumChannelId c = (enumChannelId)chats[i]._channelId;
			if (c == enumChannelId.cWebSystem || c == enumChannelId.cSystem)
				news.Enqueue(chats[i]._message);
		}
		if (chats.Count > 0)
			lastSeen = chats[chats.Count - 1];
	}

	void Update()
	{
		if (!rolling)
		{
			if (news.Count == 0)
				return;
			newsLabel.text = news.Dequeue();
			newsLabel.transform.localPosition = new Vector3(width * 0.5f, newsLabel.transform.localPosition.y, newsLabel.transform.localPosition.z);
			rolling = true;
		}
		Vector3 pos = newsLabel.transform.localPosition;
		pos.x -= speed * Time.deltaTime;
		newsLabel.transform.localPosition = pos;
		//整行移出左边界（按每字约 20 像素估算）后换下一条
		if (pos.x < -width * 0.5f - newsLabel.text.Length * 20f)
		{
			rolling = false;
			newsLabel.text = string.Empty;
		}
	}
}
