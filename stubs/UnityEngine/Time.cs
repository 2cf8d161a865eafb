// Plain stand-in of the Unity engine: Time, advanced by Host.Frame.
namespace UnityEngine {
	public static class Time {
		// Scaled game time, kept in double so that frame sums stay exact enough for timers.
		internal static double m_dTime;
		static float m_fDeltaTime;
		static float m_fTimeScale = 1;
		static double m_dRealtime;
		static int m_iFrameCount;

		public static float deltaTime {
			get { return m_fDeltaTime; }
		}

		public static float time {
			get { return (float)m_dTime; }
		}

		public static float timeScale {
			get { return m_fTimeScale; }
			set { m_fTimeScale = value; }
		}

		public static float realtimeSinceStartup {
			get { return (float)m_dRealtime; }
		}

		public static int frameCount {
			get { return m_iFrameCount; }
		}

		internal static void Advance(float dt) {
			m_fDeltaTime = dt * m_fTimeScale;
			m_dTime += m_fDeltaTime;
			m_dRealtime += dt;
			m_iFrameCount++;
		}

		internal static void Reset() {
			m_dTime = 0;
			m_fDeltaTime = 0;
			m_fTimeScale = 1;
			m_dRealtime = 0;
			m_iFrameCount = 0;
		}
	}
}
