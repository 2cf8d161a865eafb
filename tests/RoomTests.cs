using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests {
	static readonly string[] SIDES = { "north", "south", "east", "west" };
	// The cells kept free before each exit (by eDirection) and around the start and end markers.
	static readonly int[][] EXIT_CELLS = { new[] { 3, 4, 11, 12 }, new[] { 35, 36, 43, 44 }, new[] { 22, 23, 30, 31 }, new[] { 16, 17, 24, 25 } };
	static readonly int[] START_CELLS = { 19, 20, 27, 28 };

	// GamePlay (with a theme override or 0) run to the frame the first room activates, before it spawns.
	static Map UntilActivated(int themeOverride) {
		World.Begin();
		PlayerPrefs.SetInt("themeOverride", themeOverride);
		Application.LoadLevel("GamePlay");
		Map map = null;
		while (map == null || map.navigation == null) {
			Host.Frame(World.DT);
			map = Object.FindObjectOfType<Map>();
		}
		return map;
	}

	static List<Enemy> Alive(Room room) {
		return room.GetComponentsInChildren<Enemy>().Where(e => e.IsAlive()).ToList();
	}

	// Job 11.
	[Fact]
	public void RoomsOpenTheirExitsPlaceObstaclesAndDecorationsSpawnTheirWaveAndTheEndRoomItsBossFirst() {
		World.StartLevel(2);
		Map map = GameManager.Instance.GetMap();
		List<roomStruct> rooms = map.GetRoomList().SelectMany(c => c).Where(r => r.sceneRoot).ToList();
		foreach (roomStruct r in rooms) {
			Room room = r.sceneRoot.GetComponent<Room>();
			Navigation nav = room.GetNavigation();
			bool[] exits = { r.bNorthExit, r.bSouthExit, r.bEastExit, r.bWestExit };
			List<int> kept = new List<int>(r.bStart || r.bEnd ? START_CELLS : new int[0]);
			for (int side = 0; side < 4; side++) {
				string wall = "geo/" + SIDES[side] + "wall/" + SIDES[side] + "wall_";
				Assert.Equal(exits[side], room.transform.FindChild(wall + "exit").gameObject.activeSelf);
				Assert.Equal(!exits[side], room.transform.FindChild(wall + "noexit").gameObject.activeSelf);
				if (exits[side])
					kept.AddRange(EXIT_CELLS[side]);
			}
			Obstacle[] obstacles = room.GetComponentsInChildren<Obstacle>();
			Assert.Equal(Theme.Instance.GetNumberOfRequiredObstacles(), obstacles.Length);
			foreach (Obstacle obstacle in obstacles) {
				int cell = nav.WorldToIndex(obstacle.transform.position);
				Assert.False(nav.IsUsable(cell));
				Assert.DoesNotContain(cell, kept);
			}
			Assert.All(room.GetComponentsInChildren<Decorator>(), d => Assert.Equal("mount_point", d.transform.parent.name));
		}
		Assert.NotEmpty(Object.FindObjectsOfType<Decorator>());

		// On the way to the end room the locked exit locks; the end room's first spawn is its boss.
		Room end = World.EnterEndRoom();
		roomStruct locked = rooms.Single(r => r.lockedExit != Globals.eDirection.NONE);
		string lockedSide = SIDES[(int)locked.lockedExit];
		Assert.True(locked.sceneRoot.transform.FindChild("geo/" + lockedSide + "wall/" + lockedSide + "wall_exit/door").GetComponent<Door>().IsLocked());
		Assert.Empty(Alive(end));
		Host.Frame(World.DT);
		Assert.IsAssignableFrom<Boss>(Alive(end).Single());

		// A solo room whose floor panels leave 2 free cells for the theme's 3 obstacles places 2 and stops.
		World.Begin();
		Application.LoadLevel("Room1");
		Host.Frame(World.DT);
		Room solo = Object.FindObjectOfType<Room>();
		GameObject panel = new GameObject("panel");
		panel.AddComponent<BoxCollider>();
		panel.transform.parent = solo.transform;
		panel.AddComponent<FloorPanel>().usedNavIndices = new List<int> { 10, 13, 18, 21 };
		System.Threading.Thread setup = new System.Threading.Thread(solo.SoloPlay) { IsBackground = true };
		setup.Start();
		Assert.True(setup.Join(5000));
		Assert.Equal(2, solo.GetComponentsInChildren<Obstacle>().Length);
	}

	// Spawn caps: level 1's first room 2 in all, its second 5, at most 3 at once.
	[Fact]
	public void EachRoomSpawnsItsTotalForLevelAndRoomNoMoreThanTheLimitAtOnce() {
		World.StartLevel();
		Map map = GameManager.Instance.GetMap();
		for (int done = 0; done < 2; done++) {
			Room room = map.GetCurrentRoom();
			int limit = Challenge.GetConcurrentEnemies(1, done);
			HashSet<Enemy> spawned = new HashSet<Enemy>();
			for (int frame = 0; frame < 900; frame++) {
				Host.Frame(World.DT);
				List<Enemy> alive = Alive(room);
				spawned.UnionWith(alive);
				Assert.True(alive.Count <= limit);
				if (frame == 300)
					Assert.Equal(limit, alive.Count);
				// After the first wave, one killed every 2 s.
				if (frame > 300 && frame % 60 == 0 && alive.Count > 0)
					alive[0].DoDamage(100, WeaponDamage.eWeaponElement.NONE);
			}
			Assert.Equal(Challenge.GetNumberOfEnemies(1, done), spawned.Count);
			if (done > 0)
				break;

			// Cleared: out through a door that does not lead to the end room.
			roomStruct here = map.GetRoomList().SelectMany(c => c).Single(r => r.bCurrent);
			GameManager.Instance.RoomDoorTriggered(room.GetComponentsInChildren<Door>().First(d => {
				Globals.IntVector2 next = new Globals.IntVector2(here.x, here.y) + Globals.DirectionToVector(d.exitType);
				return !map.GetRoomList()[next.x][next.y].bEnd;
			}));
			World.Run(2.5f);
			Assert.NotSame(room, map.GetCurrentRoom());
		}
	}

	// Room.IsWithin, and spawn points next to the player or on unusable cells left out.
	[Fact]
	public void NothingSpawnsWhileEveryFreeSpawnPointIsNextToThePlayer() {
		Map map = UntilActivated(0);
		Room room = map.GetCurrentRoom();
		Navigation nav = map.navigation;
		PlayerPawn player = Globals.GetPlayer();

		// The square from 2 cells before to 1 after index1, both ways, clipped to the grid.
		int[] near9 = { 0, 1, 2, 8, 9, 10, 16, 17, 18 };
		for (int i = 0; i < 48; i++)
			Assert.Equal(near9.Contains(i), room.IsWithin(9, i, 2));
		Assert.False(room.IsWithin(9, -1, 2));
		Assert.False(room.IsWithin(-1, 9, 2));

		// Only spawn points 1 and 8 stay free, and the player stands on 8.
		foreach (EnemySpawn spawn in room.GetComponentsInChildren<EnemySpawn>().Where(s => s.navIndex != 1 && s.navIndex != 8))
			nav.SetUsable(spawn.navIndex, false);
		player.Teleport(nav.IndexToWorld(8));
		World.Run(5f);
		Assert.Empty(Alive(room));
		Assert.Equal(Challenge.GetConcurrentEnemies(1, 0), room.RemainingEnemyCapacity());

		player.Teleport(nav.IndexToWorld(19));
		Host.Frame(World.DT);
		Enemy enemy = Alive(room).Single();
		Assert.Contains(nav.WorldToIndex(enemy.transform.position), new[] { 1, 8 });
	}

	// Job 12.
	[Fact]
	public void PanelsRattleDropBlockTheirCellsAndSpawnPointsAndPawnsOnThemFall() {
		Map map = UntilActivated(2);
		Room room = map.GetCurrentRoom();
		Navigation nav = map.navigation;
		FloorPanel[] panels = room.GetComponentsInChildren<FloorPanel>();
		int[] cells = panels.Select(p => p.usedNavIndices.Single()).ToArray();

		World.Run(4.9f);
		Assert.False(panels[0].GetComponent<Animation>().IsPlaying("FloorRattle"));
		World.Run(0.2f);
		Assert.True(panels[0].GetComponent<Animation>().IsPlaying("FloorRattle"));
		World.Run(3.8f);
		Assert.False(panels[0].IsDropped());
		Assert.True(nav.IsUsable(cells[0]));
		World.Run(0.2f);
		Assert.True(panels[0].IsDropped() && panels[0].GetComponent<Animation>().IsPlaying("FloorFall") && panels[0].collider.enabled);
		Assert.False(nav.IsUsable(cells[0]));

		// The next one 2 s later, then 4 s; it lies under spawn point 39, which is no longer used.
		World.Run(5.8f);
		Assert.False(panels[1].IsDropped());
		World.Run(0.3f);
		Assert.True(panels[1].IsDropped());
		Assert.False(nav.IsUsable(cells[1]));
		List<Enemy> before = Alive(room);
		before.ForEach(e => e.DoDamage(100, WeaponDamage.eWeaponElement.NONE));
		HashSet<Enemy> seen = new HashSet<Enemy>(before);
		for (int frame = 0; frame < 450; frame++) {
			Host.Frame(World.DT);
			foreach (Enemy spawned in Alive(room).Where(e => seen.Add(e)))
				Assert.NotEqual(cells[1], nav.WorldToIndex(spawned.transform.position));
		}
		Assert.Equal(Challenge.GetNumberOfEnemies(2, 0), seen.Count);

		// An enemy on a dropped panel falls and dies.
		Enemy enemy = Alive(room).First();
		enemy.Teleport(panels[0].transform.position);
		Host.Trigger(enemy.collider, panels[0].collider);
		World.Run(1.1f);
		Assert.False(enemy.IsAlive());
		Assert.True(enemy.transform.position.y < -5f);
	}

	// Job 13.
	[Fact]
	public void NavigationConvertsBothWaysPathsAroundBlockedCellsAndWalksAnEnemyThere() {
		World.StartLevel();
		Map map = GameManager.Instance.GetMap();
		Navigation nav = map.navigation;
		for (int i = 0; i < 48; i++) {
			Vector2 grid = nav.IndexToGrid(i);
			Assert.Equal(new Vector2(i % 8, i / 8), grid);
			Assert.Equal(i, nav.GridToIndex(grid));
			Assert.Equal(i, nav.WorldToIndex(nav.IndexToWorld(i) + new Vector3(1.5f, 0, -1.5f)));
			Assert.Equal(grid, nav.WorldToGrid(nav.GridToWorld(grid)));
		}

		// An enemy walked to the opposite corner, over usable cells only.
		Enemy enemy = Alive(map.GetCurrentRoom())[0];
		enemy.GetComponent<BaseAI>().enabled = false;
		NavAgent agent = enemy.GetComponent<NavAgent>();
		Vector2 from = nav.WorldToGrid(enemy.transform.position);
		int target = (from.x < 4 ? 7 : 0) + (from.y < 3 ? 40 : 0);
		Assert.True(agent.SetDestination(target, 0.5f));
		for (int frame = 0; frame < 300 && agent.GetStatus() == NavAgent.eStatus.PENDING; frame++) {
			Host.Frame(World.DT);
			Assert.True(nav.IsUsable(nav.WorldToIndex(enemy.transform.position)));
		}
		Assert.Equal(NavAgent.eStatus.SUCCEED, agent.GetStatus());
		Assert.True((enemy.transform.position - nav.IndexToWorld(target)).magnitude < 0.01f);

		// A wall across row 2 but for its east end: the path goes through that gap, step by step.
		for (int x = 0; x < 7; x++)
			nav.SetUsable(new Vector2(x, 2), false);
		List<int> path = nav.CalculatePath(0, 40);
		Assert.Equal(0, path.First());
		Assert.Equal(40, path.Last());
		Assert.Contains(23, path);
		for (int k = 1; k < path.Count; k++) {
			Assert.True(nav.IsUsable(path[k]));
			Assert.Equal(1f, (nav.IndexToGrid(path[k]) - nav.IndexToGrid(path[k - 1])).magnitude);
		}
		// Walled off: no way from the start, the path holds only the target.
		nav.SetUsable(23, false);
		Assert.Equal(new List<int> { 40 }, nav.CalculatePath(0, 40));
	}

	// Job 14.
	[Fact]
	public void OnlyTheMatchingWeaponElementBreaksAnObstacleAndFreesItsCell() {
		PlayerPawn player = World.StartLevel(4);
		Navigation nav = GameManager.Instance.GetMap().navigation;
		Obstacle obstacle = GameManager.Instance.GetMap().GetCurrentRoom().GetComponentsInChildren<Obstacle>()[0];
		Assert.Equal(Pawn.ePawnElement.ROBOT, obstacle.m_element);
		int cell = nav.WorldToIndex(obstacle.transform.position);
		player.Teleport(obstacle.transform.position + new Vector3(2.5f, 0, 0));

		// The plasma beam has no element.
		player.Shoot(obstacle.transform.position);
		World.Run(0.5f);
		Assert.True(obstacle.collider.enabled);
		Assert.False(nav.IsUsable(cell));

		Inventory.Instance.AddItem(Inventory.eInvItem.INV_ELECTRICBEAM);
		player.SetWeapon(Weapon.eWeapon.WEAPON_ELECTRICBEAM);
		player.Shoot(obstacle.transform.position);
		Assert.False(obstacle.collider.enabled);
		Assert.False(obstacle.renderer.enabled);
		Assert.True(nav.IsUsable(cell));

		// The north wall ends the beam: the next room's obstacle in line beyond it stays standing.
		Room room = GameManager.Instance.GetMap().GetCurrentRoom();
		Obstacle beyond = Object.FindObjectsOfType<Obstacle>().First(o => o.transform.root.position == room.transform.position + new Vector3(0, 0, 30));
		World.Run(0.5f);
		player.Teleport(new Vector3(beyond.transform.position.x, 0, room.transform.position.z + 10));
		player.Shoot(beyond.transform.position);
		Assert.True(beyond.collider.enabled);
	}
}
