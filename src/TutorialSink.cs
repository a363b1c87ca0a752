/*
 * Swaps a target object for a spawned sinking prefab that copies its position and rotation.
 */
using UnityEngine;


/// <summary>
/// Tutorial sink anime
/// </summary>
public class TutorialSink : MonoBehaviour {
	public GameObject _target;
	public GameObject _sinkPrefab;

	void TurnOn()
	{
		GameObject go = (GameObject)Instantiate(_sinkPrefab);
		// Without a target, this object's own pose is used and nothing is destroyed.
		Transform t = _target != null ? _target.transform : transform;
		go.transform.position = t.position;
		go.transform.rotation = t.rotation;
		ShipSink sink = go.GetComponent<ShipSink>();
		sink.sink();
		if (_target != null)
		{
			Destroy(_target);
		}
	}
}
