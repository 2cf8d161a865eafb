// Replaces NGUI: UIScrollView, a panel whose content can be dragged; nothing drags it here.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	Vector3 m_startPosition;

	public UIPanel panel {
		get { return GetComponent<UIPanel>(); }
	}

	void Awake() {
		m_startPosition = transform.localPosition;
	}

	// Puts the view back where it started.
	public void ResetPosition() {
		transform.localPosition = m_startPosition;
	}
}
