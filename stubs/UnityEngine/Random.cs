// Stand-in for UnityEngine.Random (Unity engine, not rebuilt): System.Random, seeded from env RANDOM_SEED when set.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = Seeded();
		static System.Random Seeded()
		{
			int seed;
			return int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out seed) ? new System.Random(seed) : new System.Random();
		}

		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
