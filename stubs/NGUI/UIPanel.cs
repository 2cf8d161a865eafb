// Replaces NGUI: UIPanel, the group of widgets that fades together; it sees the whole screen.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	float m_alpha = 1.0f;

	public float alpha {
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public float width {
		get { return GetViewSize().x; }
	}

	public Vector2 GetViewSize() {
		return new Vector2(Screen.width, Screen.height);
	}
}
