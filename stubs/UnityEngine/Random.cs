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

		public static Vector2 insideUnitCircle
		{
			get
			{
				float ang = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(ang) * r, Mathf.Sin(ang) * r);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float zz = Range(-1f, 1f), ang = value * Mathf.PI * 2f, r = Mathf.Sqrt(1f - zz * zz);
				return new Vector3(Mathf.Cos(ang) * r, Mathf.Sin(ang) * r, zz);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
