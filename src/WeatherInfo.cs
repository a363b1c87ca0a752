/*
 * Chooses which sea object is shown and can toggle the sky. On low-performance devices, Start
 * destroys the detailed sea, so ShowSea then falls back to the simple sea whatever detail is asked
 * for. The debug camera is destroyed at start on every device.
 */
using UnityEngine;

public class WeatherInfo : MonoBehaviour
{
	public GameObject _sky;
	public GameObject _sea;
    public GameObject _simpleSea;
    public GameObject _debugCamera;

	public Color _islandColor = Color.white;
	public Color _cameraColor = Color.gray;

	public enum SeaDetail
	{
		Fast,
		Good,
	}

	/* Use this for initialization */
	private void Start()
	{
		if (Game.IsLowPerformanceDevice) {
            // Remove Sea Effect
            Object.Destroy(_sea);
            _sea = null;
		}
		ShowSea(SeaDetail.Good);
        Object.Destroy(_debugCamera);
	}

    /// <summary>
    /// 是否显示天空
    /// </summary>
    /// <param name="bShow"></param>
	public void ShowSky(bool bShow)
	{
		if (_sky != null){
			_sky.SetActiveRecursively(bShow);
		}
    }

	/// <summary>
	/// 是否是简易海效果
	/// </summary>
	/// <param name="d"></param>
	public void ShowSea(SeaDetail d)
	{
        // When the detailed sea exists, Fast shows only the simple sea and Good shows only the
        // detailed one.
        if (_sea != null)
        {
            if (d == SeaDetail.Fast)
            {
                _sea.SetActiveRecursively(false);
                _simpleSea.SetActiveRecursively(true);
            }
            else
            {
                _sea.SetActiveRecursively(true);
                _simpleSea.SetActiveRecursively(false);
            }
        }
        else
        {
            _simpleSea.SetActiveRecursively(true);

        }
    }
}
