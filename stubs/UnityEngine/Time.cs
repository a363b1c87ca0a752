// Stand-in for UnityEngine.Time, advanced by Engine.Frame.
namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }
		internal static float levelLoadTime;

		internal static void Advance(float realDelta)
		{
			frameCount++;
			deltaTime = realDelta * _timeScale;
			time += deltaTime;
			// Grows only by frame deltas; Unity's realtimeSinceStartup reads the clock at each
			// call.
			realtimeSinceStartup += realDelta;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}
}
