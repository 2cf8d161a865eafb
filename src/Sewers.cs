/*
 * Swaps in a fixed ambient light color on Start and restores the earlier one on destroy.
 */
using UnityEngine;

public class Sewers : MonoBehaviour
{
	private Color m_lastAmbientColor;
	
	void Start()
	{
		m_lastAmbientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = new Color ( 0.72f, 0.76f, 0.59f );
	}
	
	void OnDestroy()
	{
		RenderSettings.ambientLight = m_lastAmbientColor;
	}
}
