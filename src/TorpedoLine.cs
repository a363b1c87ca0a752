/*
 * An aim line that turns on the horizontal plane toward its second point until settled. setVisible
 * toggles the renderers of the line and its active children, and length is the full 3D distance.
 */
using UnityEngine;

//鱼雷瞄准线: 从自身位置到第二点, 有宽度, 确定后固定
public class TorpedoLine : MonoBehaviour
{
	public Vector3 secondPos;
	public int width = 1;
	public bool settled = false;

	bool _visible = true;

	public bool isVisible()
	{
		return _visible;
	}

	public void setVisible(bool v)
	{
		_visible = v;
		foreach (Renderer rd in GetComponentsInChildren<Renderer>())
		{
			rd.enabled = v;
		}
	}

	public void setSecondPos(Vector3 p)
	{
		if (settled)
		{
			return;
		}
		secondPos = p;
		Vector3 d = p - transform.position;
		d.y = 0;
		// When the point lies almost under the line (squared distance at most 0.0001), the old
		// rotation is kept, since LookRotation needs a non-zero direction.
		if (d.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(d);
		}
	}

	public void settleDown(bool s)
	{
		settled = s;
	}

	public void setWidth(int w)
	{
		width = w;
	}

	public float length()
	{
		return Vector3.Distance(transform.position, secondPos);
	}
}
