// Plain stand-in of the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be enabled).
namespace UnityEngine {
	public partial class Component : Object {
		/// <summary>
		/// Component hands its name, tag, component lookups and SendMessage calls to the GameObject
		/// in m_gameObject, and DestroyNow removes it from that object; Behaviour's enabled setter
		/// tells MonoBehaviours only on a real change.
		/// </summary>
		internal GameObject m_gameObject;

		public Component() {
		}

		public GameObject gameObject {
			get { return m_gameObject; }
		}

		public Transform transform {
			get { return m_gameObject.m_transform; }
		}

		public override string name {
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public string tag {
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string tag) {
			return m_gameObject.CompareTag(tag);
		}

		public T GetComponent<T>() {
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName) {
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value) {
			m_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			m_gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			m_gameObject.SendMessage(methodName, value, options);
		}

		internal void DestroyNow() {
			if (this is MonoBehaviour mb) {
				mb.Sleep();
				if (mb.m_bAwake)
					mb.Send("OnDestroy", null, false);
				mb.StopEverything();
			}
			m_gameObject.m_components.Remove(this);
			m_bDestroyed = true;
		}
	}

	public class Behaviour : Component {
		internal bool m_bEnabled = true;

		// Toggling sends OnEnable/OnDisable when the object is active.
		public bool enabled {
			get { return m_bEnabled; }
			set {
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				if (this is MonoBehaviour mb)
					mb.EnabledChanged();
			}
		}
	}
}
