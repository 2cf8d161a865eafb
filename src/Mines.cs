/*
 * While this component exists, it replaces the scene's ambient light with a warm colour and
 * restores the previous colour on destroy.
 */
using UnityEngine;

public class Mines : MonoBehaviour 
{
  private Color m_lastAmbientColor;

  private void Start()
  {
    m_lastAmbientColor = RenderSettings.ambientLight;
    RenderSettings.ambientLight = new Color(.83f, .59f, .37f);
  }

  private void OnDestroy()
  {
    RenderSettings.ambientLight = m_lastAmbientColor;
  }
}
