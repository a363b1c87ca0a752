/*
 * Lets the player mute individual teammates' voice messages and turn autoplay on or off.
 * VoiceSetting fills a grid with one VoiceListItem per teammate from the match start data; each
 * item flips its blocked state on click and reports it through OnItemChange. Blocked ids live in a
 * static list that VoiceBubble reads through IsBlocked, while the autoplay flag is stored in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;

using System.Collections.Generic;

public class VoiceListItem : MonoBehaviour
{
	public UIImageButton _btVoice;
	public UILabel _name;

	private VoiceSetting _setting;
	private long _playId;
	private bool _block = false;

	/// <summary>
	/// Setting Block stores the flag and also swaps the button sprites between the on and off look.
	/// </summary>
	private bool Block
	{
		set
		{
			_block = value;
			if (_block)
			{
				_btVoice.pressedSprite = "bf_voice_off";
				_btVoice.normalSprite = "bf_voice_off";
				_btVoice.hoverSprite = "bf_voice_off_1";
				_btVoice.GetComponentInChildren<UISprite>().spriteName = "bf_voice_off";
			}
			else
			{
				_btVoice.pressedSprite = "bf_voice_on";
				_btVoice.normalSprite = "bf_voice_on";
				_btVoice.hoverSprite = "bf_voice_on_1";
				_btVoice.GetComponentInChildren<UISprite>().spriteName = "bf_voice_on";
			}
		}
		get
		{
			return _block;
		}
	}

	public void Init(VoiceSetting setting, long playId, bool block)
	{
		_playId = playId;
		_setting = setting;
		Block = block;

		UIButtonMessage uie = _btVoice.gameObject.AddComponent<UIButtonMessage>();
		uie.target = gameObject;
		uie.functionName = "OnClick";

		_name.text = GetPlayerName(_playId);
	}

	private void OnClick()
	{
		Block = !Block;
		_setting.OnItemChange(_playId, Block);
	}

	/// <summary>
	/// Searches the submarine list first, then the warship list, and returns "name miss" when the
	/// id is in neither.
	/// </summary>
	private string GetPlayerName(long playId)
	{
		sProt5900 info = Game.getGame().info5900;
		foreach (sProt5900ShipItem subInfo in info._submarineList)
		{
			if (subInfo._playerId == playId)
			{
				return subInfo._nickName;	
			}
		}

		foreach (sProt5900ShipItem warInfo in info._warShipList)
		{
			if (warInfo._playerId == playId)
			{
				return warInfo._nickName;
			}
		}

		return "name miss";
	}
}

public class VoiceSetting : MonoBehaviour
{
	public GameObject _itemPrefab;
	public UIDraggablePanel _dragPanel;
	public UIGrid _grid;
	public UIImageButton _autoCheck;
	public UISprite _autoIcon;

	/// <summary>
	/// Static, so it is shared by all instances and kept only in memory; blocks do not survive a
	/// restart of the game.
	/// </summary>
	static List<long> _blackList = new List<long>();

	public static bool AutoPlay
	{
		get
		{
			// With no stored value the default is 1, so autoplay starts on.
			return PlayerPrefs.GetInt("BFVOICE_AUTOPLAY", 1) == 1 ? true : false;
		}
	}
    
	// Use this for initialization
	void Start ()
	{
		UIButtonMessage uie = _autoCheck.gameObject.AddComponent<UIButtonMessage>();
		uie.trigger = UIButtonMessage.Trigger.OnClick;
		uie.target = gameObject;
		uie.functionName = "OnAutoCheckChange";
		UpdateAutoCheckOutlook();

		StartCoroutine(FillListView());
	}

	IEnumerator FillListView()
	{
		int campId = Game.getGame().campId;
		long myId = Game.getGame().playid;

		GameObject root = _grid.gameObject;

		// Destroy takes effect at the end of the frame, so DetachChildren also removes the old
		// items from the grid at once, before it is repositioned.
		foreach (Transform child in root.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		root.transform.DetachChildren();

		ArrayList list = Game.getGame().info5104._playList;
		if (list != null && list.Count > 0)
		{
			_grid.Reposition();
			_dragPanel.ResetPosition();
			// Two frames pass after the reset before the new items are added.
			yield return null;
			yield return null;
			
			foreach (sProt5104List player in list)
			{
				// Only teammates in the local camp are listed, and the local player is left out.
				if (player._campId == campId && player._playId != myId)
				{
					bool block = IsBlocked(player._playId);
					GameObject gridItem = NGUITools.AddChild(root, _itemPrefab);
					VoiceListItem newItem = gridItem.GetComponent<VoiceListItem>();
					newItem.Init(this, player._playId, block);
				}
			}

			_grid.Reposition();
			_dragPanel.ResetPosition();
		}
	}


	public void OnItemChange(long playId, bool block)
	{
		// Both adding and removing check membership first, so the list holds each id at most once.
		if (block && !_blackList.Contains(playId))
		{
			_blackList.Add(playId);
		}
		else if (!block && _blackList.Contains(playId))
		{
			_blackList.Remove(playId);
		}
	}

	public static bool IsBlocked(long playerId)
	{
		return _blackList.Contains(playerId);
	}

	private void OnAutoCheckChange()
	{
		Debug.Log("clicked");
		// Flips the stored flag: on is saved as 0 and off as 1.
		int value = AutoPlay ? 0 : 1;
		PlayerPrefs.SetInt("BFVOICE_AUTOPLAY", value);
		UpdateAutoCheckOutlook();
	}

	private void UpdateAutoCheckOutlook()
	{
		if (!AutoPlay)
		{
			_autoCheck.normalSprite = "Button_Normal1";
			_autoCheck.hoverSprite = "Button_Normal2";
			_autoCheck.pressedSprite = "Button_Normal1";
			_autoIcon.spriteName = "bf_autoplay";
		}
		else
		{
			_autoCheck.normalSprite = "Button_Normal2";
			_autoCheck.hoverSprite = "Button_Normal1";
			_autoCheck.pressedSprite = "Button_Normal2";
			_autoIcon.spriteName = "bf_autoplay1";
		}
	}
}
