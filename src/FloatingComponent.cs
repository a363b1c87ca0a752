/*
 * Plans the state one level higher than the current one, never above onWater.
 */
using UnityEngine;

//上浮: 潜艇上浮一层, 选中即成为关键帧; 之后的计划按新状态进行
public class FloatingComponent : OperateComponent
{
	public void startFloating()
	{
		State old = curShipController.getState();
		planState(old > State.onWater ? old - 1 : State.onWater);
	}
}
