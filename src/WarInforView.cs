/*
 * In-battle info panel. initWarInforView shows rounds and merchant ships left from info5408, calls
 * updateSocialList when info5402 is null, then builds the rows. reloadData destroys earlier rows
 * and places one row per ship in info5408: warships go to friendGroup, every other type to
 * enermyGroup. While enabled, the panel rebuilds its rows whenever the 5402 callback fires.
 */
using UnityEngine;
using System.Collections;

public class WarInforView : MonoBehaviour {

	public UILabel roundLabel;
	public UILabel merchantLeftLabel;

	public GameObject enermyGroup;
	public GameObject friendGroup;

	private ArrayList warInforList;

	private GameObject tipViewPrefab;
	private GameObject warInforCell;

	public event OnEventWithNoArgs closeEvent;

	// Use this for initialization
	void Awake () {
		tipViewPrefab = (GameObject)Resources.Load("UI/Tips/TipView");
		warInforCell = (GameObject)Resources.Load("UI/TableViewCells/WarInforCell");
		warInforList = new ArrayList();
	}
	
	// Start is called once after Awake
	void Start () {
	}

	void OnEnable () {
		// Registered in OnEnable and removed in OnDisable, so a hidden panel never rebuilds.
		Game.getGame().setDelegate(5402, callBack5402);
	}

	void OnDisable () {
		Game.getGame().cancelDelegate(5402, callBack5402);
	}

	public void initWarInforView () {
		sProt5408 info5408 = Game.getGame().info5408;
		roundLabel.text = Localization.instance.Get("InGame_RoundLeft") + ":" + info5408._roundLeft;
		merchantLeftLabel.text = Localization.instance.Get("InGame_MerchantLeft") +  ":" + info5408._merchantmanNumber;

		if (Game.getGame().info5402 == null) {
			Game.getGame().updateSocialList();
		}

		reloadData ();

		this.transform.localPosition = new Vector3(0,0,-1500);
	}

	void reloadData () {
		// warInforList holds every created row so the next reload can remove them all.
		foreach (GameObject gameObj in warInforList) {
			Destroy(gameObj);
		}
		warInforList.Clear();

		int enermyIndex = 0;
		int friendIndex = 0;

		foreach (sProt5408ShipInfItem shipInfItem in Game.getGame().info5408._shipInfs) {
			bool isFriend = Game.getGame()._wsPlayerInfo.IsMyFriend(shipInfItem._playerId);
			bool isGroup = Game.getGame().isMyGroup(shipInfItem._playerId);
			int sType = Game.getGame().getShipInfo(shipInfItem._shipId)._shipType;
			
			if (sType == (int)enumShipType.SHIPTYPE_WARSHIP) {
				//战舰
				WarInforCell warInf = NGUITools.AddChild(friendGroup, warInforCell).GetComponent<WarInforCell>();
				// Rows stack 44 units apart per group: the third row is at y -88.
				warInf.transform.localPosition = new Vector3(0, -44 * friendIndex, 0);
				warInf.configWarInforCell(isFriend, isGroup , shipInfItem);
				warInf.addFirendEvent += new OnEventWithLong (addFriend);
				warInforList.Add(warInf.gameObject);
				friendIndex ++;								
			} else {
				WarInforCell warInf = NGUITools.AddChild(enermyGroup, warInforCell).GetComponent<WarInforCell>();
				warInf.transform.localPosition = new Vector3(0, -44 * enermyIndex, 0);
				warInf.configWarInforCell(isFriend, isGroup , shipInfItem);
				warInf.addFirendEvent += new OnEventWithLong (addFriend);
				warInforList.Add(warInf.gameObject);
				enermyIndex ++;
			}
		}
	}
	
	void addFriend (long targetId) {
		// Each row's add-friend event sends a relationship request with type 1 for that player.
		Game.getGame().addRelationShipForId(targetId,1);
	}

	void close () {
		// Only raises closeEvent; removing the panel is done by destroy.
		if (closeEvent != null) {
			closeEvent();
		}
	}

	void destroy () {
		GameObject.Destroy(this.gameObject);
	}

	void callBack5402 () {
		reloadData();
	}
}
