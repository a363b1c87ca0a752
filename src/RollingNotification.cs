using UnityEngine;

// Whether the lobby scene is ready to show rolling notifications (set false while it loads, true once started).
public static class RollingNotification
{
	public static bool sceneReady;

	public static void SetSceneReady(bool ready)
	{
		sceneReady = ready;
	}
}
