/*
 * Tracks a ship's hit points and oxygen. Hits from replay are queued with a delay and applied only
 * when that delay runs out. Hits, server values, death and smoke changes all end in refresh.
 * refresh redraws the ship's bars and, for the local player's ship, the HUD display as well.
 */
using UnityEngine;
using System.Collections.Generic;

//船的血量/氧气: 回放时受到的伤害先排队, 炮弹飞到后才扣到血蓝条上
public class ShipHealth : MonoBehaviour
{
	public int CurHp;
	public int CurOp;
	public int MaxHp;
	public int MaxOp;
	public float hitDelay = 2.5f;		//伤害显示的延时(炮弹飞行)

	ShipController _ship;
	ShipInforDisplayer _dis;
	bool _isDie = false;
	bool _smokeAllowed = true;
	[HideInInspector]
	public bool isSmoking = false;

	class PendingHit
	{
		public HitInfo info;
		public float time;
	}
	List<PendingHit> _hits = new List<PendingHit>();

	public void initData(ShipController ship, int maxHp, int maxOp, ShipInforDisplayer dis)
	{
		_ship = ship;
		_dis = dis;
		MaxHp = maxHp;
		MaxOp = maxOp;
		CurHp = maxHp;
		CurOp = maxOp;
		_isDie = false;
		_hits.Clear();
		refresh();
	}

	public void AddHitInit(HitInfo info)
	{
		PendingHit h = new PendingHit();
		h.info = info;
		h.time = hitDelay;
		_hits.Add(h);
	}

	void Update()
	{
		// The index only advances when nothing is removed, so all hits due in the same frame are
		// applied in queue order.
		for (int i = 0; i < _hits.Count; )
		{
			_hits[i].time -= CTimer.getDeltaTime();
			if (_hits[i].time <= 0)
			{
				applyHit(_hits[i].info);
				_hits.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	void applyHit(HitInfo info)
	{
		// Both values stay within 0..Max: a ship at 100 HP hit for 150 drops to 0.
		CurHp = Mathf.Clamp(CurHp - info._hitOffHP, 0, MaxHp);
		CurOp = Mathf.Clamp(CurOp - info._hitOffOP, 0, MaxOp);
		if (info._hitOffHP != 0 || info._hitOffOP != 0)
		{
			Debug.Log((_ship != null ? _ship.shipName : name) + " hit by " + info._hitPlayerName + " skill " + info._hitSkillId + ": hp -" + info._hitOffHP + " op -" + info._hitOffOP + " -> " + CurHp + "/" + MaxHp);
		}
		refresh();
	}

	//关键帧开始时服务器给的血量, 之前排队的伤害已包含在内
	public void JustSetHp(int hp)
	{
		// Pending hits are dropped because the server value already includes them.
		_hits.Clear();
		CurHp = Mathf.Clamp(hp, 0, MaxHp);
		refresh();
	}

	public void JustSetOp(int op)
	{
		CurOp = Mathf.Clamp(op, 0, MaxOp);
		refresh();
	}

	public void setDie(bool animated)
	{
		_isDie = true;
		_hits.Clear();
		CurHp = 0;
		hideSmoke();
		refresh();
		if (animated)
		{
			ShipSink sink = GetComponent<ShipSink>();
			if (sink == null)
			{
				sink = gameObject.AddComponent<ShipSink>();
			}
			sink.sink();
		}
	}

	//冒烟: 只在水面上且受损过半时
	public void showSmoke()
	{
		_smokeAllowed = true;
		refresh();
	}

	public void hideSmoke()
	{
		_smokeAllowed = false;
		refresh();
	}

	void refresh()
	{
		// Smoke needs a living ship, smoke allowed and less than half HP: with MaxHp 100, 49
		// smokes (98 < 100) but 50 does not.
		isSmoking = !_isDie && _smokeAllowed && MaxHp > 0 && CurHp * 2 < MaxHp;
		if (_dis != null)
		{
			_dis.setHealthBar(CurHp, MaxHp);
			_dis.setEnergyBar(CurOp, MaxOp);
		}
		if (_ship != null && _ship._playId == Game.getGame().playid && Game.getGame().gameGUI != null)
		{
			ShipManager mgr = Game.getGame().gameGUI.shipMgr;
			// Skipped when the HUD display is this ship's own displayer, which was already drawn
			// above.
			if (mgr != null && mgr.curPlayerDis != null && mgr.curPlayerDis != _dis)
			{
				mgr.curPlayerDis.setHealthBar(CurHp, MaxHp);
				mgr.curPlayerDis.setEnergyBar(CurOp, MaxOp);
			}
		}
	}
}
