/*
 * startSetting begins aiming and each OnEvent updates the aim, both through inherited
 * OperateComponent methods.
 */
using UnityEngine;

//定点技能(炮、水雷、深水炸弹、维修、干扰): 在射程内拖动瞄准点, 确认后成为关键帧
public class TorpedoComponent : OperateComponent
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
