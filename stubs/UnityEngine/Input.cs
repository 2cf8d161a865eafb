// Plain stand-in of the Unity engine: Input as the host sets it through Host (touches, mouse, keys; Down and Up hold for one frame), and the Screen size.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Only the keys the game names.
	public enum KeyCode {
		A,
		B,
		D,
		L,
		Q,
		S,
		T,
		W,
		X,
		Z,
		Space,
		LeftArrow,
		RightArrow
	}

	public static class Input {
		internal static Touch[] m_touches = new Touch[0];
		internal static Vector3 m_mousePosition;
		internal static bool m_mouse;
		internal static bool m_mouseDown;
		internal static bool m_mouseUp;
		internal static HashSet<KeyCode> m_keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> m_keysUp = new HashSet<KeyCode>();

		public static Touch[] touches {
			get { return (Touch[])m_touches.Clone(); }
		}

		public static Vector3 mousePosition {
			get { return m_mousePosition; }
		}

		// "Fire1" is the left mouse button.
		public static bool GetButtonDown(string buttonName) {
			return buttonName == "Fire1" && m_mouseDown;
		}

		public static bool GetButtonUp(string buttonName) {
			return buttonName == "Fire1" && m_mouseUp;
		}

		public static bool GetKeyUp(KeyCode key) {
			return m_keysUp.Contains(key);
		}
	}

	public static class Screen {
		internal static int m_width = 1024;
		internal static int m_height = 768;

		public static int width {
			get { return m_width; }
		}

		public static int height {
			get { return m_height; }
		}
	}
}
