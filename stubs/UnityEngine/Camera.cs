// Plain stand-in of the Unity engine: Camera, projecting between world, viewport and screen from its transform, field of view (or orthographic size) and the Screen or target texture size.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		float m_aspect;

		// The enabled camera tagged "MainCamera" on an active object.
		public static Camera main {
			get {
				foreach(Camera cam in FindObjectsOfType<Camera>()) {
					if(cam.enabled && cam.CompareTag("MainCamera"))
						return cam;
				}
				return null;
			}
		}

		public static Camera[] allCameras {
			get {
				List<Camera> cams = new List<Camera>();
				foreach(Camera cam in FindObjectsOfType<Camera>()) {
					if(cam.enabled)
						cams.Add(cam);
				}
				return cams.ToArray();
			}
		}

		// Width over height of the target, unless set.
		public float aspect {
			get { return m_aspect > 0f ? m_aspect : Width() / Height(); }
			set { m_aspect = value; }
		}

		// x and y from 0 to 1 across the view, z the depth in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			float x = Vector3.Dot(d, transform.right);
			float y = Vector3.Dot(d, transform.up);
			float z = Vector3.Dot(d, transform.forward);
			float h = HalfHeight(z);
			return new Vector3(0.5f + 0.5f * x / (h * aspect), 0.5f + 0.5f * y / h, z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Width(), v.y * Height(), v.z);
		}

		// position.z is the depth in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float h = HalfHeight(position.z);
			float x = (position.x / Width() * 2f - 1f) * h * aspect;
			float y = (position.y / Height() * 2f - 1f) * h;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		// From the near plane, away from the eye (or straight ahead when orthographic).
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}

		// Half the view's height at depth z.
		float HalfHeight(float z) {
			return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		float Width() {
			return targetTexture != null ? targetTexture.width : Screen.width;
		}

		float Height() {
			return targetTexture != null ? targetTexture.height : Screen.height;
		}
	}
}
