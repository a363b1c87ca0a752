/*
 * Torpedo aim uses the torpedo aim prefab when no aimPath is set; OnEvent forwards to aimUpdate.
 */
using UnityEngine;

//鱼雷: 从船的位置拖出发射方向, 确认后成为关键帧
public class FireComponent : OperateComponent
{
	public void startFire()
	{
		if (string.IsNullOrEmpty(aimPath))
		{
			aimPath = "Skills/Aim/prefab/aim_torpedo";
		}
		beginAim();
	}

	public void OnEvent()
	{
		aimUpdate();
	}
}
