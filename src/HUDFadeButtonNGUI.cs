/*
 * Fades an NGUI sprite and its direct child sprites between full alpha and a floor of 0.4, and
 * reports each alpha it sets to registered watchers. Callers choose a FadeState through SetState.
 * Update then moves alpha one step per frame, or sets it at once for the Instant states, and ends
 * in Visible or NotVisible, which it leaves alone. The sprite is fetched in Start, and
 * SetFullAlpha and AddWatchAlpha both read it.
 */
using UnityEngine;

public class HUDFadeButtonNGUI : MonoBehaviour {
	WatchAlpha m_watchAlphaCallback;
	UISprite m_sprite;
	
	/// <summary>
	/// Because the initial state is InstantOff, the first Update drops the sprite to the fade-out
	/// floor.
	/// </summary>
	private HUDFadeButton.FadeState m_state = HUDFadeButton.FadeState.InstantOff;
	private float m_fadeOutSpeed = 0.25f;
	private float m_fadeInSpeed = 10.0f;
	/// <summary>
	/// This is the lowest alpha a fade-out reaches. At 0.25 per second, a fade-out from 1 takes 2.4
	/// seconds to reach 0.4. At 10 per second, a fade-in from 0.4 takes 0.06 seconds.
	/// </summary>
	private float m_fadeOutValue = 0.4f;
	
	void Start()
	{
		m_sprite = GetComponent<UISprite>();
	}
	
	void Update() {
		if(m_state == HUDFadeButton.FadeState.FadingIn) {
			m_sprite.alpha = Mathf.Clamp01(m_sprite.alpha + Time.deltaTime * m_fadeInSpeed);
			if(m_sprite.alpha == 1) 
			{
				m_state = HUDFadeButton.FadeState.Visible;
			}
			ApplyToChildren(m_sprite.alpha);
			if(m_watchAlphaCallback != null)
			{
				m_watchAlphaCallback(m_sprite.alpha);
			}
		} else if(m_state == HUDFadeButton.FadeState.FadingOut) {
			// Clamping at the floor makes alpha land exactly on m_fadeOutValue, so the equality
			// test below can end the fade.
			m_sprite.alpha = Mathf.Clamp(m_sprite.alpha - Time.deltaTime * m_fadeOutSpeed, m_fadeOutValue, 1);
			ApplyToChildren(m_sprite.alpha);
			if(m_sprite.alpha == m_fadeOutValue) 
			{
				m_state = HUDFadeButton.FadeState.NotVisible;
			}
			
			if(m_watchAlphaCallback != null)
			{
				m_watchAlphaCallback(m_sprite.alpha);
			}
		} else if(m_state == HUDFadeButton.FadeState.InstantOn) {
			m_sprite.alpha = 1;
			m_state = HUDFadeButton.FadeState.Visible;
			if(m_watchAlphaCallback != null)
			{
				m_watchAlphaCallback(m_sprite.alpha);
			}
		} else if(m_state == HUDFadeButton.FadeState.InstantOff) {
			// The Instant states do not call ApplyToChildren, so child sprites keep whatever alpha
			// they had before.
			m_sprite.alpha = m_fadeOutValue;
			m_state = HUDFadeButton.FadeState.NotVisible;
			if(m_watchAlphaCallback != null)
			{
				m_watchAlphaCallback(m_sprite.alpha);
			}
		}
	}
	
	public void SetFullAlpha()
	{
		m_state = HUDFadeButton.FadeState.Visible;
		m_sprite.alpha = 1;
		if(m_watchAlphaCallback != null)
		{
			m_watchAlphaCallback(m_sprite.alpha);
		}
	}
	
	public void SetState(HUDFadeButton.FadeState newState) {
		m_state = newState;
	}
	
	public HUDFadeButton.FadeState GetState() {
		return m_state;
	}
	
	/// <summary>
	/// The new watcher is called with the current alpha before it is added, so it starts in sync
	/// without waiting for a change.
	/// </summary>
	public void AddWatchAlpha(WatchAlpha callback)
	{
		callback(m_sprite.alpha);
		m_watchAlphaCallback += callback;
	}
	
	public void RemoveWatchAlpha(WatchAlpha callback)
	{
		m_watchAlphaCallback -= callback;
	}
	
	void ApplyToChildren(float alpha)
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			UISprite sprite = child.GetComponent<UISprite>();
			if(sprite != null)
			{
				sprite.alpha = alpha;
			}
		}
	}
}
