// Plain stand-in of the Chartboost ad service: logs each interstitial request and shows no ad.
using UnityEngine;

namespace ChartboostSDK {
	public enum CBLocation {
		LevelStart,
		LevelComplete,
		MainMenu,
		Quit,
	}

	public static class CBExternal {
		public static void showInterstitial(CBLocation location) {
			Debug.Log("Chartboost: interstitial requested at " + location + "; no ad shown");
		}
	}
}
