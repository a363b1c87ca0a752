/*
 * Match-confirmation screen. It builds one row of cards for the local player's side and one for
 * the opponents, and sends the player's confirmation at once. It lights cards as 5891 updates
 * report others agreeing. Once a 5892 result says all confirmed, it switches to a combat
 * countdown. Any other handled 5892 result closes the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfirmVS : UIViewBase
{
	public UILabel _lbTime;
	public GameObject[] _line0;
	public GameObject[] _line1;
	private GameObject _msgBox;

	private List<ConfirmVSCard> _cards;

	// Use this for initialization
	void Start () {
		if (audio == null)
		{
			AudioSource node = gameObject.AddComponent<AudioSource>();
			Game.getGame().playSound(node,enumSound.matchSuccess);
		}
		else
			Game.getGame().playSound(audio, enumSound.matchSuccess);

		
		base.Start();
		InitGrid();
		ShowConfirmDialg();
		// _timeLeft is in milliseconds; CountForConfirm converts it to whole seconds.
		StartCoroutine(CountForConfirm(Game.getGame().info5890._timeLeft));
	}

	private void ShowConfirmDialg()
	{
		send5891(1);
	}

	/// <summary>
	/// Button 0 sends confirm 1; every other button sends 0.
	/// </summary>
	private void ConfirmBoxDeleg(int userData, int btIndex)
	{
		if (btIndex == 0 /*YES*/)		//确定攻击
		{
			send5891(1);
		} else		//误操作
		{
			send5891(0);
		}
	}

	private void InitGrid()
	{
		GameObject cardPrefab = (GameObject)Resources.Load("Prefabs/ConfirmVSCard");

		sProt5890 info = Game.getGame().info5890;
		long playerId = Game.getGame().playid;

		// The warship list is the local side unless the local player's id appears in the submarine
		// list.
		ArrayList ownSide = info._warShipList;
		ArrayList otherSide = info._submarineList;
		for (int i = 0; i < info._submarineList.Count; i++)
		{
			if ( ((sProt5890Item)info._submarineList[i])._playerId == playerId )
			{
				ownSide = info._submarineList;
				otherSide = info._warShipList;
				break;
			}
		}

		_cards = new List<ConfirmVSCard>();

		//初始化上下2组卡片
		for (int i = 0; i < ownSide.Count && i < _line0.Length; i++)
		{
			GameObject node = NGUITools.AddChild(_line0[i], cardPrefab);
			ConfirmVSCard card = node.GetComponent<ConfirmVSCard>();
			card._cardInfo = (sProt5890Item)ownSide[i];
			_cards.Add(card);

			if (card._cardInfo._playerId == playerId && i != 0)	//自己对战卡片，第一个为吾方卡片
			{
				sProt5890Item tmp = card._cardInfo;
				card._cardInfo = _cards[0]._cardInfo;
				_cards[0]._cardInfo = tmp;
			}
		}
		for (int i = 0; i < otherSide.Count && i < _line1.Length; i++)
		{
			GameObject node = NGUITools.AddChild(_line1[i], cardPrefab);
			ConfirmVSCard card = node.GetComponent<ConfirmVSCard>();
			card._cardInfo = (sProt5890Item)otherSide[i];
			_cards.Add(card);
		}

		// Only the local card starts revealed; the others stay dark until lit or until
		// CountForCombat.
		_cards[0].ShowInfo();
		for (int i = 1; i < _cards.Count; i++)
		{
			_cards[i].ShowDark();
		}
	}

	void OnEnable()
	{
		Game.getGame().setDelegate(5891, new OnEventWithNoArgs(callBack5891));
		Game.getGame().setDelegate(5892, new OnEventWithNoArgs(callBack5892));
	}
	
	void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5891, new OnEventWithNoArgs(callBack5891));
		Game.getGame().cancelDelegate(5892, new OnEventWithNoArgs(callBack5892));
	}

	private void callBack5891()
	{
		sProt5891 info = Game.getGame().info5891;
		if (_cards == null)		//卡片尚未建立（Start 之前）：下一个 5891 带全部状态
			return;
		foreach (object data in info._shipList)
		{
			ShowCard((sProt5891Item)data);
		}
		foreach (object data in info._submarineList)
		{
			ShowCard((sProt5891Item)data);
		}
	}

	/// <summary>
	/// Searching from index 1 skips the local card, so only other players' agreement lights a card.
	/// </summary>
	private void ShowCard(sProt5891Item info)
	{
		if (info._state == 1)		//已同意
		{
			for (int i = 1; i < _cards.Count; i++)
			{
				if (_cards[i]._cardInfo._playerId == info._playerId)
				{
					_cards[i].ShowLight();
					break;
				}
			}
		}
	}

	private void callBack5892()
	{
		sProt5892 info = Game.getGame().info5892;
		switch (info._result)
		{
			case Prot5892Result.AllConfirmed:
				// Stops the confirm countdown so only the combat countdown writes _lbTime.
				StopAllCoroutines();
				StartCoroutine(CountForCombat(info._timeLeft));
				break;
			case Prot5892Result.BackToPool:
				CloseView();
				break;
			case Prot5892Result.Stopped:
				CloseView();
				break;
			default:
				break;
		}
	}

	private void CloseView()
	{
		if (_msgBox != null)
		{
			Destroy(_msgBox);
			_msgBox = null;
		}

		Destroy(gameObject);
	}

	IEnumerator CountForConfirm(long timeLeft)
	{
		// Truncates to whole seconds, for example 9800 ms shows 9 down to 1, then 0.
		int delay = (int)(timeLeft * 0.001f);
		for (int i=delay;i>0;i--)
		{
			_lbTime.text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		_lbTime.text = "0";
	}

	IEnumerator CountForCombat(long timeLeft)
	{
		foreach (ConfirmVSCard c in _cards)
		{
			c.ShowInfo();
		}

		int delay = (int)(timeLeft * 0.001f);
		for (int i=delay;i>0;i--)
		{
			_lbTime.text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		_lbTime.text = "0";
	}

	private void send5891(int confirm)
	{
		JSONObject req_json = new JSONObject(JSONObject.Type.OBJECT);
		req_json.AddField("cmd", 5891);
		req_json.AddField("confirm", confirm);			//报告玩家是否确认配对
		
		// No response handler is passed; replies come through the 5891 and 5892 delegates
		// registered in OnEnable.
		Game.getGame().getRequest().SendGet(req_json, null);
	}
}
