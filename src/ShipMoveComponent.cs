/*
 * Moves a ship along a path of 2D waypoints whose x and y give world x and z, keeping the ship's
 * current height. readyForMoving copies the points, places the ship on the first one and starts
 * the first leg. Each leg runs a translation (MoveBegin/Moveing) and a rotation
 * (RotatBegin/Rotating) over the same duration: travel time plus turn time. When the translation
 * ends, MoveEnd calls toNext to start the next leg until finish runs. Update measures its own
 * frame time from DateTime ticks, and a feature camera can follow the ship until two seconds after
 * finish.
 */
using UnityEngine;
using System;
using System.Collections;

public class ShipMoveComponent : MonoBehaviour
{
	public float left_rightRange = 1.5f;
	public float up_downRange = 1f;
	/// <summary>
	/// Sign hidden when a path starts and shown again by finish, depending on the ship's next key.
	/// </summary>
	public GameObject staySign2;

	private Transform myTransform;

	private bool isMoving;
	private bool isRotating;
	private int index;
	private ArrayList roadPoints;
	private float totalTime;
	private float waveTime;

	private float rotatTime;
	private float totalRotatTime;
	private float rotatV;
	private bool isRotat;

	private bool isMove;
	private float totalMoveTime;
	private float moveTime;
	private float moveV;

	/// <summary>
	/// DateTime ticks are 100 ns, so dividing the tick difference by 10,000,000 gives seconds; for
	/// example, 166,667 ticks is about 0.0167 s.
	/// </summary>
	private long oldTime;
	private float timestamp;

	private int lr_d = 1;
	private int ud_d = 1;

	private float moveSpeed = 15f;
	private float rotateSpeed = 15f;

	//Ship Control
	private ShipController shipCon;

	private bool _isCameraFeatrue;
	private CameraFeature _cameraFeature;

	private Vector3 moveP = Vector3.zero;

	private void Awake ()
	{
		myTransform = transform;
		roadPoints = new ArrayList ();
		isMoving = false;
		isRotating = false;
		shipCon = GetComponent<ShipController> ();
		oldTime = DateTime.Now.Ticks;
	}

	void Update ()
	{
		timestamp = (DateTime.Now.Ticks - oldTime) / 10000000f;
		oldTime = DateTime.Now.Ticks;

		Rotating ();
		Moveing ();
	}

	public void readyForMoving (ArrayList rps, float moveV, float rotateV, bool isCameraFeatrue = false)
	{
		if (staySign2 != null && shipCon.isFindType) {
			staySign2.GetComponent<Visibility> ().setVisible (false, 2);
		} 

		moveSpeed = moveV;
		rotateSpeed = rotateV;
		// The path is cloned so later changes to the caller's list do not alter the route in
		// progress.
		roadPoints = (ArrayList)rps.Clone ();
		totalTime = 0;

		if (roadPoints.Count > 1) {
			Vector2 tempP0 = (Vector2)roadPoints [0];
			Vector2 tempP1 = (Vector2)roadPoints [1];

			float height = myTransform.position.y; 

			Vector3 p0 = new Vector3 (tempP0.x, height, tempP0.y);
			Vector3 p1 = new Vector3 (tempP1.x, height, tempP1.y);

			index = 1;
			
			myTransform.position = p0;

			// rotateSpeed works as seconds per 180° of turn, not as a rate. Take a 30-unit leg at
			// moveSpeed 10 with a 90° turn and rotateSpeed 2: it lasts 3 + 1 = 4 s, giving moveV
			// 7.5 units/s and rotatV 22.5°/s.
			float t = Vector3.Distance (p0, p1) / moveSpeed;
			float a = UsefulMath.angleAroundAxis (myTransform.forward, new Vector3 (p1.x - p0.x, 0, p1.z - p0.z).normalized, Vector3.up);
			float rt = Mathf.Abs (a) / 180 * rotateSpeed;

			MoveBegin (t + rt, myTransform.position, p1);
			RotatBegin (t + rt, a);

			totalTime += t + rt;

			isMoving = true;
		} else {
			finish ();
		}

		if (isCameraFeatrue && !_isCameraFeatrue) {
			CameraSwitcher gameCameraSW = Game.getGame ().gameGUI.gameObject.GetComponent<CameraSwitcher> ();
			if (gameCameraSW != null) {
				gameCameraSW.SetFeatureCam (true);
			}

			if (gameCameraSW != null && gameCameraSW.cam_FeatureCtrl != null) {
				_isCameraFeatrue = isCameraFeatrue;

				_cameraFeature = gameCameraSW.cam_FeatureCtrl;
				_cameraFeature.CameraFeatureReady (gameObject.transform.position, 0);
			}
		}

		// only once
		if (_isCameraFeatrue && !_cameraFeature._isCameraFeature) {
			_cameraFeature.CameraFeatureBegin (gameObject.transform);
		}
	}

