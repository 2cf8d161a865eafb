/*
 * Pulses the object's uniform scale by sampling a curve at a progress value that loops over 0 to 1
 * at m_pulseSpeed cycles per second.
 */
using UnityEngine;

public class CharacterHighlight : FadeObjBase
{
	public AnimationCurve m_pulseScale;
	float m_progress = 0.0f;
	public float m_pulseSpeed = 1.0f;
	
	void Update()
	{
		m_progress += Time.deltaTime * m_pulseSpeed;
		if (m_progress > 1.0f)
			m_progress = m_progress - Mathf.Floor(m_progress);
		float scale = m_pulseScale.Evaluate(m_progress);
		Vector3 newScale = new Vector3(scale, scale, scale);
		transform.localScale = newScale;
	}
}
