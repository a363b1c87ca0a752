/*
 * Drives the ship room screen, where the player browses ships, buys new ones and picks which owned
 * ship to drive. InitShipRoom reads the store data and the player's fleet, builds
 * _shipItemInfoList for the current tab, and feeds it to the ship table through the
 * OWTableViewDelegate methods. The selected id (_curChooseShipId) drives a staggered
 * frame-by-frame refresh of the name, sliders, buy button, skills, 3D model and medal list. Buying
 * goes BuyShip, then a confirm dialog, then WSMessageBoxCallback, then send6004. The server reply
 * arrives in callBack6004, and callBack5204 rebuilds the list. The tab, the selected id and the
 * forced-centering id are shared state that every refresh path reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Acts as the delegate for both _shipListTable and _medalListTable, so each delegate method checks
/// which UITable is asking.
/// </summary>
public class ShipRoom : MonoBehaviour ,OWTableViewDelegate{

	// Dync Buttons
	public UIDynButtonsController _dynButtonsController;
	//for UITable Groups
	public UITabGroupController	_tabGroupController;
	//ShipNameLable
	public UILabel _shipName;
	/// <summary>
	/// Shows the ship's second type text as returned by Game.GetShipTwoType.
	/// </summary>
	public UILabel _shipTypeName;
	/// <summary>
	/// Shows the promotion badge for unowned ships and is hidden for owned ones.
	/// </summary>
	public UISprite _shipBuyType;
	//Sliders
	public GameObject _sliderRed;
	public GameObject _sliderBlue;
	public GameObject _sliderGreen;
	//ShipListTable
	public OWTableView _shipListTable;
	/// <summary>
	/// Lists the medals of the selected ship, and only has cells when that ship is owned.
	/// </summary>
	public OWTableView _medalListTable;
	public UICenterOnChild _centerOnChild;

	/// <summary>
	/// Serves as the drive/buy button. Its sprite, label and BoxCollider are all rewritten by
	/// UpdateUseButton.
	/// </summary>
	public GameObject _useButton;
	/// <summary>
	/// The money and diamond sprite/label pairs show the price for each currency the store item
	/// accepts.
	/// </summary>
	public GameObject _moneySprite;
	public UILabel _moneyLabel;
	public GameObject _dimondSprite;
	public UILabel _dimondLabel;
	/// <summary>
	/// Popup that shows a skill description while a skill button is held.
	/// </summary>
	public GameObject _describePanel;

	public GameObject _NGUI_Pater;
	/// <summary>
	/// Only one of the two sea objects survives InitSea, chosen by device performance.
	/// </summary>
	public GameObject _detailSea;
	public GameObject _simpleSea;

	// Ship Model
	public GameObject _shipMondelPater;
	/// <summary>
	/// Holds the currently instantiated model, destroyed before a new one is made or when the info
	/// is cleared.
	/// </summary>
	private GameObject _shipModel;

	/// <summary>
	/// Holds the rows for the current tab, rebuilt in place by UpdateShipRoomItemList. Table cell
	/// indexes map directly to positions in this list.
	/// </summary>
	private List<ShipRoomItem> _shipItemInfoList;
	/// <summary>
	/// Caches the row for _curChooseShipId. It is used by send6004, BuyShip, the info button and
	/// the medal table, and is null when nothing is selected.
	/// </summary>
	private ShipRoomItem _curShipRoomItem;

	/// <summary>
	/// Store listing read from Game.info6003. Null or a null _goods list yields no store rows.
	/// </summary>
	private sProt6003 _shipStoreData = null;

	private ShipRoomTabType _curTab = ShipRoomTabType.SHIPROOM_TABTYPE_ALL;

	/// <summary>
	/// Id of the selected ship. It starts at -1 and is set to 0 by ClearShipInfo; anything at or
	/// below zero counts as "no selection" for skills and the info button.
	/// </summary>
	private int _curChooseShipId = -1;

	/// <summary>
	/// Ship to center on after loading, copied from Game.ForcePositionShipId. It is reset to -1
	/// once CenterOnChindRecenter has used it.
	/// </summary>
	private int _forcePositionShipId = -1;    
    /// <summary>
    /// Transform of the forced ship's cell, captured in configCellAtIndex while the table builds
    /// its cells.
    /// </summary>
    private Transform _forcePositonShipTransform = null;

	//Prefabs
	private GameObject _shipInforPrefab = null;
	private GameObject _shipInforViewPrefab = null;
	private GameObject _describePanelPrefab = null;
	private GameObject _medalCellPrefab = null;

	/// <summary>
	/// Destroys one of the two seas first, then starts setup behind a waiting dialog.
	/// </summary>
	void Start () 
	{
		InitSea();
		
		WSLoadWaiting.DoModal(-1);
		// StartCoroutine runs InitShipRoom only up to its first yield, so Close on the next line
		// runs right away. The rest of the setup resumes on the next frame.
		StartCoroutine(InitShipRoom());
		WSLoadWaiting.Close();
	}

	IEnumerator InitShipRoom()
	{		
		// Yielding a plain value makes Unity wait one frame before resuming.
		yield return -1;

		//Prefabs
		_shipInforPrefab = (GameObject)Resources.Load("UI/UIPlayinfoPanel/ShipInfor");
		_medalCellPrefab = (GameObject)Resources.Load("UI/TableViewCells/MedalCell");
		_shipInforViewPrefab = (GameObject)Resources.Load("UI/Views/ShipInforView");
		_describePanelPrefab = (GameObject)Resources.Load("UI/DescribePanel");

		//Ship Store
		_shipStoreData = Game.getGame().info6003;

		//init param
		_forcePositonShipTransform = null;
        Debug.Log("forcePositonShipId =="+Game.getGame().getShipInfoBase(Game.getGame().ForcePositionShipId)._shipName);
		// A positive forced id selects that ship. Its tab depends on ownership: an unowned ship
		// only appears on tabs built from store rows, so the ALL tab is used; an owned one opens
		// on OWN.
		if(Game.getGame().ForcePositionShipId > 0)
		{
			_forcePositionShipId = Game.getGame().ForcePositionShipId;
			_curChooseShipId = _forcePositionShipId; 
			
			WSShipInfo ownedShip = Game.getGame()._wsPlayerInfo.GetShipInfo(_forcePositionShipId);
			
			if( ownedShip == null)
				_curTab = ShipRoomTabType.SHIPROOM_TABTYPE_ALL;
			else
				_curTab = ShipRoomTabType.SHIPROOM_TABTYPE_OWN;
		}else
		{
			// Without a forced ship, the room opens on the OWN tab with the ship the game marks as
			// currently driven.
			_curChooseShipId = Game.getGame().CurChooseShipId;
			_curTab = ShipRoomTabType.SHIPROOM_TABTYPE_OWN;
		}

		// The list must exist before GetShipRoomItem and before the table reloads, because both
		// read _shipItemInfoList.
		UpdateShipRoomItemList();

		_curShipRoomItem = GetShipRoomItem(_curChooseShipId);

		//init
		InitTabGroup();

        StartCoroutine(UpdateCurShipInfo());
		
		_shipListTable.setDelegate(this);
		// Reloading builds the cells through configCellAtIndex. That is where
		// _forcePositonShipTransform is captured for the recentering below.
		_shipListTable.reloadData();
		
		StartCoroutine(CenterOnChindRecenter());

		NGUITools.SetActive(_describePanel,false);
    }

	/// <summary>
	/// Waits two frames, then recenters the ship list. An empty list clears the ship info. A
	/// pending forced id centers on the captured cell and then clears the id both here and in Game,
	/// so later reloads do not jump back to it.
	/// </summary>
	IEnumerator CenterOnChindRecenter()
    {
		yield return -1;
		yield return -1;
		if( _shipItemInfoList.Count <= 0)
		{
			ClearShipInfo();
			_centerOnChild.Recenter(null);
		}else if( _forcePositionShipId > 0)
		{
			_centerOnChild.Recenter(_forcePositonShipTransform);
			_forcePositionShipId = -1;
			Game.getGame().ForcePositionShipId = -1;
		}else
		{
			_centerOnChild.Recenter(null);
		}
	}


	/// <summary>
	/// Message handlers are registered per message id while the component is enabled. OnDisable
	/// removes the same three pairs.
	/// </summary>
	void OnEnable()
	{
		Game.getGame().setDelegate(5204, callBack5204);
		Game.getGame().setDelegate(6003, callBack6003);
		Game.getGame().setDelegate(6004, callBack6004);
	}

	void OnDisable()
	{
		Game.getGame().cancelDelegate(5204, callBack5204);
		Game.getGame().cancelDelegate(6003, callBack6003);
		Game.getGame().cancelDelegate(6004, callBack6004);
	}

	void callBack6003()
	{
	}

	/// <summary>
	/// Rebuilds the current tab's rows and the table, then recenters two frames later.
	/// </summary>
	void callBack5204()
	{
		UpdateShipRoomItemList();
		_shipListTable.setDelegate(this);
		_shipListTable.reloadData();
		
		StartCoroutine(CenterOnChindRecenter());
	}

	/// <summary>
	/// Reply to the purchase request sent by send6004. It closes the waiting dialog opened there,
	/// shows the server's message, and asks Game to refresh user info and docks.
	/// </summary>
	void callBack6004()
	{
		WSLoadWaiting.Close();

		WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Game.getGame()
		                     .info6004._message, Localization.instance.Get("Sure"), null, false);
		Game.getGame().updateUserInformation();
		Game.getGame().updateDocks();
	}

	/// <summary>
	/// Rebuilds _shipItemInfoList in place for _curTab. OWN lists the player's ships, each paired
	/// with its store row or null. UNOWN lists store rows the player does not own. SALE keeps only
	/// the UNOWN rows whose _promotions is 1 or 3. ALL lists every store row, then appends owned
	/// ships absent from the store.
	/// </summary>
	void UpdateShipRoomItemList()
	{
		if(_shipItemInfoList == null)
		{
			_shipItemInfoList = new List<ShipRoomItem>();
		}else
		{
			_shipItemInfoList.Clear();
		}
			
		switch(_curTab)
		{
		case ShipRoomTabType.SHIPROOM_TABTYPE_OWN:
			foreach(WSShipInfo shipInfo in Game.getGame()._wsPlayerInfo._shipList)
			{
				ShipRoomItem shipItemInfo = new ShipRoomItem();
				shipItemInfo._shipId = shipInfo._shipId;
				shipItemInfo._own = true;
				shipItemInfo._shipBaseInfo  = shipInfo._shipInfoBase;
				shipItemInfo._storeShipInfo = GetShipInfoInStore(shipInfo._shipId);
				
				_shipItemInfoList.Add(shipItemInfo);
			}
			break;
		case ShipRoomTabType.SHIPROOM_TABTYPE_UNOWN:
			if(_shipStoreData != null && _shipStoreData._goods != null)
			{
				foreach(sProt6003Item shipInfo in _shipStoreData._goods)
				{
					// A ship counts as owned when the player's info returns a record for its id.
					// Owned ships are skipped on this tab.
					if(Game.getGame()._wsPlayerInfo.GetShipInfo(shipInfo._shipId) == null)
					{
						ShipRoomItem shipItemInfo = new ShipRoomItem();
						shipItemInfo._shipId = shipInfo._shipId;
						shipItemInfo._own = false;
						shipItemInfo._shipBaseInfo = Game.getGame().getShipInfoBase(shipInfo._shipId);
						shipItemInfo._storeShipInfo  = shipInfo;
						
						_shipItemInfoList.Add(shipItemInfo);
					}
				}
			}
			break;
		case ShipRoomTabType.SHIPROOM_TABTYPE_SALE:
			if(_shipStoreData != null && _shipStoreData._goods != null)
			{
				foreach(sProt6003Item shipInfo in _shipStoreData._goods)
				{
					if(Game.getGame()._wsPlayerInfo.GetShipInfo(shipInfo._shipId) == null)
					{
						if(shipInfo._promotions == 1 || shipInfo._promotions == 3)
						{
							ShipRoomItem shipItemInfo = new ShipRoomItem();
							shipItemInfo._shipId = shipInfo._shipId;
							shipItemInfo._own = false;
							shipItemInfo._shipBaseInfo = Game.getGame().getShipInfoBase(shipInfo._shipId);
							shipItemInfo._storeShipInfo  = shipInfo;
							
							_shipItemInfoList.Add(shipItemInfo);
						}
					}
				}
			}
			break;
		// Example: the store has ships 101 and 102 and the player owns 102 and 205. The list
		// becomes 101 (unowned), 102 (owned, with its store row) and 205 (owned, null store row).
		case ShipRoomTabType.SHIPROOM_TABTYPE_ALL:
			if(_shipStoreData != null && _shipStoreData._goods != null)
			{
				foreach(sProt6003Item shipInfo in _shipStoreData._goods)
				{
					WSShipInfo ownedShip = Game.getGame()._wsPlayerInfo.GetShipInfo(shipInfo._shipId);
					
					ShipRoomItem shipItemInfo = new ShipRoomItem();
					shipItemInfo._shipId = shipInfo._shipId;
					shipItemInfo._storeShipInfo  = shipInfo;
					
					if( ownedShip == null)
					{
						shipItemInfo._own = false;
						shipItemInfo._shipBaseInfo = Game.getGame().getShipInfoBase(shipInfo._shipId);
					}else
					{
						shipItemInfo._own = true;
						// An owned ship takes its base info from the player's record rather than
						// from Game.getShipInfoBase.
						shipItemInfo._shipBaseInfo  = ownedShip._shipInfoBase;						
					}

					_shipItemInfoList.Add(shipItemInfo);
				}
			}
			
			foreach(WSShipInfo shipInfo in Game.getGame()._wsPlayerInfo._shipList)
			{
				// Appending only ships missing from the store keeps a ship owned and for sale from
				// appearing twice.
				if(!CheckHaveShipInStore(shipInfo._shipId))
				{
					ShipRoomItem shipItemInfo = new ShipRoomItem();
					shipItemInfo._shipId = shipInfo._shipId;
					shipItemInfo._own = true;
                    shipItemInfo._shipBaseInfo = shipInfo._shipInfoBase;
					shipItemInfo._storeShipInfo = null;
					
					_shipItemInfoList.Add(shipItemInfo);
				}
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Called while a skill button is held. Its id is the skill id string set in
	/// UpdateCurShipSKills, and the description panel shows that skill's _skillDes2.
	/// </summary>
	private void DynButtonsCallbackPress(string id)
	{
		NGUITools.SetActive(_describePanel,true);

		// int.Parse throws on a non-numeric id. Ids come from UpdateCurShipSKills, which always
		// writes a skill id.
		int chooseID = int.Parse(id);
		sProt5110SkillItem skillItem = Game.getGame().getSkillInfo(chooseID);
		
		if(skillItem != null)
		{
			UILabel label = _describePanel.GetComponentInChildren<UILabel>();
			if(label != null)
			{
				label.text = skillItem._skillDes2;
			}
		}
	}
	
	private void DynButtonsCallbackRelease(string id)
	{	
		NGUITools.SetActive(_describePanel,false);
	}

	private void MedalCallbackPress(string id)
	{
	}
	
	private void MedalCallbackRelease(string id)
	{
	}

	/// <summary>
	/// Builds one tab per enum value below SHIPROOM_TABTYPE_COUNT. Each tab id is the enum's
	/// integer as a string, which TabGroupCallback parses back, and the tab equal to _curTab starts
	/// selected.
	/// </summary>
	private void InitTabGroup()
	{
		int tabCount = (int)ShipRoomTabType.SHIPROOM_TABTYPE_COUNT;
		UITabGroupItem[] UITabGroupItems = new UITabGroupItem[tabCount];
		
		for(int i = 0;i < tabCount;i++)
		{
			UITabGroupItem Item = new UITabGroupItem();
			Item._id = i.ToString();
			switch((ShipRoomTabType)i)
			{
			case ShipRoomTabType.SHIPROOM_TABTYPE_OWN:
				Item._name = Localization.instance.Get("ShipRoom_Tab_Own");
				break;
			case ShipRoomTabType.SHIPROOM_TABTYPE_UNOWN:
				Item._name = Localization.instance.Get("ShipRoom_Tab_Unown");
				break;
			case ShipRoomTabType.SHIPROOM_TABTYPE_SALE:
				Item._name = Localization.instance.Get("ShipRoom_Tab_Sale");
				break;
			case ShipRoomTabType.SHIPROOM_TABTYPE_ALL:
				Item._name = Localization.instance.Get("ShipRoom_Tab_All");
				break;
			}
			
			if((int)_curTab == i)
			{
				Item._isChoosed = true;
			}else
			{
				Item._isChoosed = false;
			}
			
			UITabGroupItems[i] = Item;
		}
		//Tab callback
		_tabGroupController.Init(UITabGroupItems, TabGroupCallback);
	}
	
	/// <summary>
	/// Pressing the already active tab does nothing. Otherwise the tab's rows are rebuilt and the
	/// table recenters. The selected id is left as it was.
	/// </summary>
	private void TabGroupCallback(string id)
	{
		int chooseID = int.Parse(id);
		if(chooseID == (int)_curTab)
		{
			return;
		}
		
		_curTab = (ShipRoomTabType)chooseID;
		UpdateShipRoomItemList();
		_shipListTable.reloadData();
		
		StartCoroutine(CenterOnChindRecenter());
	}

	/// <summary>
	/// Refreshes the panel for _curChooseShipId. Text and sliders update at once, while the button,
	/// skills, model and medals each wait one or more frames, so the work is spread over several
	/// frames. A missing row clears the panel instead.
	/// </summary>
	IEnumerator UpdateCurShipInfo()
	{
		ShipRoomItem item = GetShipRoomItem(_curChooseShipId);
		if(item == null)
		{
			ClearShipInfo();
			yield break;
		}

		//Update base info
		_shipName.text = item._shipBaseInfo._shipName;
		_shipTypeName.text = Game.GetShipTwoType(item._shipBaseInfo._shipTwoType);

		if(!NGUITools.GetActive(_sliderRed))
		{
			NGUITools.SetActive(_sliderRed, true);
		}

		UISlider slider = _sliderRed.GetComponent<UISlider>();
		UILabel label = _sliderRed.GetComponentInChildren<UILabel>();
		if(slider != null)
		{
			// Property values are scaled by 100 into the slider's 0 to 1 range; for example, 75
			// gives 0.75.
			slider.sliderValue = item._shipBaseInfo._propertyVale / 100.0f;
		}
		if(label != null)
		{
			label.text = item._shipBaseInfo._propertyName;
		}

		if(!NGUITools.GetActive(_sliderBlue))
		{
			NGUITools.SetActive(_sliderBlue, true);
		}
	
		slider = _sliderBlue.GetComponent<UISlider>();
		label = _sliderBlue.GetComponentInChildren<UILabel>();
		if(slider != null)
		{
			slider.sliderValue = item._shipBaseInfo._propertyVale1 / 100.0f;
		}
		if(label != null)
		{
			label.text = item._shipBaseInfo._propertyName1;
		}	
		
		if(!NGUITools.GetActive(_sliderGreen))
		{
			NGUITools.SetActive(_sliderGreen, true);
		}
	
		slider = _sliderGreen.GetComponent<UISlider>();
		label = _sliderGreen.GetComponentInChildren<UILabel>();
		if(slider != null)
		{
			slider.sliderValue = item._shipBaseInfo._propertyVale2 / 100.0f;
		}
		if(label != null)
		{
			label.text = item._shipBaseInfo._propertyName2;
		}
		
		if(item._own)
		{
			NGUITools.SetActive(_shipBuyType.gameObject, false);
		}else
		{
			NGUITools.SetActive(_shipBuyType.gameObject, true);
			// A _promotions value of 1 or 3 shows the big over-price badge and 2 shows the hot
			// badge. Any other value hides the badge even for an unowned ship.
			if(item._storeShipInfo._promotions == 1 || item._storeShipInfo._promotions == 3)
			{
				_shipBuyType.spriteName = Game.GetSpriteName("Sell_OverPriceBig");
			}else if(item._storeShipInfo._promotions == 2)
			{
				_shipBuyType.spriteName = Game.GetSpriteName("Sell_HotBig");
			}else
			{
				NGUITools.SetActive(_shipBuyType.gameObject, false);
			}
		}
		
		yield return -1;
		UpdateUseButton();
		yield return -1;
		UpdateCurShipSKills();
		
		// Any non-special yield value, -2 included, waits exactly one frame.
		yield return -2;
		UpdateShipModel();
		
		yield return -1;
		UpdateShipMedal();
	}

	/// <summary>
	/// Sets the button for the selected row. The driven ship gets a grey "driving" label with its
	/// collider disabled so it cannot be pressed. Other owned ships get "drive". Unowned ships get
	/// "buy" plus prices chosen by _sellType: 0 shows money, 1 diamonds, 2 both.
	/// </summary>
	private void UpdateUseButton()
	{
		ShipRoomItem item = GetShipRoomItem(_curChooseShipId);
		
		if(item == null)
		{
			ClearShipInfo();
			return;
		}
		
		if(!NGUITools.GetActive(_useButton))
		{
			NGUITools.SetActive(_useButton, true);
		}
		
		UISprite buttonSprite = _useButton.GetComponentInChildren<UISprite>();
		UILabel buttonLabel = _useButton.GetComponentInChildren<UILabel>();
		BoxCollider btCollider = _useButton.GetComponent<BoxCollider>();
		// The collider is re-enabled on every call so a ship that stops being the driven one
		// becomes pressable again.
		if(btCollider != null)
			btCollider.enabled = true;

		if(item._own)
		{
			NGUITools.SetActive(_moneySprite.gameObject,false);
			NGUITools.SetActive(_dimondSprite.gameObject,false);
			
			if(Game.getGame().CurChooseShipId == _curChooseShipId)
			{
				if(buttonLabel != null)
				{
					buttonLabel.text = Localization.instance.Get("ShipRoom_Driveing");
				}
				if(buttonSprite != null)
				{
					buttonSprite.spriteName ="Button_PopupGrey";
				}

				if(btCollider != null)
					btCollider.enabled = false;
			}else
			{
				if(buttonLabel != null)
				{
					buttonLabel.text = Localization.instance.Get("ShipRoom_Drive");
				}
				if(buttonSprite != null)
				{
					buttonSprite.spriteName = "Button_Popup1";
				}
			}
		}else
		{
			if(buttonLabel != null)
			{
				buttonLabel.text = Localization.instance.Get("ShipInf_Buy");
			}
			if(buttonSprite != null)
			{
				buttonSprite.spriteName = "Button_PopupChoose1";
			}
			
			if(item._storeShipInfo._sellType == 0)
			{
				NGUITools.SetActive(_moneySprite.gameObject,true);
				NGUITools.SetActive(_dimondSprite.gameObject,false);
				
				// The discounted price replaces the normal one only when _promotions is 1 or 3;
				// BuyShip and WSMessageBoxCallback apply the same rule, so the shown and charged
				// prices match.
				int shipMoney = item._storeShipInfo._moneyPrice;
				
				if(item._storeShipInfo._promotions == 1 || item._storeShipInfo._promotions == 3)
				{
					shipMoney = item._storeShipInfo._overMoneyPrice;
				}
				
				_moneyLabel.text = ": " + shipMoney;
				
			}else if(item._storeShipInfo._sellType == 1)
			{
				NGUITools.SetActive(_moneySprite.gameObject,false);
				NGUITools.SetActive(_dimondSprite.gameObject,true);
				
				int shipDimond = item._storeShipInfo._diamondPrice;
				
				if(item._storeShipInfo._promotions == 1 || item._storeShipInfo._promotions == 3)
				{
					shipDimond = item._storeShipInfo._overDiamondPrice;
				}
				
				_dimondLabel.text = ": " + shipDimond;
			}else if(item._storeShipInfo._sellType == 2)
			{
				NGUITools.SetActive(_moneySprite.gameObject,true);
				NGUITools.SetActive(_dimondSprite.gameObject,true);
				
				int shipDimond = item._storeShipInfo._diamondPrice;
				int shipMoney  = item._storeShipInfo._moneyPrice;
				
				if(item._storeShipInfo._promotions == 1 || item._storeShipInfo._promotions == 3)
				{
					shipDimond = item._storeShipInfo._overDiamondPrice;
					shipMoney  = item._storeShipInfo._overMoneyPrice;
				}
				
				_dimondLabel.text = ": " + shipDimond;
				_moneyLabel.text = ": " + shipMoney;
			}
		}
	}
	
	/// <summary>
	/// Shows one button per skill of the selected ship whose _specialType is 1. The button id is
	/// the skill id and its sprite name is built from the skill image id. A selection of zero or
	/// below leaves the existing buttons untouched.
	/// </summary>
	private void UpdateCurShipSKills()
	{
		//获取当前舰船的技能列表
		if(_curChooseShipId <= 0)
			return;
		List<int> shipSkillIdList = Game.getGame().getShipSkillList(_curChooseShipId);
		
		//选出所有常显的技能
		List<sProt5110SkillItem> alwaysShowSkillItems = new List<sProt5110SkillItem>();
		foreach(int skillId in shipSkillIdList)
		{
			sProt5110SkillItem skillItem = Game.getGame().getSkillInfo(skillId);
			if(skillItem._specialType == 1)
			{
				alwaysShowSkillItems.Add(skillItem);
			}
		}
		
		int itemCount = alwaysShowSkillItems.Count;
		UIDynButtonsItem[] dynButtonItems = new UIDynButtonsItem[itemCount];
		
		// build the UIDynButtonsItems
		int index = 0;
		foreach(sProt5110SkillItem skillItem in alwaysShowSkillItems){
			UIDynButtonsItem Item = new UIDynButtonsItem();
			Item._id = skillItem._skillId.ToString();
			Item._name = "SkillSign_"+skillItem._skillImageId;
			
			dynButtonItems[index] = Item;
			
			index++;
		}

		_dynButtonsController.UpdateView(dynButtonItems, DynButtonsCallbackPress,DynButtonsCallbackRelease);
	}

	/// <summary>
	/// Replaces the displayed 3D model. The old model is destroyed first, so a missing row leaves
	/// no model at all.
	/// </summary>
	private void UpdateShipModel()
	{
		ShipRoomItem item = GetShipRoomItem(_curChooseShipId);
		
		if(_shipModel != null)
		{
			GameObject.Destroy(_shipModel);
		}
		
		if(item == null)
		{
			return;
		}
		GameObject go = null;
		
		// Warships and submarines load a prefab named by type plus _shipModelId, falling back to a
		// fixed default of their type if that prefab does not exist. Other types always use the
		// submarine default.
		switch((enumShipType)item._shipBaseInfo._shipType)
		{
		case enumShipType.SHIPTYPE_WARSHIP:
		{
			go = (GameObject)Resources.Load("Ships/UserInforModel/WarShip"+
			                                item._shipBaseInfo._shipModelId);
			if(go == null)
			{
				go = (GameObject)Resources.Load("Ships/UserInforModel/WarShip201");
			}
		}
			break;
		case enumShipType.SHIPTYPE_SUBMARINE:
		{
			go = (GameObject)Resources.Load("Ships/UserInforModel/Submarine"+
			                                item._shipBaseInfo._shipModelId);
			if(go == null)
			{
				go = (GameObject)Resources.Load("Ships/UserInforModel/Submarine301");
			}
		}
			break;
		default:
		{
			go = (GameObject)Resources.Load("Ships/UserInforModel/Submarine301");
		}
			break;
		}
		
		// The model is created at the world origin with the holder's local rotation and then
		// parented to the holder.
		_shipModel = (GameObject)Instantiate(go, new Vector3(0f,0f,0f), _shipMondelPater.transform.localRotation);
		if(_shipModel != null)
		{
			_shipModel.transform.parent = _shipMondelPater.transform;
		}
	}

	//更新勋章列表
	private void UpdateShipMedal()
	{
		_medalListTable.setDelegate(this);
		_medalListTable.reloadData();
	}
	
	/// <summary>
	/// Resets the panel to an empty state. It sets the selection to 0, so skill refresh and the
	/// info button do nothing until another ship is chosen.
	/// </summary>
	private void ClearShipInfo()
	{
		_moneyLabel.text = string.Empty;
		_dimondLabel.text = string.Empty;
		_curChooseShipId = 0;
		_curShipRoomItem = null;
		
		//Update base info
		_shipName.text = "--";
		_shipTypeName.text = "--";
		
		NGUITools.SetActive(_useButton, false);
		NGUITools.SetActive(_shipBuyType.gameObject, false);
		NGUITools.SetActive(_sliderRed, false);
		NGUITools.SetActive(_sliderBlue, false);
		NGUITools.SetActive(_sliderGreen, false);
		
		if(_shipModel != null)
		{
			GameObject.Destroy(_shipModel);
		}
	}

	/// <summary>
	/// Linear search over the current tab's rows that returns the first row with the id, or null. A
	/// ship not on the current tab is therefore not found.
	/// </summary>
	private ShipRoomItem GetShipRoomItem(int shipId)
	{
		foreach(ShipRoomItem item in _shipItemInfoList)
		{
			if(item._shipId == shipId)
				return item;
		}
		return null;
	}

	/// <summary>
	/// Returns false when there is no store data, so on the ALL tab every owned ship is then
	/// appended.
	/// </summary>
	private bool CheckHaveShipInStore(int shipId)
	{
		if(_shipStoreData == null || _shipStoreData._goods == null)
			return false;
		
		foreach(sProt6003Item item in _shipStoreData._goods)
		{
			if(item._shipId == shipId)
			{
				return true;
			}
		}
		return false;
	}
	
	private sProt6003Item GetShipInfoInStore(int shipId)
	{
		if(_shipStoreData == null || _shipStoreData._goods == null)
			return null;
		
		foreach(sProt6003Item item in _shipStoreData._goods)
		{
			if(item._shipId == shipId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Sends the purchase request for the cached row's store item with the chosen currency (0
	/// money, 1 diamond, as passed by WSMessageBoxCallback). The waiting dialog opened here stays
	/// until callBack6004 closes it.
	/// </summary>
	private void send6004(int sellType)
	{
		if(_curShipRoomItem == null)
			return;
		
		WSLoadWaiting.DoModal(-1);

		JSONObject shipItem = new JSONObject(JSONObject.Type.OBJECT);
		shipItem.AddField("cmd",6004);
		shipItem.AddField("goodsId",_curShipRoomItem._storeShipInfo._goodsId);
		shipItem.AddField("sellType",sellType);

		Game.getGame().getRequest().SendGet(shipItem, null);
	}
	
	#region BT Callback
	/// <summary>
	/// Records why the user info screen is opened before loading that scene.
	/// </summary>
	private void BackButtonCallBack()
	{
		WSLoadWaiting.DoModal(-1);
		Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_SHIPROOM_BACK;
		Application.LoadLevel("ScreenUserInfo");
	}

	/// <summary>
	/// For an owned ship that is not yet driven, it makes that ship the game's driven ship and
	/// redraws the button, which then shows the disabled driving state. For an unowned ship, it
	/// starts the purchase.
	/// </summary>
	private void UseButtonCallBack()
	{
		ShipRoomItem item = GetShipRoomItem(_curChooseShipId);
		if(item != null)
		{
			if(item._own)
			{
				if(item._shipId != Game.getGame().CurChooseShipId)
				{
					Game.getGame().CurChooseShipId = _curChooseShipId;
					UpdateUseButton();
				}
			}else
			{
				BuyShip();
			}
		}
	}

	/// <summary>
	/// Opens the detail view under the NGUI parent for the selected ship, passing whether it is
	/// owned.
	/// </summary>
	private void InfoButtonCallBack()
	{
		if(_curChooseShipId <= 0)
			return;
		ShipInforView InforView = NGUITools.AddChild(_NGUI_Pater, _shipInforViewPrefab).GetComponent<ShipInforView>();
		InforView.Init(_curChooseShipId,_curShipRoomItem._own);
	}
	
	/// <summary>
	/// Checks the player level first, then the price for the item's _sellType. Single-currency
	/// items check the balance before asking for confirmation. Items sold for both currencies ask
	/// which currency to use, and the balance is checked in WSMessageBoxCallback once the choice is
	/// known. Each confirm dialog carries a tag that WSMessageBoxCallback switches on.
	/// </summary>
	private void BuyShip()
	{
		if(_curShipRoomItem == null || _curShipRoomItem._storeShipInfo == null)
			return;
		
		//检查等级限制
		if(Game.getGame()._wsPlayerInfo._LV < _curShipRoomItem._storeShipInfo._needLevel)
		{
			WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get
				                     ("shipRoom_BuyShip_NeedLV"), Localization.instance.Get("Sure"), null, false);
			return;
		}
		
		//如果该船可以用2种货币购买,点购买按钮后要弹出选择框让玩家选择使用何种货币
		int shipMoneyDimond = 0;
		
		if(_curShipRoomItem._storeShipInfo._sellType == 0)
		{
			shipMoneyDimond = _curShipRoomItem._storeShipInfo._moneyPrice;
			
			if(_curShipRoomItem._storeShipInfo._promotions == 1 || _curShipRoomItem._storeShipInfo._promotions == 3)
			{
				shipMoneyDimond = _curShipRoomItem._storeShipInfo._overMoneyPrice;
			}
			
			// Example: _moneyPrice 500, _overMoneyPrice 400 and _promotions 3 give a price of 400.
			// A balance of 350 shows the not-enough-money message and no confirm dialog appears.
			if(Game.getGame()._wsPlayerInfo._money < shipMoneyDimond)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance.Get
					                ("ShipStore_NotEnoughMoney"), Localization.instance.Get("Sure"), null, false);
				return;
				
			}else
			{
				WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_Money
				                     ,Localization.instance.Get("Login_1005"), string.Format(Localization.instance
				  	                 .Get("shipRoom_BuyShip_Money"),shipMoneyDimond)
				                     , Localization.instance.Get("Sure"), Localization.instance.Get("Cancel"), false);
			}
			
		}else if(_curShipRoomItem._storeShipInfo._sellType == 1)
		{
			shipMoneyDimond = _curShipRoomItem._storeShipInfo._diamondPrice;
			
			if(_curShipRoomItem._storeShipInfo._promotions == 1 || _curShipRoomItem._storeShipInfo._promotions == 3)
			{
				shipMoneyDimond = _curShipRoomItem._storeShipInfo._overDiamondPrice;
			}
			
			if(Game.getGame()._wsPlayerInfo._diamond < shipMoneyDimond)
			{
				WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance
				                     .Get("ShipStore_NotEnoughDimond"), Localization.instance.Get("Sure"), null, false);
				return;
				
			}else
			{
				WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_Dimond
				                     ,Localization.instance.Get("Login_1005"), String.Format(Localization.instance
				    			     .Get("shipRoom_BuyShip_Dimond"),shipMoneyDimond),
				                     Localization.instance.Get("Sure"), Localization.instance.Get("Cancel"), false);
			}
		}else if(_curShipRoomItem._storeShipInfo._sellType == 2)
		{
			int shipDimond = _curShipRoomItem._storeShipInfo._diamondPrice;
			int shipMoney = _curShipRoomItem._storeShipInfo._moneyPrice;
			
			if(_curShipRoomItem._storeShipInfo._promotions == 1 || _curShipRoomItem._storeShipInfo._promotions == 3)
			{
				shipDimond = _curShipRoomItem._storeShipInfo._overDiamondPrice;
				shipMoney = _curShipRoomItem._storeShipInfo._overMoneyPrice;
			}
			
			// The first button is labelled diamond and the second money. WSMessageBoxCallback maps
			// button index 0 to diamonds and 1 to money.
			WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_MoneyDimond
			                     ,Localization.instance.Get("Login_1005"), String.Format(Localization.instance
			                   .Get("shipRoom_BuyShip_MoneyDimond"),shipMoney, shipDimond), Localization.instance
			                   .Get("ShipRoom_Dimond"), Localization.instance
			                   .Get("ShipRoom_Money"), true);
		}
	}
	#endregion

	/// <summary>
	/// When the given object holds a ship cell whose id differs from the selection, this selects
	/// that ship and refreshes the panel. It does nothing for a null object, a non-ship object or
	/// the same ship.
	/// </summary>
	void OnDragFinished(GameObject go)
	{
		if(go != null)
		{
			UIShipInfor shipInfor = go.GetComponent<UIShipInfor>();
			
			if(shipInfor != null)
			{
				
				if(_curChooseShipId != shipInfor.ShipId())
				{
					_curChooseShipId = shipInfor.ShipId();
					
					_curShipRoomItem = GetShipRoomItem(_curChooseShipId);
					
					StartCoroutine(UpdateCurShipInfo());
				}
			}
		}
	}
	
	//Delegate method
	void OnClickFinished(GameObject go)
	{
		//算出他在CenterOnChild
		_centerOnChild.Recenter(go.transform);
	}
	
	#region Shiplist Delegate
	/// <summary>
	/// For the medal table, the count is zero unless the selected row is owned and the player still
	/// has that ship. For the ship table, it is the row count. Any other table gets zero.
	/// </summary>
	public int numberOfCellInTableView (UITable table)
	{
		if(table == _medalListTable.table)
		{
			if(_curShipRoomItem == null)
				return 0;
			
			if(!_curShipRoomItem._own)
				return 0;
		
			WSShipInfo ownedShip = Game.getGame()._wsPlayerInfo.GetShipInfo(_curShipRoomItem._shipId);
			
			if( ownedShip == null)
				return 0;
			
			return ownedShip._medalList.Count;
		}
		
		if(table == _shipListTable.table)
		{
			return _shipItemInfoList.Count;
		}
		return 0;
	}
	
	/// <summary>
	/// Builds one cell for the given table and index. A ship cell gets an optional promotion sprite
	/// for unowned ships or the current medal icon for owned ones, and it is named "Ship" plus the
	/// id.
	/// </summary>
	public OWTableViewCell configCellAtIndex (UITable table, int index)
	{
		if(table == _shipListTable.table)
		{
			UIShipInfor shipInfor = NGUITools.AddChild(table.gameObject, _shipInforPrefab).GetComponent<UIShipInfor>();
			
			if(index >= _shipItemInfoList.Count)
				return null;
			
			ShipRoomItem item = _shipItemInfoList[index];
			
			string lableText = null;
			string medalId = null;
			
			if(!item._own)
			{
				if(item._storeShipInfo != null)
				{
					if(item._storeShipInfo._promotions == 1 || item._storeShipInfo._promotions == 3)
					{
						//特价
						lableText = Game.GetSpriteName("Sell_OverPriceSmall");
						
					}else if(item._storeShipInfo._promotions == 2)
					{
						lableText = Game.GetSpriteName("Sell_HotSmall");
					}
				}
			}else
			{
				WSShipInfo ownedShip = Game.getGame()._wsPlayerInfo.GetShipInfo(item._shipId);
				if(ownedShip != null && ownedShip._curMedalId > 0)
				{
					medalId = "medal_icon_"+ownedShip._curMedalId;
				}
			}
			
			shipInfor.Show(item._shipId, false, lableText, false, gameObject,"OnClickFinished"
			               , medalId);
			shipInfor.gameObject.name = "Ship" + item._shipId;

			//寻找需要中心点在这个位置的船
			if(_forcePositionShipId > 0 && _curChooseShipId == item._shipId)
			{
				_forcePositonShipTransform = shipInfor.gameObject.transform;
			}
			
			return shipInfor;
		}else if(table == _medalListTable.table)
		{
			// Reached only when numberOfCellInTableView returned a positive medal count, which
			// requires _curShipRoomItem to be non-null.
			WSShipInfo ownedShip = Game.getGame()._wsPlayerInfo.GetShipInfo(_curShipRoomItem._shipId);
			
			if( ownedShip == null)
				return null;
			
			if(index >= ownedShip._medalList.Count)
				return null;
			
			ShipMedalInfo medalInfo = ownedShip._medalList[index];
			
			MedalCell cell =  NGUITools.AddChild(table.gameObject, _medalCellPrefab).GetComponent<MedalCell>();
			cell.gameObject.name = "Medal"+ index;
			cell.Init(medalInfo._medalId.ToString(), "medal_icon_"+medalInfo._medalId, medalInfo._medalItemBase._medalDes
			          ,MedalCallbackPress, MedalCallbackRelease);
			
			
			return cell;
		}
		
		return null;
	}
	#endregion
	
	/// <summary>
	/// Handles the confirm dialogs opened by BuyShip, keyed by the tag passed as userData. For the
	/// single-currency tags, only button 0 sends the purchase. For the two-currency tag, the chosen
	/// currency's price is recomputed with the same promotion rule and checked against the balance
	/// before sending.
	/// </summary>
	private void WSMessageBoxCallback(int userData,int btIndex)
	{
		switch((WSMessageBoxTag)userData)
		{
		case WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_Money:
			
			if(btIndex == 0)
			{
				send6004(0);
			}
			
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_Dimond:
			
			if(btIndex == 0)
			{
				send6004(1);
			}
			break;
		case WSMessageBoxTag.WSMessageBox_Tag_ShipRoom_BuyShip_MoneyDimond:
			
			if(btIndex == 0)
			{
				int shipDimond = _curShipRoomItem._storeShipInfo._diamondPrice;
					
					if(_curShipRoomItem._storeShipInfo._promotions == 1 || _curShipRoomItem
					   ._storeShipInfo._promotions == 3)
					{
						shipDimond = _curShipRoomItem._storeShipInfo._overDiamondPrice;
					}
					
					if(Game.getGame()._wsPlayerInfo._diamond < shipDimond)
					{
						WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance
					                        .Get("ShipStore_NotEnoughDimond"), Localization.instance.Get("Sure"), null, false);
						return;
					}
					
					send6004(1);
				
			}else if(btIndex == 1)
			{
				int shipMoney = _curShipRoomItem._storeShipInfo._moneyPrice;
				
				if(_curShipRoomItem._storeShipInfo._promotions == 1 || _curShipRoomItem._storeShipInfo._promotions == 3)
				{
					shipMoney = _curShipRoomItem._storeShipInfo._overMoneyPrice;
				}
				
				if(Game.getGame()._wsPlayerInfo._money < shipMoney)
				{
					WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Localization.instance
					                     .Get("ShipStore_NotEnoughMoney"), Localization.instance.Get("Sure"), null, false);
					return;
				}
				
				send6004(0);
			}
			break;
		default:
			break;
		}
	}

	// Init the Sea
	void InitSea()
	{
		if(Game.IsLowPerformanceDevice)
		{
			Destroy(_detailSea);
		}else
		{
			Destroy(_simpleSea);
		}
	}
}
