/*
 * On startSetting, calls noIDont and then inserts the frame built by frameAtShip into frameMgr at
 * once.
 */
using UnityEngine;

//声纳/烟幕: 以船所在点为中心, 选中即成为关键帧
public class SonarComponent : OperateComponent
{
	public void startSetting()
	{
		noIDont();
		frameMgr.insertAFrame(frameAtShip());
	}
}
