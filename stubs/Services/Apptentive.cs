// Plain stand-in of the Apptentive feedback service: logs each engaged event and shows nothing.
using UnityEngine;

public static class Apptentive {
	public static void Engage(string eventName) {
		Debug.Log("Apptentive: engaged " + eventName + "; nothing shown");
	}
}
