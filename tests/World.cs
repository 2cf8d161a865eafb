using System;
using System.IO;
using System.Collections.Generic;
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

	// A brainling standing still where the test puts it (its brain is off), south of the player's start
	// at (0, 0, 60), where the first room has no obstacle.
	public static Enemy Target(float z, float x = 0f) {
		Enemy enemy = Enemy.Create("Prefabs/Characters/Enemies/Brainling");
		enemy.transform.position = new Vector3(x, 0, z);
		enemy.GetComponent<BaseAI>().Disable();
		return enemy;
	}

	public static void Run(float seconds) {
		Host.RunFrames(Mathf.CeilToInt(seconds / DT), DT);
	}

	// GamePlay as the game loads it, with DebugMenu's theme override if one is given (0: none), run
	// until the first room is active (1.5 s after the level shows).
	public static PlayerPawn StartLevel(int themeOverride = 0) {
		Begin();
		PlayerPrefs.SetInt("themeOverride", themeOverride);
		Application.LoadLevel("GamePlay");
		Run(3f);
		return Globals.GetPlayer();
	}

	// From the current room through the doors on the way to the end room (locks and enemies left as
	// they are), each as GameManager.RoomDoorTriggered; returns once the end room is activated, before
	// it spawns anything.
	public static Room EnterEndRoom() {
		Map map = GameManager.Instance.GetMap();
		while (!map.IsFinalRoom()) {
			Room current = map.GetCurrentRoom();
			GameManager.Instance.RoomDoorTriggered(DoorTo(PathToEnd()[0]));
			while (map.GetCurrentRoom() == current)
				Host.Frame(DT);
		}
		return map.GetCurrentRoom();
	}

	public static List<Globals.eDirection> Exits(roomStruct room) {
		List<Globals.eDirection> exits = new List<Globals.eDirection>();
		bool[] open = { room.bNorthExit, room.bSouthExit, room.bEastExit, room.bWestExit };
		for (int i = 0; i < 4; i++) {
			if (open[i]) {
				exits.Add((Globals.eDirection)i);
			}
		}
		return exits;
	}

	public static roomStruct Next(List<List<roomStruct>> rooms, roomStruct room, Globals.eDirection dir) {
		Globals.IntVector2 v = Globals.DirectionToVector(dir);
		return rooms[room.x + v.x][room.y + v.y];
	}

	// The way to each room reachable from start, through the locked exit or not: the map is a tree, so it is the only one.
	public static Dictionary<roomStruct, List<Globals.eDirection>> Ways(List<List<roomStruct>> rooms, roomStruct start, bool withKey) {
		var ways = new Dictionary<roomStruct, List<Globals.eDirection>> { { start, new List<Globals.eDirection>() } };
		Queue<roomStruct> queue = new Queue<roomStruct>(ways.Keys);
		while (queue.Count > 0) {
			roomStruct room = queue.Dequeue();
			foreach (Globals.eDirection exit in Exits(room)) {
				roomStruct next = Next(rooms, room, exit);
				if ((withKey || exit != room.lockedExit) && !ways.ContainsKey(next)) {
					ways[next] = new List<Globals.eDirection>(ways[room]) { exit };
					queue.Enqueue(next);
				}
			}
		}
		return ways;
	}

	public static roomStruct Current() {
		foreach (List<roomStruct> column in GameManager.Instance.GetMap().GetRoomList()) {
			foreach (roomStruct room in column) {
				if (room.bCurrent) {
					return room;
				}
			}
		}
		return new roomStruct();
	}

	public static List<Globals.eDirection> PathToEnd() {
		foreach (var way in Ways(GameManager.Instance.GetMap().GetRoomList(), Current(), true)) {
			if (way.Key.bEnd) {
				return way.Value;
			}
		}
		return null;
	}

	public static Door DoorTo(Globals.eDirection dir) {
		foreach (Door door in GameManager.Instance.GetMap().GetCurrentRoom().GetComponentsInChildren<Door>()) {
			if (door.exitType == dir) {
				return door;
			}
		}
		return null;
	}
}
