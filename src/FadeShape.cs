/*
 * Multiplies alpha into the material colour captured at Awake, and writes the material only when
 * alpha differs from the last applied value.
 */
using UnityEngine;

//船体网格的淡入淡出: 把alpha乘到材质原来的颜色上
public class FadeShape : MonoBehaviour
{
	public float alpha = 1f;

	Color _baseColor = Color.white;
	float _applied = 1f;

	void Awake()
	{
		if (renderer != null && renderer.material != null)
		{
			_baseColor = renderer.material.color;
		}
	}

	void LateUpdate()
	{
		if (alpha == _applied)
		{
			return;
		}
		_applied = alpha;
		if (renderer != null && renderer.material != null)
		{
			Color c = _baseColor;
			c.a = _baseColor.a * alpha;
			renderer.material.color = c;
		}
	}
}
