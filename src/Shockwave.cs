using UnityEngine;

/// <summary>
/// Ring effect of a blast: Play shows it, grows it from nothing to its set size over a short time
/// and hides it again.
/// </summary>
public class Shockwave : MonoBehaviour
{
	public float duration = 0.5f;
	
	private Vector3 m_fullScale;
	private float m_fTime = -1.0f;
	
	void Awake()
	{
		m_fullScale = transform.localScale;
	}
	
	/// <summary>
	/// Hidden until played; a Play before the first frame keeps it shown.
	/// </summary>
	void Start()
	{
		if(m_fTime < 0.0f)
		{
			gameObject.SetActive(false);
		}
	}
	
	public void Play()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		m_fTime = 0.0f;
	}
	
	void Update()
	{
		if(m_fTime < 0.0f)
		{
			return;
		}
		
		m_fTime += Time.deltaTime;
		transform.localScale = m_fullScale * Mathf.Clamp01(m_fTime / duration);
		
		if(m_fTime >= duration)
		{
			m_fTime = -1.0f;
			transform.localScale = m_fullScale;
			gameObject.SetActive(false);
		}
	}
}
