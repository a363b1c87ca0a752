/*
 * Shows the latest chat message in a small battle label with a two-stage roll animation, and
 * blinks a chat bubble. While enabled it listens to Game's updateChatEvent and to the bubble
 * tween's onFinished. A new message stores the last ChatList entry and, when the view is idle,
 * rolls the label up 70 units. The next OnRollOver starts the second stage from 70 below the rest
 * position with the new text and may start a blink; the call after that returns the view to idle.
 * Messages that arrive during a roll only overwrite _msg.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗中的小型聊天界面
/// </summary>
public class ChatMiniView : MonoBehaviour 
{
#region Inspector
	/// <summary>
	/// 显示消息
	/// </summary>
	public UILabel _lbChat;
	/// <summary>
	/// 气泡变大用
	/// </summary>
	public TweenColor _chatBubble;
#endregion

#region attributes
	/// <summary>
	/// 收到的聊天消息
	/// </summary>
	private sProt5400 _msg;
	/// <summary>
	/// 状态标记，0闲置，1滚到中间阶段，2滚回初始位置
	/// </summary>
	private int _rollState;
	/// <summary>
	/// The label's resting position, captured in Awake; both roll stages are offsets from it.
	/// </summary>
	private Vector3 _initPos;
	/// <summary>
	/// 闪烁次数
	/// </summary>
	private int _blinkCount;
	/// <summary>
	/// 气泡缩小的时候不闪烁，防止不显示显示状态
	/// </summary>
	private bool _canBlink = true;
#endregion

#region onEventFunctions
	void Awake()
	{
		_initPos = _lbChat.transform.localPosition;
	}
	
	private void OnMessageArrive()
	{
		List<sProt5400> chatList = Game.getGame().ChatList;
		if (chatList != null && chatList.Count > 0)
		{
			_msg = chatList[chatList.Count - 1];
			// Only an idle view starts a roll; otherwise the newer message waits in _msg.
			if (_rollState == 0)
			{
				_rollState = 1;
				TweenPosition tween = _lbChat.GetComponent<TweenPosition>();
				tween.from = _initPos;
				tween.to = _initPos + new Vector3(0, 70);
				tween.Reset();
				tween.Play(true);
			}
		}
	}
	
	private void OnEnable()
	{
		Game.getGame().updateChatEvent += OnMessageArrive;
		_chatBubble.onFinished += OnBlink;
	}
	
	private void OnDisable()
	{
		Game.getGame().updateChatEvent -= OnMessageArrive;
		_chatBubble.onFinished -= OnBlink;
	}
	
	/// <summary>
	/// 在聊天小窗口上滑动后调用该函数
	/// </summary>
	private void OnRollOver()
	{
		if (_rollState == 1)
		{
			_rollState = 2;
			TweenPosition tween = _lbChat.GetComponent<TweenPosition>();
			tween.from = _initPos + new Vector3(0, -70);
			tween.to = _initPos;
			tween.Reset();
			tween.Play(true);
			// The text is set as stage two starts, so the label rises from below into its rest
			// position already showing the new message.
			_lbChat.text = "[" + _msg._playerNickName + "] " + Localization.instance.Get("Chat_Say") + ": " + _msg._message;
			
			// A blink cycle starts only when none is running (count 0) and the bubble is large
			// enough.
			if (_blinkCount == 0 && _canBlink)
				BlinkButton();
		}
		else if (_rollState == 2)
		{
			_rollState = 0;
		}
	}
#endregion

#region helperFunction
	/// <summary>
	/// 闪烁战斗聊天图标闪烁，两次一个循环，在BlinkCount计数中说明
	/// </summary>
	private void BlinkButton()
	{
		// Even counts play the tween forward and odd counts play it in reverse, so each pair of
		// plays makes one flash.
		_chatBubble.Play(_blinkCount % 2 == 0);
		++_blinkCount;
	}
	
	/// <summary>
	/// 播放动画时候结束动画的回调函数，用于控制闪烁
	/// </summary>
	/// <param name="tween"></param>
	private void OnBlink(UITweener tween)
	{
		// Counts 1 to 5 chain another play, giving six plays (three flashes) before the count
		// resets to 0.
		if (_blinkCount < 6)
		{
			BlinkButton();
		}
		else
		{
			_blinkCount = 0;
		}
	}
	
	private void OnBubbleScale()
	{
		// An x scale at or below 0.5 marks the bubble as shrunk and blocks new blink cycles.
		if (_chatBubble.transform.localScale.x > 0.5f)
			_canBlink = true;
		else
			_canBlink = false;
	}
#endregion
}
