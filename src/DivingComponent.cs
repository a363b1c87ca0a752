using UnityEngine;
using System.Collections.Generic;

//下潜: 潜艇下潜一层, 选中即成为关键帧; 之后的计划按新状态进行
public class DivingComponent : OperateComponent
{
	List<State> _before = new List<State>();

	public void startDiving()
	{
		State old = curShipController.getState();
		State st = old < State.deepDive ? old + 1 : State.deepDive;
		GameObject sign = spawnSign(aimPath, centerPos);
		FrameInf fi = makeFrame(centerPos);
		fi.addition["shipState"] = st;
		signs.Add(sign);
		_before.Add(old);
		curShipController.setState(st, false);
		frameMgr.insertAFrame(fi);
	}

	public override void doCancel()
	{
		base.doCancel();
		if (_before.Count > 0)
		{
			curShipController.setState(_before[_before.Count - 1], false);
			_before.RemoveAt(_before.Count - 1);
		}
	}

	public override void cleanUp()
	{
		base.cleanUp();
		_before.Clear();
	}
}
