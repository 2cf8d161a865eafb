// Starts the game as Unity would: the placeholder scenes and prefabs, the main menu, its Start button, the
// first room of level 1, then one drag that walks the player. What the game logs goes to the console.
using System.Collections.Generic;
using UnityEngine;

public static class Program {
	const float DT = 1f / 30f;

	public static void Main() {
		Placeholders.Register();
		Application.LoadLevel("MainMenu");
		Host.RunFrames(60, DT);
		System.Console.WriteLine("== " + Application.loadedLevelName + ": pressing Start");

		// The menu's Start button, as NGUI would call it.
		Object.FindObjectOfType<MainMenu>().StartGameButton();
		for (int i = 0; i < 1800 && !InFirstRoom(); i++) {
			Host.Frame(DT);
		}
		if (!InFirstRoom()) {
			System.Console.WriteLine("== the first room did not become active");
			Report();
			return;
		}
		System.Console.WriteLine("== first room active after " + Time.frameCount + " frames");
		Report();

		Vector3 before = Globals.GetPlayer().transform.position;
		Drag(new Vector3(3, 0, 0));
		System.Console.WriteLine("== dragged: the player moved " + (Globals.GetPlayer().transform.position - before).magnitude.ToString("0.00"));
		Report();
	}

	// The current room is the first room and the player stands on its start.
	static bool InFirstRoom() {
		Map map = GameManager.Instance.GetMap();
		PlayerPawn player = Globals.GetPlayer();
		if (map == null || !map.IsLoaded() || player == null) {
			return false;
		}
		return Current(map).bCurrent && Current(map).bStart && (player.transform.position - map.GetStart()).magnitude < 0.01f;
	}

	static roomStruct Current(Map map) {
		foreach (List<roomStruct> column in map.GetRoomList()) {
			foreach (roomStruct room in column) {
				if (room.sceneRoot != null && room.sceneRoot == map.GetCurrentRoom().gameObject) {
					return room;
				}
			}
		}
		return new roomStruct();
	}

	// Presses on the player, drags by offset (world units) over a third of a second, lets go, and waits.
	static void Drag(Vector3 offset) {
		Vector3 start = Globals.GetPlayer().transform.position + Vector3.up;
		Vector3 from = Camera.main.WorldToScreenPoint(start);
		Vector3 to = Camera.main.WorldToScreenPoint(start + offset);
		for (int i = 0; i <= 10; i++) {
			Host.SetMouse(Vector3.Lerp(from, to, i / 10f), true);
			Host.Frame(DT);
		}
		Host.SetMouse(to, false);
		Host.RunFrames(90, DT);
	}

	static void Report() {
		GameManager game = GameManager.Instance;
		Map map = game.GetMap();
		PlayerPawn player = Globals.GetPlayer();
		HUDHelper hud = Object.FindObjectOfType<HUDHelper>();
		System.Console.WriteLine("   scene " + Application.loadedLevelName + ", level " + game.GetLevel() + ", theme " + Theme.Instance.m_Theme);
		if (map != null && map.IsLoaded()) {
			int loaded = 0;
			foreach (List<roomStruct> column in map.GetRoomList()) {
				foreach (roomStruct room in column) {
					loaded += room.sceneRoot != null ? 1 : 0;
				}
			}
			System.Console.WriteLine("   map " + map.GetRoomList().Count + " x " + map.GetRoomList()[0].Count + ", " + loaded + " rooms loaded, current " + map.GetCurrentRoom().name + " at " + map.GetRoomPosition());
		}
		if (player != null) {
			System.Console.WriteLine("   player " + player.name + " at " + player.transform.position + ", health " + player.GetHealth() + "/" + player.GetMaxHealth() + ", weapon " + (player.GetWeapon() != null ? player.GetWeapon().GetName() : "none"));
		}
		if (hud != null) {
			System.Console.WriteLine("   HUD hearts " + HUD.Instance.health / 4 + "/" + hud.healthBar.transform.childCount + ", bombs " + hud.bombCount.text + " (inventory " + Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB) + ")");
		}
	}
}
