/*
 * Starts aiming on startSetting and updates the aim on each OnEvent, both through inherited
 * OperateComponent methods.
 */
using UnityEngine;

//声波浮标: 在射程内拖动投放点, 确认后成为关键帧
public class SonarBuoyComponent : OperateComponent
{
	public void startSetting()
	{
		beginAim();
	}

	public void OnEvent()
	{
		aimUpdate();
	}
}
