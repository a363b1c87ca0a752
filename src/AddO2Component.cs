/*
 * Oxygen refill plan step: calls noIDont, then passes the frame built by frameAtShip to
 * frameMgr.insertAFrame.
 */
using UnityEngine;

//补充氧气: 选中即成为关键帧
public class AddO2Component : OperateComponent
{
	public void startSetting()
	{
		noIDont();
		frameMgr.insertAFrame(frameAtShip());
	}
}
