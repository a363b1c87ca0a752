// Stand-in for UnityEngine.Random: pseudo-random numbers (System.Random underneath).
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Rng = new System.Random();

		public static int seed
		{
			set { s_Rng = new System.Random(value); }
		}

		// float version: min and max inclusive
		public static float Range(float min, float max)
		{
			return min + (float)s_Rng.NextDouble() * (max - min);
		}

		// int version: max exclusive (returns min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Rng.Next(min, max);
		}

		public static float value { get { return (float)s_Rng.NextDouble(); } }
	}
}
