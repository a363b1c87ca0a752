/*
 * Toggles a minimap sign's renderer every interval for blinkTime seconds, then leaves it shown.
 */
using UnityEngine;

//小地图标志闪烁几秒
public class SignBlink : MonoBehaviour
{
	public float blinkTime = 3f;
	public float interval = 0.25f;
	public bool shown = true;

	float _left;
	float _tick;

	public void blink()
	{
		_left = blinkTime;
		_tick = 0;
	}

	void Update()
	{
		if (_left <= 0)
		{
			return;
		}
		float dt = CTimer.getDeltaTime();
		_left -= dt;
		_tick += dt;
		// The defaults give about 12 toggles over 3 seconds.
		if (_tick >= interval)
		{
			_tick = 0;
			setShown(!shown);
		}
		// Ending shown keeps the sign visible whatever the last toggle was.
		if (_left <= 0)
		{
			setShown(true);
		}
	}

	void setShown(bool s)
	{
		shown = s;
		if (renderer != null)
		{
			renderer.enabled = s;
		}
	}
}
