/*
 * Drives whole levels through the game's managers and checks each stage of a run. It covers map
 * generation, clearing a room, the locked door, boss deaths that load the next level or win the
 * game, and death with its retry. Every test starts its own level through World and advances game
 * time with World.Run, so each wait sets when the next timed effect is checked. The helpers at the
 * end flatten a map for comparison and move the player on by clearing rooms, entering doors and
 * killing the boss.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelFlowTests {
	[Fact]
	public void MapCreatorLinksStartToEndWithTheKeyBeforeTheLockAndRepeatsItsSeed() {
		// 4 x 4 with seed 12 once left a cell off the path marked as on it, and the lock on its wall.
		foreach (int[] run in new[] { new[] { 3, 1 }, new[] { 4, 12 }, new[] { 5, 3 } }) {
			World.Begin();
			Map map = MapCreator.Instance.CreateMap(new Vector2(run[0], run[0]), run[1]);
			// One second of game time is given before loading is checked.
			World.Run(1f);
			Assert.True(map.IsLoaded());
			List<List<roomStruct>> rooms = map.GetRoomList();
			// start, end and key begin as default values and are overwritten when their flag is
			// seen; the counts asserted below prove each was seen exactly once.
			roomStruct start = new roomStruct(), end = start, key = start;
			int starts = 0, ends = 0, keys = 0, locks = 0, deadEnds = 0;
			foreach (List<roomStruct> column in rooms) {
				foreach (roomStruct room in column) {
					// A cell with no exits lies off the path and must have no scene.
					if (World.Exits(room).Count == 0) {
						Assert.Null(room.sceneRoot);
						continue;
					}
					// Each room's scene is loaded and registered at its grid position; every exit has its way back.
					Assert.Equal(new Vector3(room.x * 40, 0, room.y * 30), room.sceneRoot.transform.position);
					foreach (Globals.eDirection exit in World.Exits(room)) {
						Assert.Contains(Globals.VectorToDirection(Globals.DirectionToVector(exit)), World.Exits(World.Next(rooms, room, exit)));
					}
					if (room.bStart) { start = room; starts++; }
					if (room.bEnd) { end = room; ends++; }
					if (room.bKey) { key = room; keys++; }
					// The lock must sit on one of the room's real exits.
					if (room.lockedExit != Globals.eDirection.NONE) { locks++; Assert.Contains(room.lockedExit, World.Exits(room)); }
					// A dead end has exactly one exit.
					if (room.bDeadEnd) { deadEnds++; Assert.Single(World.Exits(room)); }
				}
			}
			// Exactly one start, one end, one key room and one locked exit per map.
			Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { starts, ends, keys, locks });
			Assert.True(deadEnds > 0);
			Assert.Equal(Theme.Instance.GetBossRoom(), end.sceneRoot.name);
			Assert.True(key.sceneRoot.GetComponent<Room>().m_bKey);
			// The search that doesn't cross the lock must reach the key but not the end, so the
			// key can be fetched first and the lock is the only way on; allowing the lock reaches
			// the end.
			var unlocked = World.Ways(rooms, start, false);
			Assert.True(unlocked.ContainsKey(key));
			Assert.False(unlocked.ContainsKey(end));
			Assert.True(World.Ways(rooms, start, true).ContainsKey(end));

			// Same size and seed must give the same exits, flags and lock in every cell, as
			// compared through Layout.
			Assert.Equal(Layout(map), Layout(MapCreator.Instance.CreateMap(new Vector2(run[0], run[0]), run[1])));
		}
	}

	[Fact]
	public void ClearedRoomSpawnsItsChestThenOpensItsDoorsAndADoorLeadsIntoTheNextRoom() {
		World.StartLevel();
		Map map = GameManager.Instance.GetMap();
		roomStruct first = World.Current();
		ClearRoom();
		// No chest right after the clear; one is in the room within 1.05 s.
		Assert.Null(Object.FindObjectOfType<TreasureChest>());
		World.Run(1.05f);
		Assert.NotNull(map.GetCurrentRoom().GetComponentInChildren<TreasureChest>());
		// The first step toward the end picks a door that really leads on.
		Globals.eDirection dir = World.PathToEnd()[0];
		Door door = World.DoorTo(dir);
		// The doors open only 1.5 s after the chest check, 2.55 s after the clear in all.
		Assert.False(door.IsTriggerable());
		World.Run(1.5f);
		Assert.True(door.IsTriggerable());

		Enter(door);
		Assert.True(door.IsOpen());
		// Entering opens the door and starts a transition that ends within 2.1 s.
		Assert.True(GameManager.Instance.IsDoingRoomTransition());
		World.Run(2.1f);
		Assert.False(GameManager.Instance.IsDoingRoomTransition());
		// The minimap's data: the next room discovered and current, the first no longer current.
		roomStruct next = World.Next(map.GetRoomList(), first, dir);
		Assert.True(next.bDiscovered && next.bCurrent);
		Assert.False(map.GetRoomList()[first.x][first.y].bCurrent);
		Assert.Equal(next.sceneRoot, map.GetCurrentRoom().gameObject);
		// The player has walked into the next room, whose enemies start to come.
		Vector2 inRoom = map.GetPositionInRoom(Globals.GetPlayer().transform.position);
		// The player is within one unit of the next room's centre on both axes.
		Assert.True(Mathf.Abs(inRoom.x) < 1 && Mathf.Abs(inRoom.y) < 1);
		World.Run(2f);
		Assert.NotEmpty(map.GetCurrentRoom().GetComponentsInChildren<Enemy>());
	}

	[Fact]
	public void LockedDoorOpensOnlyWithTheKeyAndTakesIt() {
		World.StartLevel();
		Map map = GameManager.Instance.GetMap();
		// Every new level starts with its lock closed.
		Assert.True(map.IsDoorLocked());
		foreach (Globals.eDirection dir in World.PathToEnd()) {
			// Rooms before the lock are passed normally; the loop stops at the first room whose
			// locked exit is the next step.
			if (World.Current().lockedExit != dir) {
				Pass(dir);
				continue;
			}
			roomStruct lockRoom = World.Current();
			ClearRoom();
			// 2.5 s is the same wait Pass gives the doors after a clear.
			World.Run(2.5f);
			Door door = World.DoorTo(dir);
			Assert.True(door.IsLocked());
			Enter(door);
			// Without a key the door stays shut and no transition starts.
			World.Run(2f);
			Assert.False(door.IsOpen());
			Assert.False(GameManager.Instance.IsDoingRoomTransition());

			// The key is put straight into the inventory instead of being picked up.
			Inventory.Instance.AddItem(Inventory.eInvItem.INV_KEY);
			Enter(door);
			// Entering takes the key and clears the map's lock at once, but the door opens only
			// later, within 1.6 s.
			Assert.Equal(0, Inventory.Instance.GetCount(Inventory.eInvItem.INV_KEY));
			Assert.False(map.IsDoorLocked());
			Assert.False(door.IsOpen());
			World.Run(1.6f);
			Assert.True(door.IsOpen());
			Assert.False(door.IsLocked());
			World.Run(2.1f);
			Assert.NotEqual(lockRoom.sceneRoot, World.Current().sceneRoot);
			return;
		}
		// Reached only if the path to the end crosses no locked exit.
		Assert.Fail("no locked door on the way to the end");
	}

	[Fact]
	public void BossDeathSavesTheCheckpointKeepsTheWeaponAndLoadsTheNextLevel() {
		World.StartLevel();
		World.EnterEndRoom();
		// Gear gained in the level: a weapon level, as an energy upgrade saves it, and a book.
		PlayerPrefs.SetInt("OBJ_GUN_PLASMABEAM_level", 2);
		Inventory.Instance.AddItem(Inventory.eInvItem.INV_REDBOOK);
		// Read before the boss dies so the new checkpoint's seed can be compared.
		int seed = PlayerPrefs.GetInt("_seed");
		KillBoss();
		// The game stops running as soon as the boss is dead.
		Assert.False(GameManager.Instance.GetRunning());
		Assert.Equal(2, PlayerPrefs.GetInt("_OBJ_GUN_PLASMABEAM_level"));
		Assert.Equal(1, PlayerPrefs.GetInt("_INV_REDBOOK_count"));
		Assert.Equal(16, PlayerPrefs.GetInt("_health"));
		Assert.NotEqual(seed, PlayerPrefs.GetInt("_seed"));
		Assert.Equal(1, Inventory.Instance.GetCount(Inventory.eInvItem.INV_PLASMABEAM));

		World.Run(8f);
		Map map = GameManager.Instance.GetMap();
		Assert.True(map.IsLoaded());
		Assert.Equal(2, GameManager.Instance.GetLevel());
		// Level 2 uses the sewer theme and a 4-wide room list.
		Assert.Equal(Theme.eTheme.THEME_SEWER, Theme.Instance.m_Theme);
		Assert.Equal(4, map.GetRoomList().Count);
		Assert.True(World.Current().bStart);
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_PLASMABEAM, Globals.GetPlayer().GetWeapon().GetWorldObjectType());
		// The weapon keeps the energy level 2 from the saved checkpoint.
		Assert.Equal(2, Globals.GetPlayer().GetWeapon().GetEnergyLevel());
	}

	[Fact]
	public void LastLevelsBossShowsGameWonWhichUnlocksTheCharacterAndReturnsToTheMenu() {
		// The debug menu's theme override for the mines starts level 4.
		World.StartLevel(3);
		Assert.Equal(4, GameManager.Instance.GetLevel());
		World.EnterEndRoom();
		KillBoss();
		// Within 3 s of the last boss's death the win dialog shows, "Character0" is set and the
		// scene is still GamePlay.
		World.Run(3f);
		HUDHelper hud = Object.FindObjectOfType<HUDHelper>();
		Assert.True(hud.gameWonDialog.activeInHierarchy);
		Assert.Equal(1, PlayerPrefs.GetInt("Character0"));
		Assert.Equal("GamePlay", Application.loadedLevelName);

		hud.gameWonDialog.GetComponent<GameWon>().OnMainMenuPressed();
		World.Run(6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Going to the menu resets the level to 0.
		Assert.Equal(0, GameManager.Instance.GetLevel());
	}

	[Fact]
	public void HealthZeroShowsGameOverRetryRebuildsTheLevelFromTheCheckpointAndMainMenuEndsTheRun() {
		PlayerPawn player = World.StartLevel();
		string layout = Layout(GameManager.Instance.GetMap());
		HUDHelper hud = Object.FindObjectOfType<HUDHelper>();
		// After the checkpoint: a bomb used, a book found, the weapon upgraded.
		Inventory.Instance.GetItem(Inventory.eInvItem.INV_BOMB);
		Inventory.Instance.AddItem(Inventory.eInvItem.INV_REDBOOK);
		// A max-energy upgrade is written to its unprefixed key at once.
		player.GetWeapon().AddMaxEnergy(1);
		Assert.Equal(1, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_max"));
		// From 16 health, 10 damage leaves 6 and no dialog; the next 6 reach zero and show game
		// over.
		player.DoDamage(10, WeaponDamage.eWeaponElement.NONE);
		Assert.False(hud.gameOverDialog.activeSelf);
		player.DoDamage(6, WeaponDamage.eWeaponElement.NONE);
		Assert.True(hud.gameOverDialog.activeSelf);
		World.Run(1f);

		hud.gameOverDialog.GetComponent<GameOver>().OnRetryPressed();
		World.Run(8f);
		player = Globals.GetPlayer();
		Map map = GameManager.Instance.GetMap();
		Assert.True(map.IsLoaded());
		Assert.False(hud.gameOverDialog.activeSelf);
		Assert.Equal(1, GameManager.Instance.GetLevel());
		// The rebuilt map matches the layout taken at level start.
		Assert.Equal(layout, Layout(map));
		Assert.Equal(map.GetStart(), player.transform.position);
		Assert.Equal(16, player.GetHealth());
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_PLASMABEAM, player.GetWeapon().GetWorldObjectType());
		// Everything changed after the checkpoint is undone: max energy back to 0, bombs back to
		// 5, the book gone.
		Assert.Equal(0, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_max"));
		Assert.Equal(0, player.GetWeapon().GetMaxEnergyLevel());
		Assert.Equal(5, Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB));
		Assert.Equal(0, Inventory.Instance.GetCount(Inventory.eInvItem.INV_REDBOOK));

		player.DoDamage(16, WeaponDamage.eWeaponElement.NONE);
		Assert.True(hud.gameOverDialog.activeSelf);
		hud.gameOverDialog.GetComponent<GameOver>().OnMainMenuPressed();
		// The menu button empties the inventory and stops the run at once, before the scene
		// changes.
		Assert.Equal(0, Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB));
		Assert.False(GameManager.Instance.GetRunning());
		World.Run(6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType<MainMenu>());
	}

	#region Walking the map

	static string Layout(Map map) {
		string layout = "";
		foreach (List<roomStruct> column in map.GetRoomList()) {
			foreach (roomStruct r in column) {
				// Cells with no exits still add their flags, so two maps match only if every cell
				// in column order matches.
				layout += string.Join(",", World.Exits(r)) + r.bStart + r.bEnd + r.bKey + r.lockedExit + ";";
			}
		}
		return layout;
	}

	// The player's shots as the game deals them, until the current room counts as cleared.
	static void ClearRoom() {
		// At most 600 steps of 0.1 s; each step hits every living enemy for 100, so enemies that
		// spawn later are hit on later steps.
		for (int i = 0; i < 600 && !World.Current().bCompleted; i++) {
			foreach (Enemy enemy in GameManager.Instance.GetMap().GetCurrentRoom().GetComponentsInChildren<Enemy>()) {
				if (enemy.GetHealth() > 0) {
					enemy.DoDamage(100, WeaponDamage.eWeaponElement.NONE);
				}
			}
			World.Run(0.1f);
		}
		Assert.True(World.Current().bCompleted);
	}

	// What the host delivers when the player walks into the door's trigger.
	static void Enter(Door door) {
		Host.Trigger(door.transform.FindChild("door_trigger").GetComponent<Collider>(), Globals.GetPlayer().GetComponent<Collider>());
	}

	// Clears the room and walks through its door to dir into the next room.
	static void Pass(Globals.eDirection dir) {
		roomStruct from = World.Current();
		ClearRoom();
		World.Run(2.5f);
		Enter(World.DoorTo(dir));
		World.Run(2.1f);
		Assert.NotEqual(from.sceneRoot, World.Current().sceneRoot);
	}

	// The boss comes first in the end room; its hit point takes damage once the camera's 3 s intro ends.
	static void KillBoss() {
		// 5 s covers the 3 s intro.
		World.Run(5f);
		Boss boss = Object.FindObjectOfType<Boss>();
		boss.GetComponentInChildren<HitPoint>().DoDamage(100, WeaponDamage.eWeaponElement.NONE);
		Assert.Equal(0, boss.GetHealth());
		// 0.2 s lets the death be handled before callers check its results.
		World.Run(0.2f);
	}

	#endregion
}
