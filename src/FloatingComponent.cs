using UnityEngine;
using System.Collections.Generic;

//上浮: 潜艇上浮一层, 选中即成为关键帧; 之后的计划按新状态进行
public class FloatingComponent : OperateComponent
{
	List<State> _before = new List<State>();

	public void startFloating()
	{
		State old = curShipController.getState();
		State st = old > State.onWater ? old - 1 : State.onWater;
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
