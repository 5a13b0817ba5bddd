// UnityEngine stand-in: Random, the engine's static random number source (backed by System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly object s_Lock = new object();
		static readonly System.Random s_Rng = new System.Random(Environment.TickCount);

		// min included, max excluded; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			lock (s_Lock)
				return min < max ? s_Rng.Next(min, max) : (int)(min - s_Rng.NextInt64((long)min - max));
		}
	}
}
