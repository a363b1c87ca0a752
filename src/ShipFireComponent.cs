/*
 * Fires a ship's weapon at a point on the water after a delay. readyForFiring stores the target
 * flattened to y = 0, the flight time, and how long the guns must turn. Update then counts down
 * delayTime. Torpedoes and depth bombs fire at once; other kinds first turn every gun through
 * rotateGun, which fires when the turn is done. fire loads a prefab from Resources by kind and
 * bombEffect, spawns it, and passes the target data to its MissileController. It can also start
 * the multiFire decoys and a camera that follows the projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipFireComponent : MonoBehaviour
{
	private Transform myTransform;

	private float delayTime;
	private float moveTime;
	private Vector3 targetPoint;

	private bool isStarted;
	private int bombKind;
	private bool hit;
	private bool isGunRotating;
	private int gunRotateDir;
	private float gunRotateTime;
	private int bombEffect;
	private bool _isCameraFeatrue;
	private CameraFeature _cameraFeature;
	private bool _isMissilePath;

	/// <summary>
	/// Children named "ship_pao", collected in Awake; guns[0] gives the aim direction and spawn
	/// point, so at least one must exist before firing.
	/// </summary>
	private List<Transform> guns;

	private int _skillId;

	private void Awake ()
	{
		myTransform = transform;

		guns = new List<Transform> ();
		Transform[] trans = GetComponentsInChildren<Transform> ();
		foreach (Transform t in trans) {
			if (t.name == "ship_pao") {
				guns.Add (t);
			}
		}
	}

	void Update ()
	{
		if (isStarted) {
			if (delayTime > 0) {
				delayTime -= CTimer.getDeltaTime ();
			} else {
				isStarted = false;

				if (bombKind == (int)enumKeyType.KeyType_Torpedo || bombKind == (int)enumKeyType.KeyType_DeepBomb50 || bombKind == (int)enumKeyType.KeyType_DeepBomb100) {
					fire ();
				} else {
					isGunRotating = true;
				}
			}
		}

		if (isGunRotating) {
			rotateGun ();
		}
	}

	public void readyForFiring (int skillId, Vector3 tPoint, float delayT, float moveSpeed, int bKind, 
	                            bool isHit, int effect, bool isCameraFeatrue = false,bool isMissilePath = true)
	{
		_skillId = skillId;
		_isMissilePath = isMissilePath;
		hit = isHit;
		bombKind = bKind;
		bombEffect = effect;
		delayTime = delayT;
		targetPoint = new Vector3 (tPoint.x, 0, tPoint.z);

		Vector3 curPoint = new Vector3 (myTransform.position.x, 0, myTransform.position.z);
		float distance = Vector3.Distance (targetPoint, curPoint);
		// Flight time is flat distance over speed: a target 30 units away at moveSpeed 10 gives
		// moveTime 3.
		moveTime = distance / moveSpeed;
	
		Vector3 toTarget = targetPoint - new Vector3 (guns [0].position.x, 0, guns [0].position.z);
		float angle = UsefulMath.angleAroundAxis (guns [0].forward, toTarget, Vector3.up);

		// rotateGun turns at 360 degrees per second, so the turn time is |angle|/360. For example,
		// 90° gives 0.25 s, and the sign of the angle picks the turn direction.
		gunRotateTime = Mathf.Abs (angle / 360);
		if (angle > 0) {
			gunRotateDir = 1;
		} else {
			gunRotateDir = -1;
		}

		// These kinds fire without turning the guns, matching the branch in Update.
		if (bombKind == (int)enumKeyType.KeyType_Torpedo || bombKind == (int)enumKeyType.KeyType_DeepBomb50 || bombKind == (int)enumKeyType.KeyType_DeepBomb100) {
			gunRotateTime = 0;
		}

		isStarted = true;

		// Camera setup runs only when no follow is already active. The flag is set only when the
		// switcher has a feature controller.
		if (isCameraFeatrue && !_isCameraFeatrue) {
			CameraSwitcher gameCameraSW = Game.getGame ().gameGUI.gameObject.GetComponent<CameraSwitcher> ();
			if (gameCameraSW != null) {
				gameCameraSW.SetFeatureCam (true);
			}

			if (gameCameraSW.cam_FeatureCtrl != null) {
				_isCameraFeatrue = isCameraFeatrue;

				_cameraFeature = gameCameraSW.cam_FeatureCtrl;
				_cameraFeature.CameraFeatureReady (guns [0].position, 0);
			}	
		}
	}

	private void rotateGun ()
	{
		// Guns turn only while time remains, but the counter keeps falling. Firing waits until it
		// passes -0.5, which adds a half-second pause after the turn. This uses Time.deltaTime,
		// while the delay countdown uses CTimer.
		if (gunRotateTime > 0) {
			foreach (Transform t in guns) {
				t.Rotate (Vector3.up, gunRotateDir * Time.deltaTime * 360);
			}
		}
		gunRotateTime -= Time.deltaTime;
		if (gunRotateTime < -0.5) {
			isGunRotating = false;

			fire ();
		}
	}

	private void fire ()
	{
		Vector3 position = guns [0].position;
		// Default spawn point is 1.5 units ahead of the first gun and 1 unit up; torpedoes and
		// disturb shots replace it with the gun's x and z at y -0.3.
		Vector3 sp = position + guns [0].forward.normalized * 1.5f + new Vector3 (0, 1, 0);

		GameObject res = null;
		GameObject bomb = null;

		if (bombKind == (int)enumKeyType.KeyType_Torpedo) {
			sp = new Vector3 (position.x, -0.3f, position.z);
			string path = "Skills/Torpedo/Torpedo_" + bombEffect;
			res = Resources.Load (path) as GameObject;
			bomb = Instantiate (res, sp, Quaternion.identity) as GameObject;
		}	

		if(bombKind == (int)enumKeyType.KeyType_Disturb)
		{
			sp = new Vector3 (position.x, -0.3f, position.z);
			string path = "Skills/Disturb/Disturb_"+bombEffect;
			res = Resources.Load(path)as GameObject;
			bomb = Instantiate(res, sp, Quaternion.identity) as GameObject;
		}
		else if (bombKind == (int)enumKeyType.KeyType_WGun) {
			string path = "Skills/Bomb/Bomb_" + bombEffect;
			res = Resources.Load (path) as GameObject;
			bomb = Instantiate (res, sp, Quaternion.identity) as GameObject;
		} else if (bombKind == (int)enumKeyType.KeyType_SGun) {
			string path = "Skills/Bomb/Bomb_" + bombEffect;
			res = Resources.Load (path) as GameObject;
			bomb = Instantiate (res, sp, Quaternion.identity) as GameObject;
		} else if (bombKind == (int)enumKeyType.KeyType_DeepBomb50) {
			// Depth bombs spawn 20 units behind the ship on the horizontal plane, keeping the
			// default spawn height.
			Vector3 backOffset = -myTransform.forward.normalized * 20;
			sp = position + new Vector3 (backOffset.x, sp.y, backOffset.z);

			string path = "Skills/DeepBomb/Deepbomb_75_" + bombEffect;
			res = Resources.Load(path) as GameObject;
			bomb = Instantiate (res, sp, Quaternion.identity) as GameObject;
			if(_isMissilePath)
			{
				StartCoroutine("multiFire", sp);
			}

		} else if (bombKind == (int)enumKeyType.KeyType_DeepBomb100) {
			Vector3 backOffset = -myTransform.forward.normalized * 20;
			sp = position + new Vector3 (backOffset.x, sp.y, backOffset.z);

			string path = "Skills/DeepBomb/Deepbomb_150_" + bombEffect;
			res = Resources.Load(path) as GameObject;
			bomb = Instantiate (res, sp, Quaternion.identity) as GameObject;
			if(_isMissilePath)
			{
				StartCoroutine("multiFire", sp);
			}
		}

		// Stops the new projectile from colliding with the ship that fired it.
		Physics.IgnoreCollision (bomb.collider, collider);

		MissileController mc = bomb.GetComponent<MissileController> ();
		mc.lockOn (_skillId, targetPoint, moveTime, hit, bombKind,_isMissilePath);

		//camera tracking projectile
		if (_isCameraFeatrue && !_cameraFeature._isCameraFeature) {
			_cameraFeature.CameraFeatureBegin (bomb.transform);
			StartCoroutine ("CameraFeatureEnd", moveTime + 5f);
		}
	}

	IEnumerator CameraFeatureEnd (float time)
	{
		yield return new WaitForSeconds (time);
		// The end runs only if the follow is still flagged, then clears the flag and reference so
		// a later shot can start a new one.
		if (_isCameraFeatrue) {
			_cameraFeature.CameraFeatureEnd ();
			_isCameraFeatrue = false;
			_cameraFeature = null;
		}
	}

	/// <summary>
	/// Spawns three decoy depth bombs 0.2 seconds apart from the same spawn point. Each is aimed at
	/// the target moved by a random offset of up to 5 units on x and z, with the same flight time
	/// and hit flag. They are locked on as the fake depth bomb kind, and like the real bomb they
	/// ignore collision with this ship.
	/// </summary>
	IEnumerator multiFire(Vector3 pos)
	{
		yield return new WaitForSeconds(0.2f);
		string path = "Skills/DeepBomb/DeepbombFake_" + bombEffect;
		GameObject deepBombFake = Resources.Load(path) as GameObject;
		float randX = UnityEngine.Random.Range(0f, 5f);
		float randZ = UnityEngine.Random.Range(0f, 5f);
		Vector3 targetPos = targetPoint + new Vector3(randX, 0, randZ);
		GameObject aMissile = Instantiate(deepBombFake, pos, Quaternion.identity) as GameObject;
		Physics.IgnoreCollision (aMissile.collider, collider);
		MissileController mc = aMissile.GetComponent<MissileController> ();
		mc.lockOn (_skillId, targetPos, moveTime, hit, (int)enumKeyType.KeyType_DeepBombFake,_isMissilePath);
		
		yield return new WaitForSeconds(0.2f);
		randX = UnityEngine.Random.Range(-5f, 0f);
		randZ = UnityEngine.Random.Range(-5f, 0f);
		targetPos = targetPoint + new Vector3(randX, 0, randZ);
		aMissile = Instantiate(deepBombFake, pos, Quaternion.identity) as GameObject;
		Physics.IgnoreCollision (aMissile.collider, collider);
		mc = aMissile.GetComponent<MissileController> ();
		mc.lockOn (_skillId, targetPos, moveTime, hit, (int)enumKeyType.KeyType_DeepBombFake,_isMissilePath);
		
		yield return new WaitForSeconds(0.2f);
		randX = UnityEngine.Random.Range(5f, 0f);
		randZ = UnityEngine.Random.Range(-5f, 0f);
		targetPos = targetPoint + new Vector3(randX, 0, randZ);
		aMissile = Instantiate(deepBombFake, pos, Quaternion.identity) as GameObject;
		Physics.IgnoreCollision (aMissile.collider, collider);
		mc = aMissile.GetComponent<MissileController> ();
		mc.lockOn (_skillId, targetPos, moveTime, hit, (int)enumKeyType.KeyType_DeepBombFake,_isMissilePath);
	}
}
