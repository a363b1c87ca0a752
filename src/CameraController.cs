/*
 * The camera keeps a ground-level look-at point and, each late update, moves part of the way
 * toward that point plus offset. follow sets the point from a target, either easing there or
 * jumping at once. A two-finger drag while controlling drops the target and pans the point
 * instead. Start hands this camera to GameGUI as the operating camera.
 */
using UnityEngine;

//战场主相机: 跟随一个目标(平滑或立即), 允许控制时两指拖动平移
public class CameraController : MonoBehaviour
{
	public bool controlling = true;
	public Vector3 offset = new Vector3(0, 60, -45);
	public float followSpeed = 3f;
	public float panSpeed = 0.1f;

	Transform _target;
	Vector3 _lookAt;

	void Awake()
	{
		// Derives the starting look-at point from the current position, so the first frames don't
		// pull the camera away.
		_lookAt = transform.position - offset;
	}

	//操作用的相机就是主相机
	void Start()
	{
		GameGUI gui = (GameGUI)FindObjectOfType(typeof(GameGUI));
		if (gui != null)
		{
			gui.setOpCam(camera);
		}
	}

	public void follow(Transform t)
	{
		follow(t, false);
	}

	public void follow(Transform t, bool immediately)
	{
		_target = t;
		if (t != null)
		{
			_lookAt = new Vector3(t.position.x, 0, t.position.z);
			if (immediately)
			{
				transform.position = _lookAt + offset;
			}
		}
	}

	void LateUpdate()
	{
		if (controlling && Input.touchCount == 2)
		{
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Moved)
			{
				_target = null;
				_lookAt -= new Vector3(t.deltaPosition.x, 0, t.deltaPosition.y) * panSpeed;
			}
		}
		if (_target != null)
		{
			_lookAt = new Vector3(_target.position.x, 0, _target.position.z);
		}
		transform.position = Vector3.Lerp(transform.position, _lookAt + offset, Mathf.Clamp01(followSpeed * CTimer.getDeltaTime()));
	}
}
