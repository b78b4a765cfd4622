// Stands in for Unity's engine: Random (Unity's xorshift128, deterministic for a seed).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		private static State s = Seeded(Environment.TickCount);

		private static State Seeded(int seed)
		{
			State st;
			st.s0 = (uint)seed;
			st.s1 = st.s0 * 1812433253u + 1u;
			st.s2 = st.s1 * 1812433253u + 1u;
			st.s3 = st.s2 * 1812433253u + 1u;
			return st;
		}

		private static uint Next()
		{
			uint t = s.s0 ^ (s.s0 << 11);
			s.s0 = s.s1;
			s.s1 = s.s2;
			s.s2 = s.s3;
			s.s3 = s.s3 ^ (s.s3 >> 19) ^ t ^ (t >> 8);
			return s.s3;
		}

		public static void InitState(int seed) => s = Seeded(seed);

		public static State state { get => s; set => s = value; }

		// A float in [0, 1], both ends included.
		private static float value => (Next() & 0x7FFFFFu) / 8388607f;

		/// <summary>An int in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			if (min >= max)
			{
				return min;
			}
			return (int)(min + (long)(Next() % (ulong)((long)max - min)));
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = value * Math.PI * 2.0, r = Math.Sqrt(value);
				return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
			}
		}
	}
}
