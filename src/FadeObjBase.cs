using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a renderer's material alpha from 0 up to 1 whenever the object is enabled.
/// </summary>
public class FadeObjBase : MonoBehaviour {
	
	protected Color	m_color;
	protected float	m_colorAlphaSpeed = 5;
	
	void Awake()
	{
		m_color = renderer.material.color;
		m_color.a = 0;
	}
	
	void OnEnable()
	{
		// The fade is started from an IEnumerator, which StopCoroutine by name cannot stop, so an
		// earlier fade is stopped with the rest.
		StopAllCoroutines();
		StartCoroutine(FadeEnumerate(m_color.a, 1, false));
	}
	
	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(FadeEnumerate(m_color.a, 0, true));
	}

	IEnumerator FadeEnumerate(float start, float end, bool deactivate)
	{
		float progress = 0;
		while(progress < 1)
		{
			// At speed 5 a fade lasts about 0.2 seconds. Lerp clamps, so alpha ends exactly on the
			// target.
			progress += Time.deltaTime * m_colorAlphaSpeed;
			m_color.a = Mathf.Lerp(start, end, progress);
			renderer.material.color = m_color;
			yield return null;
		}
		
		if(deactivate)
			gameObject.SetActive(false);
	}
}
