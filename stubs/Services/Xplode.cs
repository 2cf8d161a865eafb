// Plain stand-in of the Iddiction Xplode promotion service: never has a promotion ready.
using UnityEngine;

namespace Iddiction {
	public delegate void PromotionLoadingCallback(bool isReadyToPresent, string error);

	public static class Xplode {
		public static void PresentPromotion(string place, PromotionLoadingCallback callback) {
			Debug.Log("Xplode: promotion asked for " + place);
			callback(false, "Xplode: no promotion ready at " + place + " (offline stand-in)");
		}
	}
}
