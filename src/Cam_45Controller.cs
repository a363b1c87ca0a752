/*
 * Each late update eases the pitch toward downPitch while laid down and toward upPitch otherwise;
 * reaching the operate state clears the laid-down flag.
 */
using UnityEngine;

//45度视角相机: 回放时放平(俯视更低), 操作时抬起
public class Cam_45Controller : MonoBehaviour
{
	public bool controlling = true;
	public float upPitch = 60f;
	public float downPitch = 45f;
	public float turnSpeed = 30f;
	[HideInInspector]
	public bool isLayDown = false;

	public void layDown(bool down)
	{
		isLayDown = down;
	}

	void LateUpdate()
	{
		if (isLayDown && Game.getGame().gameState == GameStateType.GAME_STATE_TYPE_OPERATE)
		{
			layDown(false);
		}
		Vector3 e = transform.eulerAngles;
		float target = isLayDown ? downPitch : upPitch;
		// The step is capped at turnSpeed degrees per second, e.g. 30 × 1/30 s gives 1° per frame
		// at 30 fps.
		e.x = Mathf.MoveTowardsAngle(e.x, target, turnSpeed * CTimer.getDeltaTime());
		transform.eulerAngles = e;
	}
}
