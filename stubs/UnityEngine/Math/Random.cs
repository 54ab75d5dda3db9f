// Stand-in for the Unity engine's UnityEngine.Random (the engine can't be had here): a real
// xorshift128 generator, seeded at start as the engine does; InitState makes it repeatable.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The engine's shared random number generator.
	/// </summary>
	public static class Random
	{
		#region Fields

		private static uint s0, s1, s2, s3;

		#endregion

		#region Constructors

		static Random()
		{
			InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Seeds the generator, so the following numbers repeat for the same seed.
		/// </summary>
		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		private static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>
		/// A float in [0, 1], both ends included.
		/// </summary>
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		/// <summary>
		/// A float in [min, max], both ends included.
		/// </summary>
		public static float Range(float min, float max)
		{
			float t = value;
			return min * (1f - t) + max * t;
		}

		/// <summary>
		/// An int in [min, max): max is excluded; min when the two are equal. With max below min
		/// the result lies in (max, min].
		/// </summary>
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
			return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
		}

		#endregion
	}
}
