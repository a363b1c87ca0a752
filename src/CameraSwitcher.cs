/*
 * Enables the close-up camera on request and disables it once its close-up has begun and ended.
 */
using UnityEngine;

//战斗中特写镜头切换：特写镜头（cam_FeatureCtrl 所在的 Camera）开启时叠在主镜头之上，特写结束后自动关闭
public class CameraSwitcher : MonoBehaviour
{
	public CameraFeature cam_FeatureCtrl;

	private bool featureOn;
	private bool featureStarted;

	void Start()
	{
		SetFeatureCam(false);
	}

	public void SetFeatureCam(bool on)
	{
		featureOn = on;
		featureStarted = false;
		if (cam_FeatureCtrl == null)
			return;
		Camera featureCam = cam_FeatureCtrl.GetComponent<Camera>();
		if (featureCam != null)
			featureCam.enabled = on;
	}

	void LateUpdate()
	{
		if (!featureOn || cam_FeatureCtrl == null)
			return;
		// The camera is only closed after _isCameraFeature was seen true and then false, so
		// switching on before CameraFeatureBegin does not close it at once.
		if (cam_FeatureCtrl._isCameraFeature)
			featureStarted = true;
		else if (featureStarted)
			SetFeatureCam(false);
	}
}
