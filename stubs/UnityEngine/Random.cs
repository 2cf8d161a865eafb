// Plain stand-in of the Unity engine: Random, a seeded xorshift generator, repeatable for a given seed.
namespace UnityEngine {
	public static class Random {
		internal const int m_iResetSeed = 1;

		static uint m_x, m_y, m_z, m_w;

		// Seeded from the clock when the game starts, as in Unity; Host.Reset() sets m_iResetSeed.
		static Random() {
			seed = System.Environment.TickCount;
		}

		// Reading gives the first word of the current state, so it moves on as numbers are drawn.
		public static int seed {
			get { return (int)m_x; }
			set {
				m_x = (uint)value;
				m_y = m_x * 1812433253u + 1;
				m_z = m_y * 1812433253u + 1;
				m_w = m_z * 1812433253u + 1;
			}
		}

		static uint Next() {
			uint t = m_x ^ (m_x << 11);
			m_x = m_y;
			m_y = m_z;
			m_z = m_w;
			m_w = m_w ^ (m_w >> 19) ^ t ^ (t >> 8);
			return m_w;
		}

		// 0 to 1, both included.
		public static float value {
			get { return (float)(Next() / (double)uint.MaxValue); }
		}

		// max included.
		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// max excluded.
		public static int Range(int min, int max) {
			if (max <= min)
				return min;
			return min + (int)(Next() % (uint)(max - min));
		}
	}
}
