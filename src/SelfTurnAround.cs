/*
 * Spins an aim marker about its own up axis while it is visible and not settled; setVisible also
 * switches every child renderer.
 */
using UnityEngine;

//教程中瞄准标记：未落定时自转，落定后静止
public class SelfTurnAround : MonoBehaviour
{
	public float turnSpeed = 180f;	//每秒旋转角度

	private bool visible = true;
	private bool settled;

	void Update()
	{
		if (visible && !settled)
		{
			// The default 180 gives one full turn every 2 seconds.
			transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime);
		}
	}

	public bool isVisible()
	{
		return visible;
	}

	public void setVisible(bool v)
	{
		visible = v;
		foreach (Renderer rd in GetComponentsInChildren<Renderer>())
		{
			rd.enabled = v;
		}
	}

	public void settleDown(bool s)
	{
		settled = s;
	}
}
