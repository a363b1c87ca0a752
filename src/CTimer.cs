using UnityEngine;

// The game's clock: the time of the last frame.
public static class CTimer
{
	public static float getDeltaTime()
	{
		return Time.deltaTime;
	}
}
