// Plain stand-in of the Flurry analytics service: logs that analytics started and sends nothing.
using UnityEngine;

public class Flurry {
	public void Initialize(string key) {
		Debug.Log("Flurry: analytics started with key " + key);
	}
}