	private void toNext ()
	{
		// index marks the end point of the current leg. The two earlier points give the incoming
		// heading, so CalcArgFF returns the signed turn between legs; index is at least 2 here.
		index++;

		if (index >= roadPoints.Count) {
			finish ();
			return;
		}

		Vector2 tempP0 = (Vector2)roadPoints [index - 2];
		Vector2 tempP1 = (Vector2)roadPoints [index - 1];
		Vector2 tempP2 = (Vector2)roadPoints [index];
		float height = myTransform.position.y; 
		Vector3 p0 = new Vector3 (tempP0.x, height, tempP0.y);
		Vector3 p1 = new Vector3 (tempP1.x, height, tempP1.y);
		Vector3 p2 = new Vector3 (tempP2.x, height, tempP2.y);

		float t = Vector3.Distance (p1, p2) / moveSpeed;
		float a = CalcArgFF (p0, p1, p2);
		float rt = Mathf.Abs (a) / 180 * rotateSpeed;

		// The leg starts from the ship's actual position, not the stored waypoint.
		MoveBegin (t + rt, myTransform.position, p2);
		RotatBegin (t + rt, a);
		totalTime += t + rt;
	}

	private void finish ()
	{
		isMoving = false;

		// The sign reappears when the ship has no next key, or when the next key's skill is not
		// cast by moving. If the skill info is null, the sign stays hidden.
		if (staySign2 != null && shipCon.isFindType) {
			//打开紫色提示框
			sProt5106KeyList sk = new sProt5106KeyList ();
			if (shipCon.NextProt5106Key (out sk)) {
				sProt5110SkillItem skillInfo = Game.getGame ().getSkillInfo (sk._keyType);
				///只有技能为主动施放的情况下才打开我
				if(skillInfo!=null)
				{
					if(skillInfo._skillWay!=(int)enumKeyType.KeyType_Move)
					{
						staySign2.GetComponent<Visibility> ().setVisible (true, 2);
					}
				}
			}else{
				staySign2.GetComponent<Visibility> ().setVisible (true, 2);
			}
		}
		// Always scheduled; CameraFeatureEnd checks the flag, so it does nothing when no follow is
		// running.
		StartCoroutine ("CameraFeatureEnd", 2f);
	}

	private IEnumerator CameraFeatureEnd (float time)
	{
		yield return new WaitForSeconds (time);
		if (_isCameraFeatrue) {
			_cameraFeature.CameraFeatureEnd ();
			_isCameraFeatrue = false;
			_cameraFeature = null;
		}
	}

	private void Rotating ()
	{
		if (isRotat) {
			// The end check comes before the step, so the turn stops on the first frame after
			// rotatTime reaches totalRotatTime.
			if (rotatTime >= totalRotatTime) {
				RotatEnd ();
				return;
			}
			rotatTime += timestamp;

			float hAngle = rotatV * timestamp;
			myTransform.Rotate (Vector3.up, hAngle);
		} else {
			isRotating = false;
		}
	}

