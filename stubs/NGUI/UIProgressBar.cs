// Replaces NGUI: UIProgressBar, a bar filled by a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	float m_value = 1.0f;

	public float value {
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
