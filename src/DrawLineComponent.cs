/*
 * Turns a one-finger drag on the sea into move key frames for frameMgr. drawLine runs each frame,
 * starts a drag only near the line's tip, and passes touch points to dragTo. dragTo lengthens the
 * pending stretch in stepLength steps and charges each step its sailing and turning time. When a
 * step would overrun keySeconds, commitPending hands the stretch over as a KeyType_Move FrameInf
 * and records it. setUpValues must run first, since only it sets isON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//画航线: 手指从控制点(上一段航线的终点)拖出航线, 每段航线的长度受船速和一个关键帧的时间限制, 画满一段即成为移动关键帧
public class DrawLineComponent : OperateComponent
{
	public GameObject controlPoint;
	public bool isON = false;
	public float pickRange = 12f;	//手指离控制点多近才能开始画
	public float stepLength = 2f;	//航线点间距

	Vector3 originalDir = Vector3.forward;
	Vector3 originalPos;
	float moveSpeedV = 10f;
	float rotateSpeedV = 90f;
	int moveSkillId;
	bool canMove = false;
	bool drawing = false;
	int fingerId = -1;

	ArrayList pending = new ArrayList();	//正在画的一段(还不是关键帧)
	/// <summary>
	/// Seconds the pending points already cost; dragTo checks this against keySeconds before each
	/// new step.
	/// </summary>
	float pendingTime;
	Vector3 pendingDir;
	List<ArrayList> segments = new List<ArrayList>();	//已成为关键帧的航线
	List<Vector3> arrowNodes = new List<Vector3>();		//显示中的航线节点, 回放时船每到一个节点消去一个

	void Awake()
	{
		if (controlPoint == null)
		{
			controlPoint = new GameObject("controlPoint");
		}
	}

	public override void setUpValues(Dictionary<string, object> datas)
	{
		base.setUpValues(datas);
		if (datas.ContainsKey("originalDir")) originalDir = (Vector3)datas["originalDir"];
		if (datas.ContainsKey("originalPos")) originalPos = (Vector3)datas["originalPos"];
		if (datas.ContainsKey("moveSpeed")) moveSpeedV = (float)datas["moveSpeed"];
		if (datas.ContainsKey("rotateSpeed")) rotateSpeedV = (float)datas["rotateSpeed"];
		originalDir.y = 0;
		// A flat or zero heading falls back to forward.
		if (originalDir.sqrMagnitude < 0.0001f)
		{
			originalDir = Vector3.forward;
		}
		originalPos.y = 0;
		controlPoint.transform.position = originalPos;
		pending.Clear();
		segments.Clear();
		drawing = false;
		isON = true;
	}

	public void setSkillID(int id)
	{
		moveSkillId = id;
	}

	public void setCanMove(bool can)
	{
		canMove = can;
		if (!can)
		{
			drawing = false;
		}
	}

	//每帧由GameGUI调用: on时处理手指画线
	public void drawLine(bool on)
	{
		if (!on || !canMove || !isON || frameMgr == null)
		{
			drawing = false;
			return;
		}
		// A second finger stops the drag, and the drag does not resume when that finger lifts,
		// because only Began starts one.
		if (Input.touchCount != 1)
		{
			drawing = false;
			return;
		}
		Touch t = Input.GetTouch(0);
		if (t.phase == TouchPhase.Began)
		{
			if (frameMgr.keyFrameCount() >= FrameManager.MAX_KEYFRAMES)
			{
				return;
			}
			Vector3 p = seaPoint(t.position);
			Vector3 cp = lastPoint();
			// Only horizontal distance counts: with pickRange 12, a touch 10 units from the tip
			// starts drawing, but one 13 units away does not.
			if (Vector3.Distance(new Vector3(p.x, 0, p.z), cp) <= pickRange)
			{
				drawing = true;
				fingerId = t.fingerId;
			}
		}
		else if (drawing && t.fingerId == fingerId)
		{
			if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
			{
				dragTo(seaPoint(t.position));
			}
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				dragTo(seaPoint(t.position));
				drawing = false;
			}
		}
	}

	Vector3 lastPoint()
	{
		if (pending.Count > 0)
		{
			return (Vector3)pending[pending.Count - 1];
		}
		Vector3 p = controlPoint.transform.position;
		return new Vector3(p.x, 0, p.z);
	}

	/// <summary>
	/// Once pending has a step, its own heading is used; otherwise the heading of the last
	/// committed segment's final step, else originalDir.
	/// </summary>
	Vector3 lastDirection()
	{
		if (pending.Count > 1)
		{
			return pendingDir;
		}
		if (segments.Count > 0)
		{
			ArrayList s = segments[segments.Count - 1];
			Vector3 d = (Vector3)s[s.Count - 1] - (Vector3)s[s.Count - 2];
			if (d.sqrMagnitude > 0.0001f)
			{
				return d.normalized;
			}
		}
		return originalDir.normalized;
	}

	//一个关键帧可用的时间(秒)
	float keySeconds()
	{
		sProt5104 info = Game.getGame().info5104;
		if (info != null && info._keyTime > 0)
		{
			// Values from 100 up are read as milliseconds and smaller ones as seconds, so 2500
			// gives 2.5 s and 3 gives 3 s; a missing or non-positive value gives 5 s.
			return info._keyTime >= 100 ? info._keyTime / 1000f : info._keyTime;
		}
		return 5f;
	}

	float curMoveSpeed()
	{
		return curShipController != null ? curShipController.moveSpeed() : moveSpeedV;
	}

	float curRotateSpeed()
	{
		return curShipController != null ? curShipController.rotateSpeed() : rotateSpeedV;
	}

	//把航线向p延长, 每步扣掉航行和转向的时间, 时间用完就成为一个关键帧
	void dragTo(Vector3 p)
	{
		p.y = 0;
		int guard = 0;
		while (guard++ < 1000)
		{
			if (frameMgr.keyFrameCount() >= FrameManager.MAX_KEYFRAMES)
			{
				drawing = false;
				return;
			}
			if (pending.Count == 0)
			{
				pending.Add(lastPoint());
				pendingTime = 0;
				pendingDir = lastDirection();
			}
			Vector3 from = (Vector3)pending[pending.Count - 1];
			Vector3 off = p - from;
			// The line moves in whole steps, so a leftover shorter than stepLength waits for the
			// finger to go further.
			if (off.magnitude < stepLength)
			{
				return;
			}
			Vector3 dir = off.normalized;
			float angle = Vector3.Angle(pendingDir, dir);
			// With stepLength 2, speed 10 and rotateSpeed 90, a 45 degree turn costs 0.2 + 0.5 =
			// 0.7 s. A straight step costs 0.2 s, so about 25 fit in a 5 s key frame.
			float cost = stepLength / Mathf.Max(curMoveSpeed(), 0.01f) + angle / Mathf.Max(curRotateSpeed(), 0.01f);
			if (pendingTime + cost > keySeconds())
			{
				// After a commit the loop restarts pending from the committed end with pendingTime
				// 0 and keeps drawing toward p.
				commitPending();
				continue;
			}
			pendingTime += cost;
			pendingDir = dir;
			pending.Add(from + dir * stepLength);
		}
	}

	//把正在画的航线变成移动关键帧
	void commitPending()
	{
		if (pending.Count < 2)
		{
			pending.Clear();
			return;
		}
		if (pending.Count == 2)
		{
			// Two points get their midpoint inserted, so a stored segment always has at least
			// three points.
			pending.Insert(1, ((Vector3)pending[0] + (Vector3)pending[1]) * 0.5f);
		}
		// A copy is needed because pending is cleared below while the segment is kept.
		ArrayList seg = (ArrayList)pending.Clone();
		Vector3 end = (Vector3)seg[seg.Count - 1];
		FrameInf fi = new FrameInf(true, enumKeyType.KeyType_Move, end);
		fi.skillID = moveSkillId;
		fi.keyType = enumKeyType.KeyType_Move;
		fi.framePos = end;
		if (fi.frames == null)
		{
			fi.frames = new ArrayList();
		}
		fi.frames.Clear();
		fi.frames.AddRange(seg);
		if (curShipController != null)
		{
			fi.addition["shipState"] = curShipController.getState();
		}
		segments.Add(seg);
		// The first point is skipped because it is the previous segment's end or the start point,
		// not a new node.
		for (int i = 1; i < seg.Count; i++)
		{
			arrowNodes.Add((Vector3)seg[i]);
		}
		pending.Clear();
		controlPoint.transform.position = end;
		frameMgr.insertAFrame(fi);
	}

	public bool IsSurplusMoveKey()
	{
		return pending.Count >= 2;
	}

	//还没画满的一段航线也作为一个关键帧
	public void AddSurplusMoveKey()
	{
		drawing = false;
		if (frameMgr == null || frameMgr.keyFrameCount() >= FrameManager.MAX_KEYFRAMES)
		{
			pending.Clear();
			return;
		}
		commitPending();
	}

	//结算开始: 停止画线, 丢掉没用上的一段
	public void OverDraw()
	{
		drawing = false;
		isON = false;
		pending.Clear();
	}

	//撤销: 先丢掉正在画的一段; 被撤销的关键帧是移动时去掉那段航线
	public override void doCancel()
	{
		pending.Clear();
		drawing = false;
		FrameInf fi = frameMgr != null ? frameMgr.canceledFrame : null;
		if (fi != null && fi.keyType == enumKeyType.KeyType_Move && segments.Count > 0)
		{
			ArrayList seg = segments[segments.Count - 1];
			segments.RemoveAt(segments.Count - 1);
			// Nodes come off the tail, capped by how many are left, since ShipMoveNode already
			// removes passed ones from the front.
			int n = Mathf.Min(seg.Count - 1, arrowNodes.Count);
			arrowNodes.RemoveRange(arrowNodes.Count - n, n);
			controlPoint.transform.position = (Vector3)seg[0];
		}
	}

	public override void noIDont()
	{
		drawing = false;
	}

	//回放时船到了一个航线节点
	public void ShipMoveNode()
	{
		if (arrowNodes.Count > 0)
		{
			arrowNodes.RemoveAt(0);
		}
	}

	public override void cleanUp()
	{
		pending.Clear();
		segments.Clear();
		arrowNodes.Clear();
		drawing = false;
	}
}