	private void Moveing ()
	{
		if (isMove) {
			if (moveTime >= totalMoveTime) {
				MoveEnd ();
				return;
			}
			moveTime += timestamp;
            // The step is capped at the remaining distance to moveP, so the ship never passes the
            // leg's end point.
            float hDis = Mathf.Min(timestamp * moveV, Vector3.Distance(moveP, myTransform.position));
            Vector3 nomP = (moveP - myTransform.position).normalized;
            transform.Translate(nomP * hDis, Space.World);
		} else {
			isMove = false;
		}
	}

	private void MoveBegin (float time, Vector3 p1, Vector3 p2)
	{
		isMove = true;
		totalMoveTime = time;
		moveTime = 0;
		// Speed spreads the distance over the full leg time, including the turn part, so moving
		// and turning finish together.
		moveV = (Vector3.Distance (p1, p2)) / time;
        moveP = p2;

		isMoving = true;

		// show action of tail
		shipCon.ShipMoveNode ();
	}

	private void MoveEnd ()
	{
		isMove = false;
		moveTime = 0;
		isMoving = false;

		// Only the translation chains to the next leg; the rotation ends on its own timer.
		toNext ();
	}

	private void RotatBegin (float time, float angle)
	{
		isRotat = true;
		totalRotatTime = time;
		rotatTime = 0;
		rotatV = angle / time;

		isRotating = true;
	}

	private void RotatEnd ()
	{
		isRotat = false;
		rotatTime = 0;
		isRotating = false;
	}

	public bool shipIsMoving ()
	{
		return isMoving;
	}

	public bool shipIsRotating ()
	{
		return isRotating;
	}

	/// <summary>
	/// Unsigned turn angle between the headings p0→p1 and p1→p2, used by CalcNeedTime.
	/// </summary>
	private float CalcArgF (Vector3 p0, Vector3 p1, Vector3 p2)
	{
		Vector3 v1 = (p1 - p0).normalized;
		Vector3 v2 = (p2 - p1).normalized;

		return Mathf.Abs (UsefulMath.angleAroundAxis (v1, v2, Vector3.up));
	}

	private float CalcArgFF (Vector3 p0, Vector3 p1, Vector3 p2)
	{
		Vector3 v1 = (p1 - p0).normalized;
		Vector3 v2 = (p2 - p1).normalized;

		return UsefulMath.angleAroundAxis (v1, v2, Vector3.up);
	}

	/// <summary>
	/// Estimates a whole path's duration with the same formula as the legs, at height 0 and with
	/// unsigned turns. If secPoint is zero, it assumes a point 10 units behind the first waypoint
	/// on -z, which means an initial heading of +z.
	/// </summary>
	private float CalcNeedTime (ArrayList array, Vector3 secPoint, float v, float rT)
	{
		float needT = 0f;
		int n = array.Count;
		for (int i = 0; i < n; i++) {
			if (i == 0) {
				continue;
			} else if (i == 1) {
				Vector2 tempP0 = (Vector2)array [i-1];
				Vector3 p0 = new Vector3 (tempP0.x, 0, tempP0.y);
				Vector2 tempP1 = (Vector2)array [i];
				Vector3 p1 = new Vector3 (tempP1.x, 0, tempP1.y);

				if (secPoint == Vector3.zero) {
					secPoint = new Vector3 (p0.x, 0, p0.z - 10);
				}
				float ag = CalcArgF (secPoint, p0, p1);

				float rt = ag / 180 * rT;
				needT += rt;

				needT += Vector3.Distance (p0, p1) / v;
			} else {
				Vector2 tempP0 = (Vector2)array [i-2];
				Vector2 tempP1 = (Vector2)array [i-1];
				Vector2 tempP2 = (Vector2)array [i];

				Vector3 p0 = new Vector3 (tempP0.x, 0, tempP0.y);
				Vector3 p1 = new Vector3 (tempP1.x, 0, tempP1.y);
				Vector3 p2 = new Vector3 (tempP2.x, 0, tempP2.y);

				float ag = CalcArgF (p0, p1, p2);

				float rt = ag / 180 * rT;
				needT += rt;

				float t = Vector3.Distance (p1, p2) / v;
				needT += t;
			}
		}

		return needT;
	}

	private void wave ()
	{

	}

}
