// Replaces NGUI: UICamera, the interface camera; its static touch state is set by the host.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		// Movement since the last event, and since the touch began.
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch;
}
