using System;
using System.IO;
using UnityEngine;

// The start of every test: an empty engine world holding the example's placeholder scenes and prefabs.
public static class World {
	// What the game writes to the console (Debug.Log, OpenURL, Social, the services) while it is open.
	public sealed class Log : IDisposable {
		readonly TextWriter m_old = Console.Out;
		readonly StringWriter m_text = new StringWriter();

		public Log() {
			Console.SetOut(m_text);
		}

		public bool Has(string text) {
			return m_text.ToString().Contains(text);
		}

		public void Dispose() {
			Console.SetOut(m_old);
		}
	}

	public const float DT = 1f / 30f;

	public static void Begin() {
		Host.Reset();
		// A new inventory as at app start: the last world's objects left their change listeners on the old one.
		typeof(NUSingleton<Inventory>).GetField("m_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Inventory.Instance.ClearItems();
		// The chests' shared counters as at app start.
		TreasureChest.timeSinceBook = 0;
		TreasureChest.tilWeaponSpawn = 3;
		TreasureChest.tilHealthContainerSpawn = 5;
		// The treasure list as at app start: never shown, so its first opening builds it.
		typeof(TreasureDialog).GetField("m_bUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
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

	// From the current room through the doors on the shortest way to the end room (locks and
	// enemies left as they are), each as GameManager.RoomDoorTriggered; returns once the end room is
	// activated, before it spawns anything.
	public static Room EnterEndRoom() {
		Map map = GameManager.Instance.GetMap();
		var rooms = map.GetRoomList();
		while (!map.IsFinalRoom()) {
			// Steps from each room to the end room, counted outwards from the end.
			var steps = new System.Collections.Generic.Dictionary<(int, int), int>();
			var queue = new System.Collections.Generic.Queue<roomStruct>();
			roomStruct at = new roomStruct();
			foreach (var column in rooms)
				foreach (roomStruct r in column) {
					if (r.bEnd) { steps[(r.x, r.y)] = 0; queue.Enqueue(r); }
					if (r.bCurrent) at = r;
				}
			while (queue.Count > 0) {
				roomStruct r = queue.Dequeue();
				for (Globals.eDirection d = Globals.eDirection.NORTH; d < Globals.eDirection.NONE; d++) {
					Globals.IntVector2 v = Globals.DirectionToVector(d);
					if (HasExit(r, d) && !steps.ContainsKey((r.x + v.x, r.y + v.y))) {
						steps[(r.x + v.x, r.y + v.y)] = steps[(r.x, r.y)] + 1;
						queue.Enqueue(rooms[r.x + v.x][r.y + v.y]);
					}
				}
			}
			Room current = map.GetCurrentRoom();
			foreach (Door door in current.GetComponentsInChildren<Door>()) {
				Globals.IntVector2 v = Globals.DirectionToVector(door.exitType);
				if (HasExit(at, door.exitType) && steps.TryGetValue((at.x + v.x, at.y + v.y), out int s) && s < steps[(at.x, at.y)])
					GameManager.Instance.RoomDoorTriggered(door);
			}
			while (map.GetCurrentRoom() == current)
				Host.Frame(DT);
		}
		return map.GetCurrentRoom();
	}

	static bool HasExit(roomStruct r, Globals.eDirection d) {
		return d == Globals.eDirection.NORTH ? r.bNorthExit : d == Globals.eDirection.SOUTH ? r.bSouthExit : d == Globals.eDirection.EAST ? r.bEastExit : r.bWestExit;
	}
}
