// Plain stand-in of the Unity engine: AudioSource plays nothing but keeps whether it plays, from Play until Stop or until its clip's length has passed (unless looping).
namespace UnityEngine {
	public class AudioClip : Object {
		float m_length = 1f;

		public AudioClip() {
		}

		// For the host: a clip of the given seconds.
		public AudioClip(float length) {
			m_length = length;
		}

		public float length {
			get { return m_length; }
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;

		bool m_playing;
		// Real time at which the clip ends.
		float m_end;

		public bool isPlaying {
			get { return m_playing && (loop || Time.realtimeSinceStartup < m_end); }
		}

		public void Play() {
			m_playing = clip != null;
			if(m_playing)
				m_end = Time.realtimeSinceStartup + clip.length / Mathf.Abs(pitch);
		}

		public void Stop() {
			m_playing = false;
		}
	}
}
