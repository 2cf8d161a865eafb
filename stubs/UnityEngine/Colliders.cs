// Plain stand-in of the Unity engine: colliders (as world bounds for Physics queries), Rigidbody and the Collision a host-delivered contact carries. No physics engine runs.
namespace UnityEngine {
	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		// The world axis-aligned box around the collider.
		public abstract Bounds bounds { get; }

		// The Rigidbody on this object or the nearest parent.
		internal Rigidbody AttachedRigidbody() {
			for(Transform t = transform; t != null; t = t.parent) {
				Rigidbody body = t.GetComponent<Rigidbody>();
				if(body != null)
					return body;
			}
			return null;
		}

		// The world box around a local box of the given center and size.
		protected Bounds WorldBox(Vector3 center, Vector3 size) {
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(ToWorld(center - e), Vector3.zero);
			for(int i = 1; i < 8; i++)
				b.Encapsulate(ToWorld(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return b;
		}

		protected Vector3 ToWorld(Vector3 point) {
			for(Transform t = transform; t != null; t = t.parent) {
				point = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, point);
			}
			return point;
		}

		// The largest world scale along the object's axes.
		protected float MaxScale() {
			Vector3 s = Vector3.one;
			for(Transform t = transform; t != null; t = t.parent)
				s = Vector3.Scale(s, t.localScale);
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get { return WorldBox(center, size); }
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds {
			get { return new Bounds(ToWorld(center), Vector3.one * (2f * radius * MaxScale())); }
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		// The long axis: 0 x, 1 y, 2 z.
		public int direction = 1;

		public override Bounds bounds {
			get {
				float d = 2f * radius, h = Mathf.Max(height, d);
				return WorldBox(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
			}
		}
	}

	// A unit cube scaled by its transform.
	public class MeshCollider : Collider {
		public override Bounds bounds {
			get { return WorldBox(Vector3.zero, Vector3.one); }
		}
	}

	public enum ForceMode {
		VelocityChange
	}

	// Moved by velocity each frame unless kinematic (Host.OnBeforeUpdate); no gravity, no collision response.
	public class Rigidbody : Component {
		public Vector3 velocity = Vector3.zero;
		public bool isKinematic;

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public struct ContactPoint {
		public Vector3 point { get; internal set; }
		// Points from the other collider towards the receiver.
		public Vector3 normal { get; internal set; }
	}

	// What a receiver is told about the collider it touched.
	public class Collision {
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }

		// The other's Rigidbody object if it has one, else its collider's.
		public GameObject gameObject {
			get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}
	}
}
