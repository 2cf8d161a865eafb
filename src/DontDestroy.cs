/*
 * Keeps this object alive across scene loads, starting from Start.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    void Start()
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
