// Plain stand-in of the Unity engine: Ray, Bounds, LayerMask and Physics queries (ray and sphere casts, sphere overlaps) over the world bounds of the active, enabled colliders.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Ray {
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction) {
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin {
			get { return m_origin; }
		}

		public Vector3 direction {
			get { return m_direction; }
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		public Transform transform {
			get { return collider != null ? collider.transform : null; }
		}
	}

	// An axis-aligned box.
	public struct Bounds {
		Vector3 m_center;
		Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size) {
			m_center = center;
			m_extents = size * 0.5f;
		}

		public Vector3 center {
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size {
			get { return m_extents * 2f; }
			set { m_extents = value * 0.5f; }
		}

		public Vector3 extents {
			get { return m_extents; }
			set { m_extents = value; }
		}

		public Vector3 min {
			get { return m_center - m_extents; }
		}

		public Vector3 max {
			get { return m_center + m_extents; }
		}

		internal void Encapsulate(Vector3 point) {
			Vector3 lo = min, hi = max;
			lo = new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z));
			hi = new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z));
			m_center = (lo + hi) * 0.5f;
			m_extents = (hi - lo) * 0.5f;
		}

		// The point of the box nearest to point.
		internal Vector3 ClosestPoint(Vector3 point) {
			Vector3 lo = min, hi = max;
			return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
		}
	}

	// The project's layers: Unity's built-in ones, the game's (Globals.LAYER_*) and the icon cameras' RTT.
	public struct LayerMask {
		static readonly string[] m_names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"Player", "Floor", "UI", "HUD", "GlobalUI", "Enemy", "Chest", "Obstacle",
			"RTT", "", "Pickup", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		int m_mask;

		public static implicit operator int(LayerMask mask) {
			return mask.m_mask;
		}

		public static implicit operator LayerMask(int mask) {
			LayerMask m = new LayerMask();
			m.m_mask = mask;
			return m;
		}

		public static int NameToLayer(string layerName) {
			return layerName == "" ? -1 : System.Array.IndexOf(m_names, layerName);
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(origin, direction.normalized, 0f, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(origin, direction.normalized, radius, out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach(Collider c in Colliders(-1)) {
				if((c.bounds.ClosestPoint(position) - position).magnitude <= radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> Colliders(int layerMask) {
			List<Collider> list = new List<Collider>();
			foreach(Collider c in Object.FindObjectsOfType<Collider>()) {
				if(c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					list.Add(c);
			}
			return list;
		}

		// The nearest collider a sphere of radius (0 for a ray) meets moving along direction; colliders it
		// starts in are not hit.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach(Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				float t;
				if(!Sweep(b, origin, direction, radius, out t) || t > distance || (found && t >= hitInfo.distance))
					continue;
				Vector3 center = origin + direction * t;
				Vector3 point = b.ClosestPoint(center);
				Vector3 normal = center - point;
				hitInfo.point = point;
				hitInfo.normal = normal.magnitude > 1e-4f ? normal.normalized : FaceNormal(b, point);
				hitInfo.distance = t;
				hitInfo.collider = c;
				found = true;
			}
			return found;
		}

		// The first t >= 0 at which origin + direction * t comes within radius of the box.
		static bool Sweep(Bounds b, Vector3 origin, Vector3 direction, float radius, out float t) {
			t = 0f;
			float t0, t1;
			Bounds grown = new Bounds(b.center, b.size + Vector3.one * (2f * radius));
			if(Gap(b, origin) <= radius || !Slab(grown, origin, direction, out t0, out t1) || t1 < 0f)
				return false;
			t = Mathf.Max(t0, 0f);
			if(Gap(b, origin + direction * t) <= radius + 1e-4f)
				return true;
			// Past an edge or corner of the grown box: the gap is convex along the line, so find its
			// lowest point, then the first point within radius before it.
			float lo = t, hi = t1;
			for(int i = 0; i < 60; i++) {
				float a = lo + (hi - lo) / 3f, c = hi - (hi - lo) / 3f;
				if(Gap(b, origin + direction * a) <= Gap(b, origin + direction * c))
					hi = c;
				else
					lo = a;
			}
			if(Gap(b, origin + direction * lo) > radius)
				return false;
			hi = lo;
			lo = t;
			for(int i = 0; i < 60; i++) {
				float m = (lo + hi) * 0.5f;
				if(Gap(b, origin + direction * m) <= radius)
					hi = m;
				else
					lo = m;
			}
			t = hi;
			return true;
		}

		static float Gap(Bounds b, Vector3 point) {
			return (b.ClosestPoint(point) - point).magnitude;
		}

		// Where the line enters and leaves the box.
		static bool Slab(Bounds b, Vector3 origin, Vector3 direction, out float tMin, out float tMax) {
			tMin = float.NegativeInfinity;
			tMax = float.PositiveInfinity;
			for(int i = 0; i < 3; i++) {
				float o = Axis(origin, i), d = Axis(direction, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
				if(Mathf.Abs(d) < 1e-8f) {
					if(o < lo || o > hi)
						return false;
					continue;
				}
				float a = (lo - o) / d, c = (hi - o) / d;
				tMin = Mathf.Max(tMin, Mathf.Min(a, c));
				tMax = Mathf.Min(tMax, Mathf.Max(a, c));
			}
			return tMin <= tMax;
		}

		// The outward normal of the face point lies on.
		static Vector3 FaceNormal(Bounds b, Vector3 point) {
			Vector3 q = point - b.center, e = b.extents;
			float dx = Mathf.Abs(q.x) - e.x, dy = Mathf.Abs(q.y) - e.y, dz = Mathf.Abs(q.z) - e.z;
			if(dx >= dy && dx >= dz)
				return new Vector3(q.x >= 0f ? 1f : -1f, 0f, 0f);
			if(dy >= dz)
				return new Vector3(0f, q.y >= 0f ? 1f : -1f, 0f);
			return new Vector3(0f, 0f, q.z >= 0f ? 1f : -1f);
		}

		static float Axis(Vector3 v, int i) {
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}
	}
}
