// Plain stand-in of the Unity engine: GameObject, one Transform and its components, with activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver,
	}

	public partial class GameObject : Object {
		// Every live GameObject, in creation order (prefabs too: they are never active in hierarchy).
		internal static List<GameObject> m_all = new List<GameObject>();

		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_bActive = true;
		internal bool m_bPrefab;
		internal bool m_bKeep;
		internal string m_tag = "Untagged";
		internal int m_iLayer;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			m_name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_all.Add(this);
		}

		public Transform transform {
			get { return m_transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public string tag {
			get { return m_tag; }
			// Any string is stored as the tag here, while Unity throws when the tag is not defined
			// in the project's tag list.
			set { m_tag = value; }
		}

		public int layer {
			get { return m_iLayer; }
			// Any value is kept here, while Unity logs an error for a layer outside 0 to 31.
			set { m_iLayer = value; }
		}

		public bool CompareTag(string tag) {
			// This is a plain string comparison, so a tag that is not defined just gives false
			// here, while Unity logs an error for it.
			return m_tag == tag;
		}

		public bool activeSelf {
			get { return m_bActive; }
		}

		public bool activeInHierarchy {
			get {
				if (!m_bActive || m_bPrefab || m_bDestroyed)
					return false;
				Transform parent = m_transform.m_parent;
				return parent is null || parent.m_gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (m_bActive == value)
				return;
			bool was = activeInHierarchy;
			m_bActive = value;
			ActiveChanged(was);
		}

		internal void ActiveChanged(bool was) {
			bool now = activeInHierarchy;
			if (now && !was)
				WakeTree();
			else if (was && !now)
				SleepTree();
		}

		// Awake/OnEnable down the hierarchy, skipping inactive branches.
		internal void WakeTree() {
			if (!m_bActive)
				return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb)
					mb.Wake();
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject.WakeTree();
		}

		// OnDisable down the hierarchy and its coroutines stopped.
		internal void SleepTree() {
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb)
					mb.Sleep();
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject.SleepTree();
		}

		void CollectTree(List<GameObject> list) {
			list.Add(this);
			foreach (Transform child in m_transform.m_children)
				child.m_gameObject.CollectTree(list);
		}

		internal void DestroyNow() {
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			SleepTree();
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_bAwake && !mb.m_bDestroyed)
						mb.Send("OnDestroy", null, false);
			Transform parent = m_transform.m_parent;
			if (!(parent is null))
				parent.m_children.Remove(m_transform);
			foreach (GameObject go in tree) {
				foreach (Component c in go.m_components) {
					if (c is MonoBehaviour mb)
						mb.StopEverything();
					c.m_bDestroyed = true;
				}
				go.m_bDestroyed = true;
				m_all.Remove(go);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb)
				mb.Wake();
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_components)
				if (c is T t)
					return t;
			return default(T);
		}

		internal Component GetComponent(Type type) {
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			List<T> list = new List<T>();
			CollectInChildren(list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> list = new List<T>();
			CollectInChildren(list, true);
			return list.ToArray();
		}

		// Depth first from this object; inactive children are skipped.
		void CollectInChildren<T>(List<T> list, bool self) {
			// Because self is always passed as true, this object's own components are collected
			// even when it is inactive. Unity's GetComponentInChildren and GetComponentsInChildren
			// without includeInactive return only components on active objects, this one included.
			if (!self && !m_bActive)
				return;
			foreach (Component c in m_components)
				if (c is T t)
					list.Add(t);
			foreach (Transform child in m_transform.m_children)
				child.m_gameObject.CollectInChildren(list, false);
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		// Every MonoBehaviour of an active object, enabled or not, receives it.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_bDestroyed)
						received |= mb.Send(methodName, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Active objects only, by name.
		public static GameObject Find(string name) {
			foreach (GameObject go in m_all)
				if (go.m_name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
