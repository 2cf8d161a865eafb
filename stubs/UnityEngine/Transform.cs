// Plain stand-in of the Unity engine: Transform, position, rotation and scale in a parent chain, world values computed for real.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space {
		World,
		Self,
	}

	public class Transform : Component, IEnumerable {
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		internal Transform() {
		}

		// Keeps the world position, rotation and scale, as in Unity.
		public Transform parent {
			get { return m_parent; }
			set {
				if (ReferenceEquals(m_parent, value))
					return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = LossyScale();
				bool was = m_gameObject.activeInHierarchy;
				if (!(m_parent is null))
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (!(value is null))
					value.m_children.Add(this);
				position = pos;
				rotation = rot;
				m_localScale = value is null ? scale : Divide(scale, value.LossyScale());
				m_gameObject.ActiveChanged(was);
			}
		}

		public Transform root {
			get { return m_parent is null ? this : m_parent.root; }
		}

		public int childCount {
			get { return m_children.Count; }
		}

		public Transform GetChild(int index) {
			// An index out of range throws the list's ArgumentOutOfRangeException here, while
			// Unity throws a UnityException.
			return m_children[index];
		}

		public IEnumerator GetEnumerator() {
			// Walks a copy of the child list taken at the call, so children added or removed
			// during the loop don't change it, unlike Unity, whose enumerator reads children by
			// index as it goes.
			return m_children.ToArray().GetEnumerator();
		}

		// "a/b" paths; inactive children are found too.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.m_children)
					if (child.m_gameObject.m_name == part) {
						next = child;
						break;
					}
				if (next is null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public Vector3 localPosition {
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale {
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position {
			get { return m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		internal Vector3 LossyScale() {
			return m_parent is null ? m_localScale : Vector3.Scale(m_parent.LossyScale(), m_localScale);
		}

		internal Vector3 TransformPoint(Vector3 point) {
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
			return m_parent is null ? p : m_parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = m_parent is null ? point : m_parent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public void Rotate(Vector3 eulerAngles) {
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
			else
				rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		public void Rotate(Vector3 axis, float angle) {
			m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir);
		}
	}
}
