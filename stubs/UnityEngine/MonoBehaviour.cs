// Plain stand-in of the Unity engine: MonoBehaviour, the game's scripts, with messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal class Invocation {
			public MonoBehaviour m_owner;
			public string m_name;
			public double m_dTime;
			public float m_fRate;
			public bool m_bRepeat;
		}

		static Dictionary<(Type, string, bool), MethodInfo> m_methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static List<Invocation> m_invokes = new List<Invocation>();

		internal bool m_bAwake;
		internal bool m_bEnableSent;
		internal bool m_bStarted;

		// The most derived method of that name (any access level) with 0 or 1 parameter.
		static MethodInfo FindMethod(Type type, string name, bool hasArg) {
			(Type, string, bool) key = (type, name, hasArg);
			MethodInfo found;
			if (m_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int count = m.GetParameters().Length;
					if (count == 0)
						none = m;
					else if (count == 1)
						one = m;
				}
				found = hasArg ? (one ?? none) : (none ?? one);
			}
			m_methods[key] = found;
			return found;
		}

		// Calls the message if this script has it; an exception is logged and the frame goes on, as in Unity.
		internal bool Send(string name, object arg, bool hasArg) {
			MethodInfo m = FindMethod(GetType(), name, hasArg);
			if (m == null)
				return false;
			object result = null;
			try {
				result = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			if (result is IEnumerator routine)
				StartCoroutine(routine);
			return true;
		}

		internal void Wake() {
			if (m_bDestroyed || !m_gameObject.activeInHierarchy)
				return;
			if (!m_bAwake) {
				m_bAwake = true;
				Send("Awake", null, false);
			}
			if (m_bEnabled && !m_bEnableSent && !m_bDestroyed && m_gameObject.activeInHierarchy) {
				m_bEnableSent = true;
				Send("OnEnable", null, false);
			}
		}

		internal void Sleep() {
			if (m_bEnableSent) {
				m_bEnableSent = false;
				Send("OnDisable", null, false);
			}
			Coroutine.Stop(this, null);
		}

		internal void EnabledChanged() {
			if (!m_bAwake || !m_gameObject.activeInHierarchy)
				return;
			if (m_bEnabled && !m_bEnableSent) {
				m_bEnableSent = true;
				Send("OnEnable", null, false);
			}
			else if (!m_bEnabled && m_bEnableSent) {
				m_bEnableSent = false;
				Send("OnDisable", null, false);
			}
		}

		internal void StopEverything() {
			Coroutine.Stop(this, null);
			m_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, this));
		}

		// Each MonoBehaviour of each active object, in creation order; the list is taken before the pass.
		static List<MonoBehaviour> Live() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.m_all)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour mb)
							list.Add(mb);
			return list;
		}

		static bool Runs(MonoBehaviour mb) {
			return !mb.m_bDestroyed && mb.m_bEnabled && mb.m_gameObject.activeInHierarchy;
		}

		// Start once, before the first Update; scripts started here may create more, which start too.
		internal static void StartPass() {
			bool started = true;
			while (started) {
				started = false;
				foreach (MonoBehaviour mb in Live()) {
					if (mb.m_bStarted || !mb.m_bAwake || !Runs(mb) || DestroyDue(mb))
						continue;
					mb.m_bStarted = true;
					started = true;
					mb.Send("Start", null, false);
				}
			}
		}

		// As in Unity, a behaviour destroyed before its first frame never starts.
		static bool DestroyDue(MonoBehaviour mb) {
			foreach (var d in Object.m_destroyQueue)
				if (d.Value <= Time.m_dTime && (ReferenceEquals(d.Key, mb) || ReferenceEquals(d.Key, mb.m_gameObject)))
					return true;
			return false;
		}

		internal static void UpdatePass(string message) {
			foreach (MonoBehaviour mb in Live())
				if (mb.m_bStarted && Runs(mb))
					mb.Send(message, null, false);
		}

		internal static void SendToAll(string message, object arg) {
			foreach (MonoBehaviour mb in Live())
				if (!mb.m_bDestroyed)
					mb.Send(message, arg, true);
		}

		internal static void InvokePass() {
			foreach (Invocation inv in m_invokes.ToArray()) {
				if (!m_invokes.Contains(inv) || Time.m_dTime < inv.m_dTime)
					continue;
				if (inv.m_bRepeat)
					inv.m_dTime += inv.m_fRate;
				else
					m_invokes.Remove(inv);
				if (!inv.m_owner.Send(inv.m_name, null, false))
					Debug.LogError("Trying to Invoke method: " + inv.m_owner.GetType().Name + "." + inv.m_name + " couldn't be called.");
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Coroutine.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Coroutine.Start(this, routine, methodName);
		}

		// Only stops coroutines started by name, as in Unity.
		public void StopCoroutine(string methodName) {
			Coroutine.Stop(this, methodName);
		}

		public void StopAllCoroutines() {
			Coroutine.Stop(this, null);
		}

		public void Invoke(string methodName, float time) {
			m_invokes.Add(new Invocation { m_owner = this, m_name = methodName, m_dTime = Time.m_dTime + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			// A repeat rate of zero or less is accepted here. InvokePass then calls the method on
			// every pass without moving its time forward, while Unity throws for a rate not above
			// 0.00001.
			m_invokes.Add(new Invocation { m_owner = this, m_name = methodName, m_dTime = Time.m_dTime + time, m_fRate = repeatRate, m_bRepeat = true });
		}

		public void CancelInvoke() {
			m_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, this));
		}

		public void CancelInvoke(string methodName) {
			m_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, this) && i.m_name == methodName);
		}
	}
}
