// Replaces NGUI: UIPanel, the group of widgets that fades together and clips to a region.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	// Size of the clip region; zero means the panel does not clip and sees the whole screen.
	public Vector2 clipSize;

	float m_alpha = 1.0f;

	public float alpha {
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public float width {
		get { return GetViewSize().x; }
	}

	public Vector2 GetViewSize() {
		if(clipSize != Vector2.zero)
			return clipSize;
		return new Vector2(Screen.width, Screen.height);
	}
}
