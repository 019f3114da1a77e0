// Stand-in for UnityEngine's Random (one shared, seedable generator; tests call InitSeed for repeatable runs).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random(Environment.TickCount);

		public static void InitSeed(int seed)
		{
			s_Rng = new System.Random(seed);
		}

		// 0..1, both ends included.
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded; an empty range gives min.
		public static int Range(int min, int max) { return max > min ? s_Rng.Next(min, max) : min; }
	}
}
