/*
 * Serves as the base for one kind of player operation in a turn. setUpValues reads the frame
 * manager, ship, skill and centre point from a dictionary. beginAim spawns a target sign,
 * aimUpdate drags it within the skill's range, and yesIDo turns it into a key frame handed to
 * frameMgr. Confirmed signs and saved ship states are kept in key-frame order, so doCancel undoes
 * the newest and popASign removes the oldest during playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//操作组件基类: 一个回合里玩家的一种操作(画线、瞄准、下潜…), 由GameGUI驱动, 结果以关键帧交给FrameManager
public class OperateComponent : MonoBehaviour, IFrameListener
{
	public Camera opCam;

	protected FrameManager frameMgr;
	protected ShipController curShipController;
	protected int skillID;
	protected Vector3 centerPos;
	protected string aimPath;

	//瞄准中的目标标志 / 已确定的标志(按关键帧顺序)
	protected GameObject aimSign;
	protected bool isAiming;
	protected bool isDragging;
	protected List<GameObject> signs = new List<GameObject>();
	//下潜/上浮计划前的状态(按关键帧顺序), 撤销时恢复
	List<State> statesBefore = new List<State>();

	public virtual void setUpValues(Dictionary<string, object> datas)
	{
		// A key absent from datas leaves the earlier value of its field.
		if (datas.ContainsKey("frameMgr")) frameMgr = (FrameManager)datas["frameMgr"];
		if (datas.ContainsKey("curShipController")) curShipController = (ShipController)datas["curShipController"];
		if (datas.ContainsKey("skillID")) skillID = (int)datas["skillID"];
		if (datas.ContainsKey("centerPos")) centerPos = (Vector3)datas["centerPos"];
		// startPos is read after centerPos, so it wins when both are present.
		if (datas.ContainsKey("startPos")) centerPos = (Vector3)datas["startPos"];
		// Unlike the other keys, a missing aimPath clears the old path to null.
		aimPath = datas.ContainsKey("aimPath") ? (string)datas["aimPath"] : null;
	}

	//确认当前操作
	public virtual void yesIDo()
	{
		// Without an active aim there is nothing to confirm; past this check aimSign must be set,
		// which beginAim does.
		if (!isAiming)
		{
			return;
		}
		Vector3 target = aimSign.transform.position;
		FrameInf fi = makeFrame(target);
		// The aim sign becomes the newest confirmed sign, in step with the frame inserted next.
		signs.Add(aimSign);
		aimSign = null;
		isAiming = false;
		isDragging = false;
		frameMgr.insertAFrame(fi);
	}

	//放弃当前操作
	public virtual void noIDont()
	{
		if (aimSign != null)
		{
			Destroy(aimSign);
		}
		aimSign = null;
		isAiming = false;
		isDragging = false;
	}

	//最后一个关键帧被撤销
	public virtual void doCancel()
	{
		if (signs.Count > 0)
		{
			GameObject last = signs[signs.Count - 1];
			signs.RemoveAt(signs.Count - 1);
			if (last != null)
			{
				Destroy(last);
			}
		}
		if (statesBefore.Count > 0)
		{
			// This restores the state saved by the latest planState, passing false just as
			// planState does.
			curShipController.setState(statesBefore[statesBefore.Count - 1], false);
			statesBefore.RemoveAt(statesBefore.Count - 1);
		}
	}

	//回放时执行了一个技能, 去掉最早的标志
	public virtual void popASign()
	{
		// The oldest sign goes first, matching signs kept in key-frame order.
		if (signs.Count > 0)
		{
			GameObject first = signs[0];
			signs.RemoveAt(0);
			if (first != null)
			{
				Destroy(first);
			}
		}
	}

	public virtual void cleanUp()
	{
		noIDont();
		foreach (GameObject go in signs)
		{
			if (go != null)
			{
				Destroy(go);
			}
		}
		signs.Clear();
		// Saved states are dropped here without being restored to the ship.
		statesBefore.Clear();
	}

	//以船所在点为中心的技能(声纳、补氧、下潜、上浮): 选中即成为关键帧
	protected FrameInf frameAtShip()
	{
		// The sign and the frame both sit at the centre point; the caller inserts the frame, as
		// planState does.
		GameObject sign = spawnSign(aimPath, centerPos);
		FrameInf fi = makeFrame(centerPos);
		signs.Add(sign);
		return fi;
	}

	//潜艇换到一层新状态, 之后的计划按新状态进行
	protected void planState(State st)
	{
		FrameInf fi = frameAtShip();
		// This overwrites the current state that makeFrame stored with the new state.
		fi.addition["shipState"] = st;
		// The old state is saved before switching, so doCancel can restore it; later frames from
		// makeFrame record the new state.
		statesBefore.Add(curShipController.getState());
		curShipController.setState(st, false);
		frameMgr.insertAFrame(fi);
	}

	protected sProt5110SkillItem skillInfo()
	{
		return Game.getGame().getSkillInfo(skillID);
	}

	protected enumKeyType skillKeyType()
	{
		sProt5110SkillItem info = skillInfo();
		// Missing skill info gives KeyType_Null.
		return info == null ? enumKeyType.KeyType_Null : (enumKeyType)info._skillWay;
	}

	protected FrameInf makeFrame(Vector3 target)
	{
		FrameInf fi = new FrameInf(true, skillKeyType(), centerPos);
		fi.skillID = skillID;
		fi.framePos = centerPos;
		fi.addition["targetPos"] = target;
		if (curShipController != null)
		{
			fi.addition["shipState"] = curShipController.getState();
		}
		return fi;
	}

	protected GameObject spawnSign(string path, Vector3 pos)
	{
		// An empty path or missing resource yields a bare GameObject named after the last path
		// segment, so "Signs/aim" becomes "aim".
		GameObject prefab = string.IsNullOrEmpty(path) ? null : Resources.Load(path) as GameObject;
		GameObject go;
		if (prefab != null)
		{
			go = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
		}
		else
		{
			go = new GameObject(string.IsNullOrEmpty(path) ? "sign" : path.Substring(path.LastIndexOf('/') + 1));
			go.transform.position = pos;
		}
		return go;
	}

	//开始瞄准: 目标标志放在中心点
	protected void beginAim()
	{
		noIDont();
		aimSign = spawnSign(aimPath, centerPos);
		isAiming = true;
	}

	//瞄准时手指拖动目标, 距离不超过技能射程
	protected void aimUpdate()
	{
		// Only single-finger touches count. Dragging starts only on a Began phase, so a touch
		// already in progress when aiming starts does not move the sign.
		if (!isAiming || Input.touchCount != 1)
		{
			return;
		}
		Touch t = Input.GetTouch(0);
		if (t.phase == TouchPhase.Began)
		{
			isDragging = true;
		}
		if (!isDragging)
		{
			return;
		}
		if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
		{
			aimSign.transform.position = clampToRange(seaPoint(t.position));
		}
		else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			aimSign.transform.position = clampToRange(seaPoint(t.position));
			isDragging = false;
		}
	}

	protected Vector3 clampToRange(Vector3 p)
	{
		p.y = 0;
		sProt5110SkillItem info = skillInfo();
		float range = info == null ? 0 : info._skillAtkRadius;
		Vector3 c = new Vector3(centerPos.x, 0, centerPos.z);
		Vector3 off = p - c;
		// A range of 0 or less means no limit. With centre (0,0,0) and range 5, the point (6,0,8)
		// at distance 10 is pulled to (3,0,4).
		if (range > 0 && off.magnitude > range)
		{
			p = c + off.normalized * range;
		}
		return p;
	}

	//屏幕点 -> 海面(y=0)上的点
	protected Vector3 seaPoint(Vector2 screen)
	{
		Camera cam = opCam != null ? opCam : Camera.main;
		if (cam == null)
		{
			// Without a camera, screen x and y are used directly as world x and z.
			return new Vector3(screen.x, 0, screen.y);
		}
		Vector3 p = UsefulMath.ScreenPointToWorldPointOnPlane(new Vector3(screen.x, screen.y, 0), new Plane(Vector3.up, 0), cam);
		p.y = 0;
		return p;
	}
}
