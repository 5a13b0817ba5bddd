// UnityEngine stand-in: Random, the engine's static random number source (backed by System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly object s_Lock = new object();
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			lock (s_Lock)
			{
				s_Seed = seed;
				s_Rng = new System.Random(seed);
			}
		}

		// In [0, 1], both ends included.
		public static float value
		{
			get
			{
				lock (s_Lock)
					return s_Rng.Next(0, 0x1000001) / 16777216f;
			}
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min included, max excluded; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			lock (s_Lock)
			{
				if (min < max)
					return s_Rng.Next(min, max);
				return (int)(min - s_Rng.NextInt64((long)min - max));
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(Mathf.Max(0f, 1f - z * z));
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}

		public static Quaternion rotation
		{
			get
			{
				float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}

		public static Quaternion rotationUniform
		{
			get { return rotation; }
		}
	}
}
