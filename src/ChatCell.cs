/*
 * configChatCell picks a colour and a channel head from the message's channel, then shows either
 * the text or a voice entry with its length. Taps are passed on only as the row index mIndex,
 * through playRecordEvent and selectEvent, so playback and choosing a private-chat partner are
 * left to the listener.
 */
using UnityEngine;

//聊天元素：文字或语音
public class ChatCell : OWTableViewCell
{
	public UILabel contentLabel;		//频道、说话人与文字
	public GameObject voiceBtn;			//语音播放按钮
	public UILabel voicePeriodLabel;	//语音时长
	public VoiceAnimation voiceAni;		//语音播放动画

	public event OnEventWithInt playRecordEvent;
	public event OnEventWithInt selectEvent;

	public void configChatCell(sProt5400 chat, float width)
	{
		// Leaves a 20-unit margin inside the row, e.g. width 300 gives lineWidth 280.
		contentLabel.lineWidth = Mathf.RoundToInt(width - 20f);
		enumChannelId channel = (enumChannelId)chat._channelId;
		string head;
		Color color;
		// Text and voice variants of a channel share one style; any channel not listed here is
		// shown as a system line with no speaker.
		if (channel == enumChannelId.cPrivate || channel == enumChannelId.cVoicePrivate)
		{
			color = UsefulMath.color256(254, 178, 254, 255f);
			// When the local player sent the private message, the head names the recipient instead
			// of the sender.
			if (chat._playerId == Game.getGame().playid)
				head = "[ " + Localization.instance.Get("Chat_Private") + " ] " + Localization.instance.Get("Chat_To") + " [" + chat.TargetPlayerNickName + "]";
			else
				head = "[ " + Localization.instance.Get("Chat_Private") + " ] [" + chat._playerNickName + "]";
		}
		else if (channel == enumChannelId.cTeam || channel == enumChannelId.cVoiceTeam)
		{
			color = UsefulMath.color256(112, 236, 250, 255f);
			head = "[ " + Localization.instance.Get("Chat_Team") + " ] [" + chat._playerNickName + "]";
		}
		else if (channel == enumChannelId.cRoom || channel == enumChannelId.cVoiceRoom)
		{
			color = UsefulMath.color256(255, 216, 0, 255f);
			head = "[ " + Localization.instance.Get("Chat_Room") + " ] [" + chat._playerNickName + "]";
		}
		else if (channel == enumChannelId.cWorld || channel == enumChannelId.cVoiceWorld)
		{
			color = UsefulMath.color256(255, 216, 0, 255f);
			head = "[ " + Localization.instance.Get("Chat_World") + " ] [" + chat._playerNickName + "]";
		}
		else
		{
			color = UsefulMath.color256(255, 250, 200, 255f);
			head = "[ " + Localization.instance.Get("Chat_System") + " ]";
		}
		contentLabel.color = color;

		// Message type 1 is voice; any other value is shown as text.
		bool isVoice = chat._messageType == 1;
		NGUITools.SetActive(voiceBtn, isVoice);
		NGUITools.SetActive(voicePeriodLabel.gameObject, isVoice);
		NGUITools.SetActive(voiceAni.gameObject, isVoice);
		if (isVoice)
		{
			contentLabel.text = head + Localization.instance.Get("Chat_Say") + ": [" + Localization.instance.Get("Chat_Voice") + "]";
			// The length has one decimal and two quote marks, e.g. 4.5 seconds shows as 4.5''.
			voicePeriodLabel.text = string.Format("{0:0.0}", chat._voicePeriod) + "''";
			voiceAni.stopAnimation();
		}
		else
		{
			contentLabel.text = head + Localization.instance.Get("Chat_Say") + ": " + chat._message;
		}
	}

	//点击语音按钮
	public void playRecord()
	{
		voiceAni.startAnimation();
		if (playRecordEvent != null)
			playRecordEvent(mIndex);
	}

	public void stopPlayRecord()
	{
		voiceAni.stopAnimation();
	}

	//点击文字，选为私聊对象
	public void select()
	{
		if (selectEvent != null)
			selectEvent(mIndex);
	}
}
