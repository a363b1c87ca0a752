/*
 * Drives a torpedo's look: it stays hidden until Launch turns on its trail, mesh and firing sound,
 * then Explode hides it again and spawns an explosion at its position.
 */
using UnityEngine;

/// <summary>
/// Tutorial yulei
/// </summary>
public class TutorialYulei : MonoBehaviour {
	/// <summary>
	/// particle trail
	/// </summary>
	public ParticleEmitter _trail;
	/// <summary>
	/// main shape
	/// </summary>
	public MeshRenderer _render;

	public GameObject _exploEffect;

	void Start()
	{
		_trail.emit = false;
		_render.enabled = false;
	}

	void Launch()
	{
		_trail.emit = true;
		_render.enabled = true;
		Game.getGame().playSound(audio, enumSound.torpedoShoot);
	}

	void Explode()
	{
		_trail.emit = false;
		_render.enabled = false;
		// The effect is spawned unparented and with no rotation.
		Instantiate(_exploEffect, transform.position, Quaternion.identity);
		Game.getGame().playSound(audio, enumSound.torpedoBingo);
	}
}
