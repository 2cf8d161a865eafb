using UnityEngine;

// The start of every test: an empty engine world holding the example's placeholder scenes and prefabs.
public static class World {
	public const float DT = 1f / 30f;

	public static void Begin() {
		Host.Reset();
		Inventory.Instance.ClearItems();
		Placeholders.Register();
	}

	public static void Run(float seconds) {
		Host.RunFrames(Mathf.CeilToInt(seconds / DT), DT);
	}

	// GamePlay as the game loads it, run until the first room is active (1.5 s after the level shows).
	public static PlayerPawn StartLevel() {
		Begin();
		Application.LoadLevel("GamePlay");
		Run(3f);
		return Globals.GetPlayer();
	}
}
