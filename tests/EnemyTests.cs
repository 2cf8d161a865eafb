/*
 * Drives the game loop frame by frame through Host.Frame and World.Run and checks enemy behaviour:
 * spawning, growth and death, element damage, walking and shooting, the end-room bosses, the type
 * picker, nav-cell search and bark throttling. Room() looks the current room up on every call, so
 * each test first starts the game or a level. Add hands an enemy to that room on a nav cell. Shots
 * and RunUntil advance time: the first gathers new enemy shots with their aim, the second waits on
 * a condition. Theme.Instance and the static fields of EnemyTypes keep state between calls, so the
 * pool test sets them itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using E = WorldObject.eWorldObj;
using El = WeaponDamage.eWeaponElement;
using T = Theme.eTheme;

public class EnemyTests {
	/// <summary>
	/// Looked up on each call and not cached, so it follows whichever room the map reports as
	/// current at that moment.
	/// </summary>
	static Room Room() {
		return GameManager.Instance.GetMap().GetCurrentRoom();
	}

	// An enemy added to the current room on a nav cell, as minions and hatching shots are added.
	static Enemy Add(E type, int cell) {
		// A direct cast, so a type whose object is not an Enemy fails here with
		// InvalidCastException.
		Enemy e = (Enemy)WorldObject.Create(type);
		// Placed before AddEnemy, so the room receives the enemy already standing on its cell.
		e.transform.position = Room().GetNavigation().IndexToWorld(cell);
		Room().AddEnemy(e);
		return e;
	}

	// Runs frames; gives each shooter the enemy shots that appear within 2 units of it, each with the
	// cosine between its flight and the way to the player then.
	static Dictionary<Enemy, List<(EnemyProjectile shot, float aim)>> Shots(float seconds, params Enemy[] shooters) {
		// Every shooter gets its list up front, so shots[e] is safe to read even for a shooter
		// that never fired.
		var shots = shooters.ToDictionary(e => e, e => new List<(EnemyProjectile, float)>());
		// Seeded with the projectiles that already exist, so shots fired before the call are never
		// counted.
		var seen = new HashSet<EnemyProjectile>(Object.FindObjectsOfType<EnemyProjectile>());
		// Steps until t reaches seconds; with seconds equal to World.DT this is exactly one frame,
		// since t goes 0 then DT, and DT < DT is false.
		for (float t = 0; t < seconds; t += World.DT) {
			Host.Frame(World.DT);
			// Read after the frame, so the aim is measured against where the player stands on the
			// frame the shot is first seen.
			Vector3 player = Globals.GetPlayer().transform.position;
			// HashSet.Add returns true only for a projectile not yet in the set, so this filter
			// both skips old shots and marks new ones; each shot is seen on one frame only. A shot
			// within 2 units of two shooters is listed under both. The flight is taken as
			// -forward. For example, a shot facing (0,0,-1) flies along (0,0,1), and with the
			// player straight ahead on that line its aim is 1.
			foreach (EnemyProjectile p in Object.FindObjectsOfType<EnemyProjectile>().Where(seen.Add))
				foreach (Enemy e in shooters.Where(e => (p.transform.position - e.transform.position).magnitude < 2))
					shots[e].Add((p, Along(-p.transform.forward, player - p.transform.position)));
		}
		return shots;
	}

	// The cosine between two directions on the floor.
	static float Along(Vector3 a, Vector3 b) {
		// a and b are copies, so flattening them leaves the caller's vectors alone. For example,
		// (1,5,0) and (2,-3,0) become (1,0,0) and (2,0,0), which gives 1. If either vector is zero
		// or straight up, normalized gives zero and the result is 0.
		a.y = b.y = 0;
		return Vector3.Dot(a.normalized, b.normalized);
	}

	static void RunUntil(System.Func<bool> done, float seconds) {
		// The condition is checked before each frame, so nothing runs if it already holds.
		// Otherwise at most about seconds / DT frames run.
		for (float t = 0; t < seconds && !done(); t += World.DT)
			Host.Frame(World.DT);
		// A timeout fails the test here rather than letting it go on in the wrong state.
		Assert.True(done());
	}

	// The level the debug menu's theme override gives (0: none), entered up to its end room's first
	// spawn: the boss, alone.
	static Boss EndRoomBoss(int theme) {
		World.StartLevel(theme);
		World.EnterEndRoom();
		// One frame lets the end room make its first spawn.
		Host.Frame(World.DT);
		// Single fails on zero enemies or on more than one. IsType demands exactly Boss, not a
		// subtype.
		return Assert.IsType<Boss>(Assert.Single(Room().GetComponentsInChildren<Enemy>()));
	}

	[Fact]
	public void AnEnemySpawnsGrowsTakesHitsAndDiesIntoItsRoom() {
		World.Begin();
		Application.LoadLevel("GamePlay");
		Enemy enemy = null;
		// Frames run until the level's first enemy exists. This loop has no time limit.
		while (enemy == null) {
			Host.Frame(World.DT);
			enemy = Object.FindObjectOfType<Enemy>();
		}
		PlayerPawn player = Globals.GetPlayer();
		Assert.Equal(E.OBJ_BRAINLING, enemy.GetWorldObjectType());
		Assert.Contains(Room().GetComponentsInChildren<EnemySpawn>(), s => s.transform.position == enemy.transform.position);
		// Zero scale at spawn and full scale 0.2 s later is the grow-in.
		Assert.Equal(Vector3.zero, enemy.transform.localScale);
		World.Run(0.2f);
		Assert.Equal(Vector3.one, enemy.transform.localScale);

		// The player's beam from 2 units away: a number, then the bar eases down.
		System.Action shoot = () => {
			// The enemy may have moved, so the player is put 2 units east of it before every shot,
			// aiming 1 unit above its position.
			player.Teleport(enemy.transform.position + new Vector3(2, 0, 0));
			player.Shoot(enemy.transform.position + Vector3.up);
		};
		shoot();
		// One beam hit leaves 2. Together with the bar's later 2/3 this shows a full health of 3,
		// with 1 taken per hit.
		Assert.Equal(2, enemy.GetHealth());
		Assert.Equal("hit1", Object.FindObjectOfType<HitSprite>().GetComponent<SpriteRenderer>().sprite.texture.name);
		World.Run(1f);
		// The bar eases over time rather than jumping, so it is read after a second: 2/3 within
		// 0.01.
		Assert.Contains(Object.FindObjectsOfType<UIProgressBar>(), b => Mathf.Abs(b.value - 2 / 3f) < 0.01f);
		shoot();
		World.Run(0.2f);
		// Read before the killing shot, so the next assert shows that a death gives the room back
		// one slot.
		int capacity = Room().RemainingEnemyCapacity();
		shoot();
		Assert.Equal(capacity + 1, Room().RemainingEnemyCapacity());
		Assert.True(enemy.GetComponent<Animator>().GetBool("died"));
		// The collider goes off at once, while the body shrinks and is only removed about 2.1 s
		// later.
		Assert.False(enemy.collider.enabled);
		World.Run(1.5f);
		Assert.True(enemy.transform.localScale.x < 0.5f);
		World.Run(0.6f);
		// Unity's Object equality treats a destroyed object as null, and this check relies on
		// that.
		Assert.True(enemy == null);
	}

	[Fact]
	public void WeakElementsKillFireHalvesFireInvincibleBlocks() {
		World.StartLevel();
		// Five enemies on neighbouring cells 9 to 13, each used for one damage rule.
		Enemy robot = Add(E.OBJ_ROBO_BRAINLING, 9), sewer = Add(E.OBJ_SEWER_BRAINLING, 10), fire = Add(E.OBJ_FIRE_BRAINLING, 11);
		Enemy mando = Add(E.OBJ_FIRE_BRAINMANDO, 12), plain = Add(E.OBJ_BRAINLING, 13);
		robot.DoDamage(1, El.ELECTRICITY);
		sewer.DoDamage(1, El.FIRE);
		fire.DoDamage(1, El.WATER);
		// Each dies to a single point of its element and also has its Animator switched off;
		// either one still set fails the assert.
		Assert.All(new[] { robot, sewer, fire }, e => Assert.False(e.IsAlive() || e.GetComponent<Animator>().enabled));
		// Two fire hits, 5 then 1, still leave this fire enemy at 2 health.
		mando.DoDamage(5, El.FIRE);
		mando.DoDamage(1, El.FIRE);
		Assert.Equal(2, mando.GetHealth());
		// 3 - 1 = 2. After SetInvincible(true) the 5 water damage takes nothing, so health stays
		// 2.
		plain.DoDamage(1, El.ELECTRICITY);
		plain.SetInvincible(true);
		plain.DoDamage(5, El.WATER);
		Assert.Equal(2, plain.GetHealth());
	}

	[Fact]
	public void BrainlingsWalkNearAimForTheLevelsDelayAndShoot() {
		PlayerPawn player = World.StartLevel();
		Navigation nav = Room().GetNavigation();
		// The player starts on cell 0, far from the gunmen's cells 40 and 15.
		player.Teleport(nav.IndexToWorld(0));
		Enemy[] gunmen = { Add(E.OBJ_BRAINLING, 40), Add(E.OBJ_BRAINMANDO, 15) };
		var arrived = new Dictionary<Enemy, float>();
		var first = new Dictionary<Enemy, (EnemyProjectile shot, float aim, float time)>();
		Host.Frame(World.DT);
		// Waits until both gunmen have fired once, for at most 30 s of game time. Each Shots call
		// runs one frame.
		while (first.Count < 2 && Time.time < 30) {
			// Keeps only a gunman's first shot, along with the time it was seen.
			foreach (var pair in Shots(World.DT, gunmen).Where(p => p.Value.Count > 0 && !first.ContainsKey(p.Key)))
				first[pair.Key] = (pair.Value[0].shot, pair.Value[0].aim, Time.time);
			// A gunman counts as arrived on the first frame its NavAgent status leaves PENDING.
			foreach (Enemy e in gunmen.Where(e => !arrived.ContainsKey(e) && e.GetComponent<NavAgent>().GetStatus() != NavAgent.eStatus.PENDING))
				arrived[e] = Time.time;
		}
		for (int i = 0; i < 2; i++) {
			Vector2 cell = nav.WorldToGrid(gunmen[i].transform.position), from = nav.IndexToGrid(i == 0 ? 40 : 15);
			// Chebyshev distance in cells between where a gunman stopped and where it began. For
			// example, from (0,5) to (2,4) is max(2,1) = 2, which is in range.
			Assert.InRange(Mathf.Max(Mathf.Abs(cell.x - from.x), Mathf.Abs(cell.y - from.y)), 1, 2);
			// The first shot comes 2 to 2.1 s after arriving. A cosine above 0.99 means it was
			// aimed within about 8 degrees of the player.
			Assert.InRange(first[gunmen[i]].time - arrived[gunmen[i]], 2f, 2.1f);
			Assert.True(first[gunmen[i]].aim > 0.99f);
		}
		// Triggering that first shot against the player leaves the player at 15 health.
		Host.Trigger(first[gunmen[0]].shot.collider, player.collider);
		Assert.Equal(15, player.GetHealth());
		// Under the stealth book their aim wanders off the player.
		player.UseItem(Inventory.eInvItem.INV_BLACKBOOK);
		// Over 12 s at least one shot must miss its aim by more than about 26 degrees (cosine
		// below 0.9).
		Assert.Contains(Shots(12f, gunmen).Values.SelectMany(l => l), s => s.aim < 0.9f);
	}

	[Fact]
	public void JarlessBumpCannonAndMineActOnThePlayer() {
		PlayerPawn player = World.StartLevel();
		Enemy jarless = Add(E.OBJ_JARLESS_BRAINLING, 7), cheese = Add(E.OBJ_BARKING_CHEESE, 40), cannon = Add(E.OBJ_CANNON, 47), mine = Add(E.OBJ_BRAIN_MINE, 0);
		// Start positions of the three enemies that should move: the jarless, the cheese and the
		// mine.
		Vector3[] from = { jarless.transform.position, cheese.transform.position, mine.transform.position };
		var shots = Shots(3f, jarless, cannon);
		Assert.NotEmpty(shots[jarless]);
		Assert.True(shots[cannon][0].aim > 0.99f);
		Assert.NotEqual(from[0], jarless.transform.position);
		Assert.NotEqual(from[1], cheese.transform.position);
		Vector3 target = player.transform.position;
		// The mine must have closed more than 2 units of its distance to the player.
		Assert.True((target - mine.transform.position).magnitude < (target - from[2]).magnitude - 2);

		// Near the player the mine stops, blinks and blows up.
		player.Teleport(mine.transform.position + new Vector3(2, 0, 0));
		Host.Frame(World.DT);
		Assert.True(mine.transform.FindChild("geo/brainmine_trigger").gameObject.activeSelf);
		World.Run(0.7f);
		Assert.False(mine.IsAlive());
		Assert.Equal(15, player.GetHealth());
		Assert.True(mine.transform.FindChild("shockwave").gameObject.activeSelf);
	}

	// Level 1's end room: the Megaling.
	[Fact]
	public void BossIntroStatesShockwavesAndDeathCompleteTheRoom() {
		Boss boss = EndRoomBoss(0);
		Room room = Room();
		PlayerPawn player = Globals.GetPlayer();
		Animator anim = boss.GetComponent<Animator>();
		HitPoint hit = boss.GetComponentInChildren<HitPoint>();
		// It stands on the room's centre line.
		boss.transform.position = new Vector3(room.transform.position.x, boss.transform.position.y, boss.transform.position.z);
		Vector3 at = boss.transform.position;

		// The camera's intro frames the boss, held still and not yet open to hits.
		World.Run(2.5f);
		Transform cam = Camera.main.transform;
		// The camera faces the boss within about 8 degrees and is less than 9 units from it.
		Assert.True(Along(cam.forward, at - cam.position) > 0.99f && (at - cam.position).magnitude < 9);
		Assert.Equal(at, boss.transform.position);
		// The 5 damage lands during the intro, the 1 damage after it. A result of 29 shows that
		// only the single point counted.
		hit.DoDamage(5, El.NONE);
		World.Run(0.6f);
		hit.DoDamage(1, El.NONE);
		Assert.Equal(29, boss.GetHealth());

		// Walking, attacking, a charge a wall stops, stunned, walking again.
		Assert.True(anim.GetBool("bRunning"));
		// Waits up to 30 s for an attack, then up to 3 s for the charge that follows.
		RunUntil(() => anim.GetBool("bAttacking"), 30);
		RunUntil(() => anim.GetBool("bCharging"), 3);
		at = boss.transform.position;
		World.Run(0.5f);
		// The charge covers more than 4 units in 0.5 s.
		Assert.True((boss.transform.position - at).magnitude > 4);
		// A collision with the room's floor collider is what ends the charge.
		Host.Collide(boss.collider, room.transform.FindChild("geo/base/floor").collider);
		at = boss.transform.position;
		World.Run(0.5f);
		// Stunned, and not moving by Vector3's approximate ==, over half a second.
		Assert.True(anim.GetBool("bStunned") && at == boss.transform.position);
		RunUntil(() => anim.GetBool("bRunning") && !anim.GetBool("bStunned"), 4);

		// A shockwave and a touch each hurt the player; the touch turns the boss to attack.
		player.Teleport(boss.transform.position + new Vector3(5, 0, 0));
		boss.GetComponent<MegalingAI>().AnimNotify_ShockWave2();
		Assert.True(boss.transform.FindChild("shockwave2").gameObject.activeSelf);
		Host.Collide(boss.collider, player.collider);
		Assert.Equal(14, player.GetHealth());
		Assert.True(anim.GetBool("bAttacking"));
		// Under the stealth book the attack ends without a charge.
		player.UseItem(Inventory.eInvItem.INV_BLACKBOOK);
		// The charge flag is checked only once, on the frame running resumes.
		RunUntil(() => anim.GetBool("bRunning"), 3);
		Assert.False(anim.GetBool("bCharging"));

		// Its death takes the room's other enemies, opens the exit and completes the room.
		Assert.True(room.GetComponentsInChildren<Enemy>().Length > 1);
		hit.DoDamage(30, El.NONE);
		Assert.All(room.GetComponentsInChildren<Enemy>(), e => Assert.False(e.IsAlive()));
		Assert.True(room.transform.FindChild("geo/base/exit_hole").GetComponent<Animator>().GetBool("open"));
		Host.Frame(World.DT);
		// GetRoomList gives rooms in nested collections, which SelectMany flattens, so one flag
		// check covers every room.
		Assert.Contains(GameManager.Instance.GetMap().GetRoomList().SelectMany(c => c), r => r.bCurrent && r.bCompleted);
	}

	// The mines' end room (level 4).
	[Fact]
	public void SantaSweepsShotsChargesAttacksAndShakes() {
		Boss boss = EndRoomBoss(3);
		PlayerPawn player = Globals.GetPlayer();
		Animator anim = boss.GetComponent<Animator>();
		var sweep = new List<(EnemyProjectile shot, float aim)>();
		// Collects shots frame by frame until the charge starts, for at most 60 s.
		while (!anim.GetBool("bCharging") && Time.time < 60)
			sweep.AddRange(Shots(World.DT, boss)[boss]);
		// The sweep fires 6 or 7 shots. One of them must point more than 120 degrees away from the
		// first (dot below -0.5), so the sweep covers a wide arc.
		Assert.InRange(sweep.Count, 6, 7);
		Assert.Contains(sweep, s => Vector3.Dot(s.shot.transform.forward, sweep[0].shot.transform.forward) < -0.5f);
		RunUntil(() => anim.GetBool("bAttacking"), 4);
		RunUntil(() => anim.GetBool("bRunning"), 3);
		// 5 units east when the shockwave event is called directly. The player keeps 15 health
		// after it.
		player.Teleport(boss.transform.position + new Vector3(5, 0, 0));
		boss.GetComponent<SantaBrainliusAI>().AnimNotify_Shockwave();
		Assert.Equal(15, player.GetHealth());
		Assert.True(boss.transform.FindChild("shockwave").gameObject.activeSelf);
	}

	// The sewer's end room (level 2).
	[Fact]
	public void BallRollsThenShakesJumpsAndLandsWithMinions() {
		Boss boss = EndRoomBoss(2);
		PlayerPawn player = Globals.GetPlayer();
		HitPoint hit = boss.GetComponentInChildren<HitPoint>();
		World.Run(3.2f);
		// A change in the geo's rotation over 0.2 s, after the intro, shows the ball rolling.
		Quaternion spin = boss.GetGeo().rotation;
		World.Run(0.2f);
		Assert.NotEqual(spin, boss.GetGeo().rotation);

		// Six damage: shaking (hits blocked), a jump, and on landing a shockwave and minions.
		hit.DoDamage(6, El.NONE);
		hit.DoDamage(6, El.NONE);
		Assert.Equal(24, boss.GetHealth());
		// Waits up to 3 s for the jump to lift the boss above y = 1.
		RunUntil(() => boss.transform.position.y > 1, 3);
		// Read before landing, so the minions can be checked against the slots that were free.
		int capacity = Room().RemainingEnemyCapacity();
		// Subtracting the boss's height puts the player on the ground, 5 units east. With the boss
		// at y = 1.4, for example, the player lands at y = 0.
		player.Teleport(boss.transform.position + new Vector3(5, -boss.transform.position.y, 0));
		RunUntil(() => boss.transform.FindChild("shockwave").gameObject.activeSelf, 1);
		Assert.Equal(15, player.GetHealth());
		int minions = Object.FindObjectsOfType<JarlessAI>().Count(j => (j.transform.position - boss.transform.position).magnitude < 3);
		// At most 3 minions, capped by the free capacity. With 2 slots free, for example, exactly
		// 2 hatch and 0 slots remain. The test needs at least one to hatch.
		Assert.Equal(Mathf.Min(3, capacity), minions);
		Assert.Equal(capacity - minions, Room().RemainingEnemyCapacity());
		Assert.NotEqual(0, minions);

		// Rolling into the player hurts it and stops the ball a while.
		Host.Collide(boss.collider, player.collider);
		Assert.Equal(14, player.GetHealth());
		Vector3 at = boss.transform.position;
		// After hitting the player, the ball stays put for 1.5 s.
		World.Run(1.5f);
		Assert.Equal(at, boss.transform.position);
	}

	// The vault's end room (level 3).
	[Fact]
	public void BossPodTakesHitsAndItsShotsHatchBrainlings() {
		Boss boss = EndRoomBoss(4);
		World.Run(3.2f);
		// After the 3.2 s intro a hit lands: 29.
		boss.GetComponentInChildren<HitPoint>().DoDamage(1, El.NONE);
		Assert.Equal(29, boss.GetHealth());
		// The pod's first shot within 4 s aims at the player. If there is no shot, the list index
		// throws.
		Assert.True(Shots(4f, boss)[boss][0].aim > 0.99f);
		// Unlike the room's spawns, a hatched one hangs under no room.
		Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.name == "RoboBrainling(Clone)" && e.transform.parent == null);
	}

	// Which types the app has met: none at its start, all later on.
	static void Met(bool all) {
		// Sets every static bool of EnemyTypes to all, except bNewEnemyIntroduced, which is left
		// false either way.
		foreach (FieldInfo f in typeof(EnemyTypes).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(bool)))
			f.SetValue(null, all && f.Name != "bNewEnemyIntroduced");
	}

	[Fact]
	public void EnemyTypesPoolsByElementRoomWeightAndFixedSpot() {
		World.StartLevel();
		Met(false);
		// Sets the theme, then draws 200 picks and keeps the distinct types. The second argument
		// is the fixed-spot flag.
		System.Func<T, bool, HashSet<E>> pool = (theme, fixedSpot) => {
			Theme.Instance.m_Theme = theme;
			return new HashSet<E>(Enumerable.Range(0, 200).Select(i => EnemyTypes.GetEnemy(fixedSpot)));
		};
		Assert.Equal(new HashSet<E> { E.OBJ_BRAINLING }, pool(T.THEME_STOCKROOM, true));
		Assert.Equal(new HashSet<E> { E.OBJ_FIRE_BRAINLING, E.OBJ_BRAINLING }, pool(T.THEME_MINES, true));
		Assert.Equal(new HashSet<E> { E.OBJ_SEWER_BRAINLING, E.OBJ_BRAINLING }, pool(T.THEME_SEWER, true));
		Assert.Equal(new HashSet<E> { E.OBJ_ROBO_BRAINLING, E.OBJ_BRAINLING }, pool(T.THEME_VAULT, false));
		// Only the fixed-spot pool of this theme must include the cannon.
		Assert.Contains(E.OBJ_CANNON, pool(T.THEME_VAULT, true));

		// Each later room adds one type not met before.
		Room().ActivateRoom(1, 1);
		HashSet<E> second = pool(T.THEME_STOCKROOM, false);
		Room().ActivateRoom(1, 2);
		HashSet<E> third = pool(T.THEME_STOCKROOM, false);
		Assert.Equal(2, second.Count);
		Assert.Equal(3, third.Count);
		// Superset(second, third) requires third to hold every type of second.
		Assert.Superset(second, third);

		// All met, the picks follow the weights 6 : 2 : 2 : 2 : 2.
		Met(true);
		// Weights 6:2:2:2:2 sum to 14, so 1400 picks expect about 600 brainlings and 200 of each
		// other type. The ranges allow 540 to 660 and 160 to 240.
		var counts = Enumerable.Range(0, 1400).Select(i => EnemyTypes.GetEnemy(false)).GroupBy(t => t).ToList();
		Assert.Equal(5, counts.Count);
		Assert.All(counts, g => Assert.InRange(g.Count(), g.Key == E.OBJ_BRAINLING ? 540 : 160, g.Key == E.OBJ_BRAINLING ? 660 : 240));
	}

	/// <summary>
	/// Subclass that only exposes the protected FindNearNavIndex to the test.
	/// </summary>
	class Probe : BaseAI {
		public int Near(int index, int range) {
			return FindNearNavIndex(index, range);
		}
	}

	[Fact]
	public void FindNearNavIndexPicksAUsableCellInRangeOrNone() {
		World.StartLevel();
		Navigation nav = Room().GetNavigation();
		GameObject go = new GameObject("probe");
		go.AddComponent<Enemy>();
		Probe probe = go.AddComponent<Probe>();
		// Cell 8 starts row 1 on the west side.
		var near = Enumerable.Range(0, 100).Select(i => probe.Near(8, 1)).ToList();
		// From cell 8 with range 1, on rows 8 cells wide, the candidates are 0, 1, 9, 16 and 17.
		// The cell itself is never returned.
		Assert.All(near, i => Assert.True(i != 8 && nav.IsUsable(i) && i % 8 <= 1 && i / 8 <= 2));
		// Over 100 calls the picks vary, so the choice is random and not fixed.
		Assert.True(near.Distinct().Count() > 1);
		// Leaves 17 as the only usable neighbour, so it must be chosen. Once 17 is also unusable,
		// the result is -1.
		foreach (int i in new[] { 0, 1, 9, 16, 17 })
			nav.SetUsable(i, i == 17);
		Assert.Equal(17, probe.Near(8, 1));
		nav.SetUsable(17, false);
		Assert.Equal(-1, probe.Near(8, 1));
	}

	[Fact]
	public void EnemyVoiceDropsBarksTooCloseUnlessSameEnemy() {
		World.StartLevel();
		Enemy a = Add(E.OBJ_BRAINLING, 9), b = Add(E.OBJ_BRAINLING, 10);
		// Counts playing sources whose clip name begins with the prefix.
		System.Func<string, int> playing = name => Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip.name.StartsWith(name));
		// Two attack barks in a row: only the first plays.
		EnemyVoice.Instance.Attack("Audio/sfxAttackA", 1);
		EnemyVoice.Instance.Attack("Audio/sfxAttackB", 1);
		// Of the three Huh calls, a, b then a again, exactly two end up playing.
		EnemyVoice.Instance.Huh(a);
		EnemyVoice.Instance.Huh(b);
		EnemyVoice.Instance.Huh(a);
		Assert.Equal(1, playing("sfxAttackA"));
		Assert.Equal(0, playing("sfxAttackB"));
		Assert.Equal(2, playing("sfxBrainlingHuh"));
	}
}
