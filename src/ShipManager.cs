/*
 * Builds the battle's ships from the 5104 player list, indexes them by player id and remembers the
 * local player's ship. Replay of the 5106 key frames runs in a coroutine. initAni gives every ship
 * its first frame, then PlayKeys advances all ships one frame per interval and finally calls
 * GameGUI.PlayEnd. initAni first calls endAni, which stops any replay in progress.
 * ReconnectionInit instead jumps each ship to its last key frame and applies deaths from 5531.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//战场上的船: 按5104创建, 按玩家id查找, 按5106让每条船的ShipController回放
public class ShipManager : MonoBehaviour
{
	public GameObject motherAnchor;		//血蓝条的父节点
	public GameObject disPrefab;		//血蓝条(ShipInforDisplayer)
	public ShipInforDisplayer curPlayerDis;	//自己的血蓝/水层显示
	public Color friendColor = new Color(0.2f, 1f, 0.2f, 1f);
	public Color enermyColor = new Color(1f, 0.2f, 0.2f, 1f);
	public Color neutralColor = new Color(1f, 0.9f, 0.2f, 1f);

	GameGUI _gui;
	Dictionary<long, ShipController> _ships = new Dictionary<long, ShipController>();
	List<long> _order = new List<long>();
	ShipController _curShip;
	bool _playing = false;

	public void init(GameGUI gui)
	{
		_gui = gui;
		if (motherAnchor == null)
		{
			motherAnchor = gui.displayAnchor != null ? gui.displayAnchor.gameObject : gui.gameObject;
		}
		if (disPrefab == null)
		{
			disPrefab = Resources.Load("UI/ShipInforDisplayer") as GameObject;
		}
		Game game = Game.getGame();
		foreach (sProt5104List p in game.info5104._playList)
		{
			GameObject prefab = loadShipPrefab(p._shipId);
			// A ship with no prefab is logged and skipped, so getShip returns null for that
			// player.
			if (prefab == null)
			{
				Debug.LogError("ShipManager: no ship prefab for ship " + p._shipId);
				continue;
			}
			// Server x and y map to world x and z on the sea plane.
			GameObject go = (GameObject)Instantiate(prefab, new Vector3(p._x, 0, p._y), Quaternion.identity);
			go.name = "Ship_" + p._playId;
			ShipController sc = go.GetComponent<ShipController>();
			sc.init(gui, this, p._playId, p._shipId, game.getPlayerNickname(p._playId));
			_ships[p._playId] = sc;
			_order.Add(p._playId);
			if (p._playId == game.playid)
			{
				_curShip = sc;
			}
		}
		if (_curShip != null && curPlayerDis != null)
		{
			sProt5109List info = game.getShipInfo(_curShip.shipId);
			curPlayerDis.setName(_curShip.shipName);
			curPlayerDis.setMyGroup(true);
			// The HUD starts full, using the ship's maximum HP and oxygen.
			curPlayerDis.setHealthBar(info._shipMaxHP, info._shipMaxHP);
			curPlayerDis.setEnergyBar(info._shipMaxOP, info._shipMaxOP);
			curPlayerDis.setWaterState(State.onWater);
		}
	}

	//战斗用船模: Ships/Battle/WarShip{modelId} | Submarine{modelId} | MerchantShip{modelId}, 没有时用该类的通用船模
	GameObject loadShipPrefab(int shipId)
	{
		sProt5109List info = Game.getGame().getShipInfo(shipId);
		string kind = "WarShip";
		if (info._shipType == (int)enumShipType.SHIPTYPE_SUBMARINE)
		{
			kind = "Submarine";
		}
		else if (info._shipType == (int)enumShipType.SHIPTYPE_MERCHANTSHIP)
		{
			kind = "MerchantShip";
		}
		// Example: a submarine with model 3 loads Ships/Battle/Submarine3 and falls back to
		// Ships/Battle/Submarine.
		GameObject prefab = Resources.Load("Ships/Battle/" + kind + info._shipModelId) as GameObject;
		if (prefab == null)
		{
			prefab = Resources.Load("Ships/Battle/" + kind) as GameObject;
		}
		return prefab;
	}

	public GameObject getCurrentShip()
	{
		return _curShip != null ? _curShip.gameObject : null;
	}

	public ShipController getCurShipController()
	{
		return _curShip;
	}

	public ShipController getShip(long playId)
	{
		ShipController sc;
		_ships.TryGetValue(playId, out sc);
		return sc;
	}

	public sProt5106List GetShip5106List(long playId)
	{
		sProt5106 info = Game.getGame().info5106;
		if (info == null || info._playerList == null)
		{
			return null;
		}
		foreach (sProt5106List l in info._playerList)
		{
			if (l._playId == playId)
			{
				return l;
			}
		}
		return null;
	}

	public sProt5106KeyList GetShip5106ListItem(long playId, int index)
	{
		sProt5106List l = GetShip5106List(playId);
		// Returns null for a missing player, a missing key list or an index outside 0..Count-1.
		if (l == null || l._keyList == null || index < 0 || index >= l._keyList.Count)
		{
			return null;
		}
		return (sProt5106KeyList)l._keyList[index];
	}

	//回放开始: 每条船放第一个关键帧, 之后每隔一个关键帧的时间放下一个
	public void initAni()
	{
		endAni();
		sProt5106 info = Game.getGame().info5106;
		if (info == null || info._playerList == null)
		{
			return;
		}
		int keys = 0;
		foreach (sProt5106List l in info._playerList)
		{
			ShipController sc = getShip(l._playId);
			if (sc == null || l._keyList == null)
			{
				continue;
			}
			keys = Mathf.Max(keys, l._keyList.Count);
			sc.AniBegin(l);
		}
		// info._time is in milliseconds; without it each key frame gets 5 seconds. Example: 20000
		// ms over 4 frames gives 5-second intervals.
		float total = info._time > 0 ? info._time / 1000f : keys * 5f;
		float interval = keys > 0 ? total / keys : total;
		_playing = true;
		StartCoroutine(PlayKeys(interval, keys));
	}

	IEnumerator PlayKeys(float interval, int keys)
	{
		// Frame 0 was played by AniBegin, so this starts at 1; a ship with fewer frames simply
		// stops advancing.
		for (int i = 1; i < keys; i++)
		{
			yield return new WaitForSeconds(interval);
			// Stops the replay if _playing was cleared during the wait.
			if (!_playing)
			{
				yield break;
			}
			foreach (sProt5106List l in Game.getGame().info5106._playerList)
			{
				ShipController sc = getShip(l._playId);
				if (sc != null && l._keyList != null && i < l._keyList.Count)
				{
					sc.AniPlay();
				}
			}
		}
		// The final wait gives the last frame its full interval before PlayEnd.
		yield return new WaitForSeconds(interval);
		_playing = false;
		if (_gui != null)
		{
			_gui.PlayEnd();
		}
	}

	//新回合开始: 停止回放
	public void endAni()
	{
		_playing = false;
		StopAllCoroutines();
		foreach (ShipController sc in _ships.Values)
		{
			sc.AniStop();
		}
	}

	//断线重连: 把每条船直接放到最后一个关键帧的状态
	public void ReconnectionInit()
	{
		Game game = Game.getGame();
		if (game.info5106 != null && game.info5106._playerList != null)
		{
			foreach (sProt5106List l in game.info5106._playerList)
			{
				ShipController sc = getShip(l._playId);
				if (sc != null && l._keyList != null && l._keyList.Count > 0)
				{
					// Jumps straight to the last key frame instead of replaying.
					sc.ReconnectionInit((sProt5106KeyList)l._keyList[l._keyList.Count - 1]);
				}
			}
		}
		if (game.info5531 != null && game.info5531._playerList != null)
		{
			foreach (sProt5531PlayerInfo p in game.info5531._playerList)
			{
				ShipController sc = getShip(p._playerId);
				// Only ships not already dead are told, so death is not applied twice.
				if (sc != null && p._isDie == 1 && !sc.isDie())
				{
					sc.ReconnectionNodfiyDie();
				}
			}
		}
	}
}
