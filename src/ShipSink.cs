/*
 * Sinks a ship at a steady rate, lowering it by sinkDepth and tilting it by tiltAngle over
 * sinkTime, then destroys it.
 */
using UnityEngine;

//沉船: 倾斜着沉下去, 沉完销毁
public class ShipSink : MonoBehaviour
{
	public float sinkTime = 6f;
	public float sinkDepth = 12f;
	public float tiltAngle = 30f;
	public bool sinking = false;

	float _time;

	public void sink()
	{
		sinking = true;
		_time = 0;
	}

	void Update()
	{
		if (!sinking)
		{
			return;
		}
		float dt = CTimer.getDeltaTime();
		_time += dt;
		// The defaults give 2 units down and 5 degrees of tilt per second.
		transform.Translate(0, -sinkDepth / sinkTime * dt, 0, Space.World);
		transform.Rotate(Vector3.forward, tiltAngle / sinkTime * dt);
		if (_time >= sinkTime)
		{
			sinking = false;
			Destroy(gameObject);
		}
	}
}
