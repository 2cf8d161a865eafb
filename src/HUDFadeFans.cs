/*
 * Shows or hides a list of fan objects, together with the first child icon of each, by setting
 * material alpha. It can also wait a set time before hiding. Start collects the icons in fan
 * order, so index i in both lists refers to the same fan, and SetFanAlpha and SetMaterial rely on
 * that pairing. SetState picks a state, and Update acts on it once and then settles in NotVisible
 * or Visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDFadeFans : MonoBehaviour {
	
	public List<GameObject> fans;
	List<GameObject> m_icons = new List<GameObject>();
	public enum FadeFansState {
		InstantOff = 0,
		NotVisible,
		InstantOn,
		Visible,
		DelayedOff,
	};
	
	FadeFansState m_state = FadeFansState.InstantOff;
	
	/// <summary>
	/// Seconds left before DelayedOff switches to InstantOff. SetState reloads it from m_fadeDelay.
	/// </summary>
	float m_fanDelay = 0.0f;
	public float m_fadeDelay = 0.1f;
	
	void Start () {
		for(int i = 0; i < fans.Count; i++)
		{
			Transform iconChild = fans[i].transform.GetChild(0);
			if(iconChild != null)
			{
				m_icons.Add(iconChild.gameObject);
			}
		}
	}
	
	// Update is called once per frame.
	void Update () {
		if(m_state == FadeFansState.InstantOff) {
			SetFanAlpha (0);
			m_state = FadeFansState.NotVisible;
		} else if(m_state == FadeFansState.InstantOn) {
			SetFanAlpha (1);
			m_state = FadeFansState.Visible;
		} else if(m_state == FadeFansState.DelayedOff) {
			m_fanDelay -= Time.deltaTime;
			if(m_fanDelay <= 0)
			{
				m_state = FadeFansState.InstantOff;
			}
		}
	}
	
	void SetFanAlpha(float alpha) {
		for(int i = 0; i < fans.Count;i++) {
			Color fanColor = fans[i].renderer.material.color;
			fanColor.a = alpha;
			
			// An icon is shown only if its material has a main texture. SetMaterial(n, null)
			// clears that texture, so that icon stays hidden even while the fans are shown.
			if(alpha > 0)
			{
				if(m_icons[i].renderer.material.GetTexture("_MainTex") != null)
				{
					m_icons[i].renderer.enabled = true;
					m_icons[i].renderer.material.color = fanColor;
				}	
			}
			else
			{
				m_icons[i].renderer.enabled = false;
			}
			
			fans[i].renderer.material.color = fanColor;
		}
	}
	
	public void SetState(FadeFansState newState) {
		m_state = newState;
		if(m_state == FadeFansState.DelayedOff) {
			m_fanDelay = m_fadeDelay;
		}
	}
	
	public void SetMaterial(int fanNumber, Material mat) {
		if(mat == null)
		{
			m_icons[fanNumber].renderer.material.SetTexture("_MainTex", null);
			return;
		}
		
		// The icon's current color, including alpha, is kept across the material and shader swap,
		// so the icon's visible or hidden alpha is not reset.
		Color color = m_icons[fanNumber].renderer.material.color;
		
		m_icons[fanNumber].renderer.material = mat;
		m_icons[fanNumber].renderer.material.shader = Shader.Find ("Bramevan/Transparent with Color");
		
		m_icons[fanNumber].renderer.material.color = color;
	}
	
	public void DebugMe()
	{
		Debug.Log ("-=- Current State: " + m_state);
		for(int i = 0; i < fans.Count; i++)
		{
			Debug.Log ("Fan " + i + " alpha: " + fans[i].renderer.material.color.a);
		}
	}
}
