/*
 * Drives one player card on a versus confirmation screen through four looks: a dark back, a lit
 * back with a pulsing ready mark, a ship and player info face, and a medal list face. ShowDark and
 * ShowLight switch looks at once. ShowInfo and ShowMedals first shrink the card with its
 * TweenScale; the tween's finish callback (OnInfoShow or OnMedalsShow) fills the face from
 * _cardInfo and plays the tween back. _cardState is shared by all four and keeps a repeated
 * ShowInfo or ShowMedals from restarting the flip. The friend button runs through OnAddFriend and
 * a five second recheck coroutine.
 */
using UnityEngine;
using System.Collections;

public class ConfirmVSCard : MonoBehaviour {
	private const string SPRITE_DARK = "card_back_dark";
	private const string SPRITE_LIGHT = "card_back_light";
	private const string SPRITE_FRONT = "card_front";
	
	/// <summary>
	/// The card's current look. Only ShowInfo and ShowMedals read it, to skip a request for the
	/// look already chosen.
	/// </summary>
	public enum CardState
	{
		Dark = 0,
		LightUp,
		Info,
		Medals
	}
	
	public GameObject	_shipRoot;
	public UILabel		_lbShipName;
	public UISprite		_shipImg;
	public UISprite		_medalIcon;
	public UISlicedSprite		_shipBorder;
	
	public UILabel		_lbShipType;
	public UILabel		_lbShipProp1;
	public UILabel		_lbShipProp2;
	public UILabel		_lbShipProp3;
	
	public Transform	_shipProp1;
	public Transform	_shipProp2;
	public Transform	_shipProp3;
	
	public UILabel		_lbNickName;
	public UISprite		_playerImg;
	public UILabel		_lbPlayerLv;
	public GameObject	_btFriend;
	
	public GameObject	_medalsRoot;
	public GameObject	_medalsTable;
	
	public UISprite		_background;
	public UISprite 	_ready;
	
	/// <summary>
	/// Server data for the player on this card. It must be set before ShowInfo or ShowMedals,
	/// because the tween callbacks read it.
	/// </summary>
	public sProt5890Item		_cardInfo;
	CardState			_cardState;
	
	// Use this for initialization
	void Start () 
	{	
	}
	
	/// <summary>
	/// Back face with no content: hides both content roots and makes the ready mark invisible, with
	/// no tween.
	/// </summary>
	public void ShowDark()
	{
		_shipRoot.SetActiveRecursively(false);
		_medalsRoot.SetActiveRecursively(false);
			
		_background.spriteName = SPRITE_DARK;
		_ready.alpha = 0f;
		
		_cardState = CardState.Dark;
	}
	
	/// <summary>
	/// Lit back face: shows the ready sprite and plays its own TweenScale forward, separate from
	/// the card's flip tween.
	/// </summary>
	public void ShowLight()
	{
		_shipRoot.SetActiveRecursively(false);
		_medalsRoot.SetActiveRecursively(false);
			
		_background.spriteName = SPRITE_LIGHT;
		_ready.spriteName = Game.GetSpriteName("ConfirmReady");
		_ready.alpha = 1f;
		
		_ready.GetComponent<TweenScale>().Play(true);

		_cardState = CardState.LightUp;
	}
	
	public void ShowInfo()
	{
		// The state is set here, before the tween ends, so a second call during the shrink is
		// ignored.
		if (_cardState != CardState.Info)
		{
			_cardState = CardState.Info;
			Tween(true, "OnInfoShow");
		}
	}
	
