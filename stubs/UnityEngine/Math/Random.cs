// Stand-in for UnityEngine.Random (not the real engine): the engine's static random source; Range(int, int)
// excludes max, Range(float, float) includes it; InitState makes runs repeatable.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();
		static int s_Seed;

		public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }

		// 0..1 inclusive, as the engine's value.
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? min + s_Rng.Next(max - min) : max + 1 + s_Rng.Next(min - max);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Rng.NextDouble() * 2.0 - 1.0, a = s_Rng.NextDouble() * 2.0 * Math.PI, r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0); } }
	}
}
