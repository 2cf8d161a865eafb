// Plain stand-in of the Unity engine: the host's input, screen size and contacts, and the per-frame work Unity's physics and input would do (moving rigidbodies, ending one-frame input flags).
using System.Collections.Generic;

namespace UnityEngine {
	public static partial class Host {
		// The left mouse button and the pointer; Down/Up hold for the next frame when the button changes.
		public static void SetMouse(Vector3 position, bool button0Down) {
			Input.m_mousePosition = position;
			if(button0Down != Input.m_mouse) {
				if(button0Down)
					Input.m_mouseDown = true;
				else
					Input.m_mouseUp = true;
			}
			Input.m_mouse = button0Down;
		}

		// The touches now on the screen (none to lift them all).
		public static void SetTouches(params Touch[] touches) {
			Input.m_touches = (Touch[])touches.Clone();
		}

		public static void SetKey(KeyCode key, bool down) {
			if(down == Input.m_keys.Contains(key))
				return;
			if(down) {
				Input.m_keys.Add(key);
			} else {
				Input.m_keys.Remove(key);
				Input.m_keysUp.Add(key);
			}
		}

		public static void SetScreenSize(int width, int height) {
			Screen.m_width = width;
			Screen.m_height = height;
		}

		// OnTriggerEnter(Collider) to each side about the other.
		public static void Trigger(Collider a, Collider b) {
			SendBoth("OnTriggerEnter", a, b, b, a);
		}

		public static void TriggerExit(Collider a, Collider b) {
			SendBoth("OnTriggerExit", a, b, b, a);
		}

		// OnCollisionEnter(Collision) to each side about the other.
		public static void Collide(Collider a, Collider b) {
			SendBoth("OnCollisionEnter", a, b, Contact(a, b), Contact(b, a));
		}

		public static void CollideExit(Collider a, Collider b) {
			SendBoth("OnCollisionExit", a, b, Contact(a, b), Contact(b, a));
		}

		// The message goes to the collider's object and to its Rigidbody's object if that is another.
		static void SendBoth(string message, Collider a, Collider b, object toA, object toB) {
			Send(message, a, toA);
			Send(message, b, toB);
		}

		static void Send(string message, Collider receiver, object arg) {
			receiver.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = receiver.AttachedRigidbody();
			if(body != null && body.gameObject != receiver.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// What receiver is told about other: the point of other's box nearest receiver's centre, the
		// normal pointing from there towards receiver.
		static Collision Contact(Collider receiver, Collider other) {
			Bounds box = other.bounds;
			Vector3 center = receiver.bounds.center;
			Vector3 point = box.ClosestPoint(center);
			Vector3 normal = center - point;
			if(normal.magnitude < 1e-4f)
				normal = center - box.center;
			if(normal.magnitude < 1e-4f)
				normal = Vector3.up;
			ContactPoint contact = new ContactPoint();
			contact.point = point;
			contact.normal = normal.normalized;
			Collision collision = new Collision();
			collision.collider = other;
			collision.rigidbody = other.AttachedRigidbody();
			collision.contacts = new ContactPoint[] { contact };
			return collision;
		}

		static partial void OnBeforeUpdate(float dt) {
			foreach(Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if(!body.isKinematic)
					body.transform.position += body.velocity * dt;
			}
		}

		static partial void OnAfterFrame() {
			Input.m_mouseDown = false;
			Input.m_mouseUp = false;
			Input.m_keysUp.Clear();
		}

		static partial void OnReset() {
			Input.m_touches = new Touch[0];
			Input.m_mousePosition = Vector3.zero;
			Input.m_mouse = false;
			Input.m_keys.Clear();
			OnAfterFrame();
			Screen.m_width = 1024;
			Screen.m_height = 768;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			Shader.Reset();
		}
	}
}