	/// <summary>
	/// Runs as the flip tween's finish callback, when the card is fully shrunk. It swaps in the
	/// info face and then grows the card back.
	/// </summary>
	void OnInfoShow()
	{
		_shipRoot.SetActiveRecursively(true);
		_medalsRoot.SetActiveRecursively(false);
			
		_background.spriteName = SPRITE_FRONT;
		_ready.alpha = 0f;
		
		// Ship data is looked up by _cardInfo._armId. The icon and frame sprite names are built by
		// appending the model id and the quality type.
		sProt5109List ship = Game.getGame().getShipInfo(_cardInfo._armId);
		_lbShipName.text = ship._shipName;
		_shipImg.spriteName = "ship_icon_" + ship._shipModelId;
		_shipBorder.spriteName = "quality_frame_" + ship._shipQualityType;
		_lbShipType.text = Game.GetShipTwoType(ship._shipTwoType);
		
		// 属性条
		_lbShipProp1.text = ship._propertyName;
		_lbShipProp2.text = ship._propertyName1;
		_lbShipProp3.text = ship._propertyName2;
		
		// Each bar's X scale is 2.21 times its property value, so a value of 0.5 gives 1.105. Y
		// and Z for all three bars are taken from the first bar's scale.
		float maxScaleX = 2.21f;
		Vector3 scale =_shipProp1.localScale;
		
		scale.x = maxScaleX * ship._propertyVale;
		_shipProp1.localScale = scale;
		
		scale.x = maxScaleX * ship._propertyVale1;
		_shipProp2.localScale = scale;
		
		scale.x = maxScaleX * ship._propertyVale2;
		_shipProp3.localScale = scale;
		
		// 选中的勋章
		if (_cardInfo._defaultMedalId != -1)
		{
			_medalIcon.spriteName = "medal_icon_" + _cardInfo._defaultMedalId;
			_medalIcon.alpha = 1f;
		}
		else
		{
			_medalIcon.alpha = 0f;
		}
		
		_playerImg.spriteName = "Head" + _cardInfo._avatar;
		_lbNickName.text = _cardInfo._nickName;
		_lbPlayerLv.text = _cardInfo._level.ToString();
		
		// Friends get no button at all. For anyone else, a click on the button is routed to
		// OnAddFriend on this card.
		if (Game.getGame()._wsPlayerInfo.IsMyFriend(_cardInfo._playerId))
		{
			// 已是友人
			Destroy(_btFriend);
		}
		else
		{
			UIButtonMessage message = _btFriend.AddComponent<UIButtonMessage>();
			message.trigger = UIButtonMessage.Trigger.OnClick;
			message.target = this.gameObject;
			message.functionName = "OnAddFriend";
		}
		
		// An empty callback name, so growing back does not call a handler again.
		Tween(false, string.Empty);
	}
	
	public void ShowMedals()
	{
		if (_cardState != CardState.Medals)
		{
			_cardState = CardState.Medals;
			Tween(true, "OnMedalsShow");
		}
	}
	
	/// <summary>
	/// Finish callback for the medal flip. It rebuilds the medal table from _cardInfo._medalList on
	/// every call.
	/// </summary>
	void OnMedalsShow()
	{
		_shipRoot.SetActiveRecursively(false);
		_medalsRoot.SetActiveRecursively(true);
			
		_background.spriteName = SPRITE_FRONT;
		_ready.alpha = 0f;
		
		// 清空
		foreach (Transform child in _medalsTable.transform)
		{
			Destroy(child.gameObject);
		}
		// Destroy only takes effect at the end of the frame. Detaching the children right away
		// keeps the old items out of the table's Reposition below.
		_medalsTable.transform.DetachChildren();
		
		// 刷新
		GameObject prefabMedalItem = (GameObject)Resources.Load("Prefabs/ConfirmVSMedal");
		foreach(sProt5890Medal medal in _cardInfo._medalList)
		{
			GameObject	ui = NGUITools.AddChild(_medalsTable, prefabMedalItem);
			MedalListItem medalItem = ui.GetComponent<MedalListItem>();
			medalItem.Init(medal._medalId);
			
			ui.name = medal._givingTime.ToString();
		}
		
		_medalsTable.GetComponent<UITable>().Reposition();
		
		Tween(false, string.Empty);
	}
	
	void OnAddFriend()
	{
		Game.getGame().addRelationShipForId(_cardInfo._playerId, 1);
		StartCoroutine(CheckFriendOk());
	}
	
	/// <summary>
	/// Hides the button while the friend request is pending. After 5 seconds it removes the button
	/// if the player is now a friend, or shows it again so the player can retry.
	/// </summary>
	IEnumerator CheckFriendOk()
	{
		_btFriend.SetActiveRecursively(false);
		yield return new WaitForSeconds(5f);
		
		if (Game.getGame()._wsPlayerInfo.IsMyFriend(_cardInfo._playerId))
		{
			// 已是友人
			Destroy(_btFriend);
		}
		else
		{
			_btFriend.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Plays the card's TweenScale forward when zoomOut is true and in reverse when it is false.
	/// callWhenFinish names a method on this object that the tween calls when it finishes.
	/// </summary>
	void Tween(bool zoomOut, string callWhenFinish)
	{
		TweenScale tween = this.GetComponent<TweenScale>();
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = callWhenFinish;
		tween.Play(zoomOut);
	}
}
