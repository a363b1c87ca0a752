/*
 * Runs a sonar sweep from a ship: TurnOn spawns the sonar effect above the ship and puts a marker
 * with a child map sign over each point in _founds. Four seconds later it hides the range, stops
 * the loop sound and notifies listeners. ShowRange places the range renderer under the ship at a
 * fixed height.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial sonar2.
/// </summary>
public class TutorialSonar2 : MonoBehaviour {
	/// <summary>
	/// sonar obj
	/// </summary>
	public GameObject _sonarPrefab;
	/// <summary>
	/// the poistion point to found
	/// </summary>
	public GameObject _foundPrefab;
	/// <summary>
	/// tiny map sign
	/// </summary>
	public GameObject _mapFoundPrefab;
	/// <summary>
	/// sonar attack range
	/// </summary>
	public Renderer _range;
	/// <summary>
	/// ship
	/// </summary>
	public Transform _ship;
	
	public Transform []_founds;
	
	public NotifyObjects _onFound;
	
	void Awake()
	{
		_range.enabled = false;
	}
	
	void ShowRange()
	{
		Vector3 p = _ship.position;
		p.y = 0.5f;
		_range.transform.position = p;
		_range.enabled = true;
	}
	
	IEnumerator TurnOn()
	{
		GameObject sonarObj = (GameObject)Instantiate(_sonarPrefab);
		sonarObj.transform.position = _ship.position + Vector3.up;
		Game.getGame().PlayLoopSound(audio, enumSound.sonarSpread);

		for (int i = 0; i < _founds.Length; i++)
		{
			GameObject foundObj = (GameObject)Instantiate(_foundPrefab);
			Transform t = foundObj.transform;
			// Markers are parented here so that the destroy in TurnOff removes them as well.
			t.parent = transform;
			Vector3 pos = _founds[i].position;
			// Markers sit at height 1 whatever the height of the source point.
			pos.y = 1;
			t.position = pos;
			GameObject mapObj = (GameObject)Instantiate(_mapFoundPrefab);
			Transform t2 = mapObj.transform;
			t2.parent = t;
			t2.localPosition = Vector3.zero;
		}
		yield return new WaitForSeconds(4);
		_range.enabled = false;
		Game.getGame().StopLoopSound(audio);
		if (_onFound != null)
		{
			_onFound.Notify();
		}
	}
	
	void TurnOff()
	{
		Destroy(gameObject);
	}
	
}
