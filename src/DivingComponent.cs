/*
 * Plans the state one level deeper than the ship's current one, capped at deepDive.
 */
using UnityEngine;

//下潜: 潜艇下潜一层, 选中即成为关键帧; 之后的计划按新状态进行
public class DivingComponent : OperateComponent
{
	public void startDiving()
	{
		State old = curShipController.getState();
		planState(old < State.deepDive ? old + 1 : State.deepDive);
	}
}
