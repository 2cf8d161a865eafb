/*
 * Activates the GlobalUI singleton's game object when this component wakes.
 */
using UnityEngine;

public class UIBootstrap : MonoBehaviour
{

    private GlobalUI m_globalui;

    void Awake()
    {
        m_globalui = NUSingletonMonoBehaviour<GlobalUI>.Instance;
        m_globalui.gameObject.SetActive(true);
    }
}
