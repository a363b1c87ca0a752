using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial tiny map.
/// </summary>
public class TutorialTinyMapAnchor : MonoBehaviour {
	/// <summary>
	/// ui camera.
	/// </summary>
	public Camera _uiCamera;
	/// <summary>
	/// The bottom left point.
	/// </summary>
	public Transform _bottomLeft;
	/// <summary>
	/// The top right point.
	/// </summary>
	public Transform _topRightP;
	public Rect _mapRect;
	/// <summary>
	/// map snapshot camera
	/// </summary>
	public Camera _snapshotCamera;
	/// <summary>
	/// The map plane.
	/// </summary>
	public Transform _mapPlane;
	
	IEnumerator Start()
	{
		// Waits one frame so the UI corners have their final positions before they are measured.
		yield return null;
		Camera mapCamera = camera;
		mapCamera.transform.localPosition = new Vector3(_mapRect.center.x, 500, _mapRect.center.y);
		Vector3 p1 = _uiCamera.WorldToScreenPoint(_bottomLeft.position);
		Vector3 p2 = _uiCamera.WorldToScreenPoint(_topRightP.position);
		// Converts the two screen corners into a normalized viewport rect.
		mapCamera.rect = new Rect(p1.x / Screen.width, p1.y / Screen.height, (p2.x - p1.x) / Screen.width, (p2.y - p1.y) / Screen.height);
		float mapRatio = _mapRect.width / _mapRect.height;
		float mapCameraRatio = mapCamera.rect.width * Screen.width / (mapCamera.rect.height * Screen.height);
		// Orthographic size is half the visible height. A map wider than the viewport's aspect is
		// sized by width instead: 200 x 100 in a 1.5 viewport gives 100 / 1.5 ≈ 66.7.
		mapCamera.orthographicSize = mapRatio > mapCameraRatio ? _mapRect.width * 0.5f / mapCameraRatio : _mapRect.height * 0.5f;
		// The snapshot covers the larger of the camera's two spans.
		_snapshotCamera.orthographicSize = mapCameraRatio < 1 ? mapCamera.orthographicSize : mapCamera.orthographicSize * mapCameraRatio;
		_mapPlane.localScale = new Vector3(_snapshotCamera.orthographicSize * 2, _snapshotCamera.orthographicSize * 2, 1);
		// Renders a frame after the scale is applied, then destroys the snapshot camera one frame
		// later.
		yield return null;
		_snapshotCamera.Render();
		yield return null;
		Destroy(_snapshotCamera.gameObject);
	}
}
