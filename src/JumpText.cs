/*
 * Puts a label at a world point's screen position, then each frame moves it up or down and fades
 * its alpha linearly, destroying the object once lifeTime has passed.
 */
using UnityEngine;

//跳字: 在船的位置出现, 向上飘并淡出, 然后销毁
public class JumpText : MonoBehaviour
{
	public UILabel _label;
	public float lifeTime = 1.5f;
	public float jumpHeight = 60f;

	float _time;
	bool _up;
	Color _color;

	public void ShowText(string text, Color color, Vector3 worldPos, bool up)
	{
		if (_label == null)
		{
			_label = GetComponentInChildren<UILabel>();
		}
		_color = color;
		_up = up;
		_time = 0;
		if (_label != null)
		{
			_label.text = text;
			_label.color = color;
		}
		Camera cam = Camera.main;
		if (cam != null)
		{
			Vector3 sp = cam.WorldToScreenPoint(worldPos);
			// Screen pixels are shifted so the screen centre is (0, 0); on a 960x640 screen the
			// point (480, 320) maps to (0, 0).
			transform.localPosition = new Vector3(sp.x - Screen.width * 0.5f, sp.y - Screen.height * 0.5f, 0);
		}
	}

	void Update()
	{
		float dt = CTimer.getDeltaTime();
		_time += dt;
		// The speed is jumpHeight / lifeTime, so the defaults move 40 units per second and 60 in
		// total.
		transform.localPosition += new Vector3(0, (_up ? 1 : -1) * jumpHeight / lifeTime * dt, 0);
		if (_label != null)
		{
			Color c = _color;
			// With the defaults, alpha is 0.5 when _time reaches 0.75.
			c.a = Mathf.Clamp01(1 - _time / lifeTime);
			_label.color = c;
		}
		if (_time >= lifeTime)
		{
			Destroy(gameObject);
		}
	}
}
