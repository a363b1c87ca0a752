/*
 * Fades alpha toward 1 or 0 at 1/fadeTime per second of CTimer time, copies it to any FadeShape
 * and turns the renderer off at 0; a fadeTime of 0 or less sets it at once.
 */
using UnityEngine;

//显隐渐变: 在fadeTime秒内把透明度变到0或1, 透明度为0时不画
public class Visibility : MonoBehaviour
{
	public bool visible = true;
	public float alpha = 1f;

	float _speed;

	public void setVisible(bool v, float fadeTime)
	{
		visible = v;
		if (fadeTime <= 0)
		{
			alpha = v ? 1f : 0f;
			_speed = 0;
			apply();
		}
		else
		{
			_speed = 1f / fadeTime;
		}
	}

	void Update()
	{
		float target = visible ? 1f : 0f;
		if (alpha == target || _speed <= 0)
		{
			return;
		}
		alpha = Mathf.MoveTowards(alpha, target, _speed * CTimer.getDeltaTime());
		apply();
	}

	void apply()
	{
		FadeShape fs = GetComponent<FadeShape>();
		if (fs != null)
		{
			fs.alpha = alpha;
		}
		if (renderer != null)
		{
			renderer.enabled = alpha > 0;
		}
	}
}
