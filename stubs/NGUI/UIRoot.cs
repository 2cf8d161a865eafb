// Replaces NGUI: UIRoot, the top of an interface with its design size in pixels.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	public int manualWidth = 1280;
	public int manualHeight = 720;
}
