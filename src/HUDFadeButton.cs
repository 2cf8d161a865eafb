using UnityEngine;

/// <summary>
/// Signature for fade watchers: the button's new alpha.
/// </summary>
public delegate void WatchAlpha(float alpha);

/// <summary>
/// On-screen button that fades between full alpha and a dimmed 0.4. It never goes fully invisible,
/// and it reports alpha changes to watchers.
/// </summary>
public class HUDFadeButton : MonoBehaviour {
	
	public enum FadeState { NotVisible=0, FadingIn, Visible, FadingOut, InstantOn, InstantOff }
	
	/// <summary>
	/// Starting in InstantOff makes the button dim on its first frame.
	/// </summary>
	HUDFadeButton.FadeState		m_state = FadeState.InstantOff;
	WatchAlpha					m_watchAlphaCallback;
	
	Material					m_material;
	
	/// <summary>
	/// Fade-out is slow, about 2.4 seconds from 1 to 0.4 at 0.25 per second. Fade-in takes about
	/// 0.06 seconds.
	/// </summary>
	float						m_fadeOutSpeed = 0.25f;
	float						m_fadeInSpeed = 10.0f;
	float						m_fadeOutValue = 0.4f;
	
	// Use this for initialization
	void Start () 
	{
		m_material = renderer.material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_state == FadeState.FadingIn)
		{
			Color tempColor = m_material.color;
			tempColor.a = Mathf.Clamp01( tempColor.a + Time.deltaTime * m_fadeInSpeed );
			
			if(tempColor.a == 1.0f)
				m_state = FadeState.Visible;
			
			ApplyToChildren( tempColor.a );
			
			m_material.color = tempColor;
			if(m_watchAlphaCallback != null)
				m_watchAlphaCallback( m_material.color.a );
		}
		else if(m_state == FadeState.FadingOut)
		{
			Color tempColor = m_material.color;
			// Clamped at m_fadeOutValue, so the exact equality test below is reliably reached.
			tempColor.a = Mathf.Clamp( tempColor.a - Time.deltaTime * m_fadeOutSpeed, m_fadeOutValue, 1.0f );
			
			ApplyToChildren( tempColor.a );
			
			if(tempColor.a == m_fadeOutValue)
				m_state = FadeState.NotVisible;
			
			m_material.color = tempColor;
			if(m_watchAlphaCallback != null)
				m_watchAlphaCallback( m_material.color.a );
		}
		else if(m_state == FadeState.InstantOn)
		{
			Color tempColor = m_material.color;
			tempColor.a = 1.0f;
			m_state = FadeState.Visible;
			m_material.color = tempColor;
			if(m_watchAlphaCallback != null)
				m_watchAlphaCallback( m_material.color.a );
		}
		else if(m_state == FadeState.InstantOff)
		{
			Color tempColor = m_material.color;
			tempColor.a = m_fadeOutValue;
			m_state = FadeState.NotVisible;
			m_material.color = tempColor;
			if(m_watchAlphaCallback != null)
				m_watchAlphaCallback( m_material.color.a );
		}
	}
	
	public void SetFullAlpha()
	{
		Color tempColor = m_material.color;
		tempColor.a = 1.0f;
		m_state = FadeState.Visible;
		m_material.color = tempColor;
		if(m_watchAlphaCallback != null)
			m_watchAlphaCallback( m_material.color.a );
	}
	
	public void SetState(FadeState newState)
	{
		m_state = newState;
	}
	
	public FadeState GetState()
	{
		return m_state;
	}
	
	public void AddWatchAlpha( WatchAlpha callback)
	{
		// Calls the new watcher with the current alpha right away, so it starts in sync. This
		// requires Start to have run.
		callback(m_material.color.a);
		m_watchAlphaCallback += callback;
	}
	
	public void RemoveWatchAlpha( WatchAlpha callback)
	{
		m_watchAlphaCallback -= callback;
	}
	
	void ApplyToChildren(float alpha)
	{
		int childCount = transform.childCount;
		
		for(int i=0; i<childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			
			// Only children with a main texture take the alpha, which leaves untextured parts as
			// they are.
			if(t.renderer && t.renderer.material.GetTexture("_MainTex") != null)
			{
				Color tempColor = t.renderer.material.color;
				tempColor.a = alpha;
				t.renderer.material.color = tempColor;
			}
		}
	}
}
