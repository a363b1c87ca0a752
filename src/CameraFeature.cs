/*
 * CameraFeatureReady places the camera at offset from a point and looks at it. CameraFeatureBegin
 * tracks a transform each late update, and CameraFeatureEnd stops the tracking. CameraSwitcher
 * watches _isCameraFeature.
 */
using UnityEngine;

//特写相机: 准备在某点, 开始后跟随炮弹或船, 结束后停
public class CameraFeature : MonoBehaviour
{
	public bool _isCameraFeature = false;
	public Vector3 offset = new Vector3(0, 12, -18);
	[HideInInspector]
	public int featureType;

	Transform _target;

	public void CameraFeatureReady(Vector3 pos, int type)
	{
		featureType = type;
		transform.position = pos + offset;
		transform.LookAt(pos);
	}

	public void CameraFeatureBegin(Transform t)
	{
		_target = t;
		_isCameraFeature = true;
	}

	public void CameraFeatureEnd()
	{
		_target = null;
		_isCameraFeature = false;
	}

	void LateUpdate()
	{
		if (_isCameraFeature && _target != null)
		{
			transform.position = _target.position + offset;
			transform.LookAt(_target.position);
		}
	}
}
