// Plain stand-in of the Unity engine: coroutines and what they can wait for (null, seconds, end of frame, another coroutine, a level load).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public class WaitForSeconds : YieldInstruction {
		internal float m_fSeconds;

		public WaitForSeconds(float seconds) {
			m_fSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class AsyncOperation : YieldInstruction {
		internal bool m_bDone;

		public bool isDone {
			get { return m_bDone; }
		}

		public float progress {
			get { return m_bDone ? 1f : 0f; }
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal static List<Coroutine> m_running = new List<Coroutine>();

		MonoBehaviour m_owner;
		IEnumerator m_routine;
		string m_name;
		bool m_bDone;
		object m_wait;
		double m_dResume;
		int m_iFrame;

		// Runs at once up to its first yield.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
			if (!owner.m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			m_running.Add(co);
			co.Step();
			return co;
		}

		// Stops the owner's coroutines (only those started by that name when a name is given).
		internal static void Stop(MonoBehaviour owner, string name) {
			foreach (Coroutine co in m_running.ToArray())
				if (ReferenceEquals(co.m_owner, owner) && (name == null || co.m_name == name)) {
					co.m_bDone = true;
					m_running.Remove(co);
				}
		}

		void Step() {
			bool more = false;
			try {
				more = m_routine.MoveNext();
			}
			catch (Exception e) {
				Debug.LogError(e);
			}
			if (m_bDone)
				return;
			if (!more) {
				Finish();
				return;
			}
			object wait = m_routine.Current;
			if (wait is IEnumerator nested)
				wait = Start(m_owner, nested, null);
			m_wait = wait;
			m_iFrame = Time.frameCount;
			if (wait is WaitForSeconds seconds)
				m_dResume = Time.m_dTime + seconds.m_fSeconds;
		}

		// Whoever waits on this one goes on at once.
		void Finish() {
			m_bDone = true;
			m_running.Remove(this);
			foreach (Coroutine co in m_running.ToArray())
				if (!co.m_bDone && ReferenceEquals(co.m_wait, this))
					co.Step();
		}

		// After Update: coroutines that yielded on an earlier frame and whose wait is over.
		internal static void ResumePass() {
			foreach (Coroutine co in m_running.ToArray()) {
				if (co.m_bDone || co.m_iFrame >= Time.frameCount || co.m_wait is WaitForEndOfFrame)
					continue;
				if (co.m_wait is WaitForSeconds && Time.m_dTime < co.m_dResume)
					continue;
				if (co.m_wait is Coroutine other && !other.m_bDone)
					continue;
				if (co.m_wait is AsyncOperation op && !op.m_bDone)
					continue;
				co.Step();
			}
		}

		// After LateUpdate: those waiting for the end of this frame.
		internal static void EndOfFramePass() {
			List<KeyValuePair<Coroutine, object>> waiting = new List<KeyValuePair<Coroutine, object>>();
			foreach (Coroutine co in m_running)
				if (co.m_wait is WaitForEndOfFrame)
					waiting.Add(new KeyValuePair<Coroutine, object>(co, co.m_wait));
			foreach (KeyValuePair<Coroutine, object> pair in waiting)
				if (!pair.Key.m_bDone && ReferenceEquals(pair.Key.m_wait, pair.Value))
					pair.Key.Step();
		}
	}
}
