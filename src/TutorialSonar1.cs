/*
 * Plays a buoy drop in timed steps: the falling object slides down from above, a splash appears,
 * the faller is swapped for a floating object, and listeners are notified. TurnOff sinks the
 * float, stops the found effect, then destroys this object a second later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Sonar set anime
/// </summary>
public class TutorialSonar1 : MonoBehaviour {
	/// <summary>
	/// drop obj
	/// </summary>
	public GameObject _flyObj;
	/// <summary>
	/// splash obj
	/// </summary>
	public GameObject _splash;
	/// <summary>
	/// float obj
	/// </summary>
	public GameObject _floatObj;
	public GameObject _found;

	public NotifyObjects _onDroped;
	public NotifyObjects _onDisappear;

	public float _dropHeight = 10;
	public float _dropSpeed = 7;

	/// <summary>
	/// All three parts start hidden so that TurnOn can reveal them in order.
	/// </summary>
	void Awake()
	{
		_flyObj.SetActiveRecursively(false);
		_splash.SetActiveRecursively(false);
		_floatObj.SetActiveRecursively(false);
	}
	
	IEnumerator TurnOn()
	{
		_flyObj.SetActiveRecursively(true);
		Game.getGame().playSound(audio, enumSound.buoySet);
		iTween.MoveFrom(_flyObj, iTween.Hash("position", new Vector3(0, _dropHeight, 0), "speed", _dropSpeed, "easetype", iTween.EaseType.linear, "islocal", true));
		// The wait equals the fall time, distance over speed: 10 / 7 ≈ 1.43 s with the defaults.
		yield return new WaitForSeconds(_dropHeight/_dropSpeed);
		_splash.SetActiveRecursively(true);
		Game.getGame().playSound(audio, enumSound.buoyDrop);
		iTween.MoveTo(_flyObj, iTween.Hash("position", new Vector3(0, -1, 0), "speed", _dropSpeed, "easetype", iTween.EaseType.linear, "islocal", true));
		// The last sink is one unit, so at the same speed it takes 1 / _dropSpeed seconds before
		// the object is destroyed.
		yield return new WaitForSeconds(1/_dropSpeed);
		Destroy(_flyObj);
		_floatObj.SetActiveRecursively(true);
		iTween.MoveTo(_floatObj, iTween.Hash("position", Vector3.zero, "speed", _dropSpeed * 0.5f, "easetype", iTween.EaseType.spring, "islocal", true));
		yield return new WaitForSeconds(3);
		if (_onDroped != null)
		{
			_onDroped.Notify();
		}
		yield return new WaitForSeconds(2);
		Game.getGame().PlayLoopSound(audio, enumSound.buoyActive);
	}
	
	IEnumerator TurnOff()
	{
		iTween.MoveTo(_floatObj, iTween.Hash("position", new Vector3(0, -5, 0), "time", 1, "easetype", iTween.EaseType.linear, "islocal", true));
		yield return new WaitForSeconds(1);
		Destroy(_floatObj);
		yield return new WaitForSeconds(0.5f);
		// Particles stop spawning one second before the found object is removed.
		ParticleEmitter[] emts = _found.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter emt in emts)
		{
			emt.emit = false;
		}
		yield return new WaitForSeconds(1);
		Destroy(_found);
		if (_onDisappear != null)
		{
			_onDisappear.Notify();
		}
		Destroy(gameObject, 1);
	}
}
