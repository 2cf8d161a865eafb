// Replaces NGUI: UITweener, the base of the interface animations; the game only turns them on and off.
using UnityEngine;

public class UITweener : MonoBehaviour {
}
