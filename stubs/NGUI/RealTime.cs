// Replaces NGUI: RealTime, time that runs on while Time.timeScale is 0. A hidden object kept across
// scene loads measures each frame's real delta.
using UnityEngine;

public class RealTime : MonoBehaviour {
	static RealTime m_instance;

	float m_lastTime;
	float m_delta;

	public static float time {
		get { return Time.realtimeSinceStartup; }
	}

	public static float deltaTime {
		get {
			if(m_instance == null) {
				GameObject go = new GameObject("_RealTime");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<RealTime>();
			}
			return m_instance.m_delta;
		}
	}

	void Awake() {
		m_lastTime = Time.realtimeSinceStartup;
	}

	void Update() {
		float now = Time.realtimeSinceStartup;
		m_delta = now - m_lastTime;
		m_lastTime = now;
	}
}
