using UnityEngine;
using Xunit;

// Jobs 15 to 17: touch input, the player's weapons, damage and death.
public class PlayerTests {
	static Vector2 OnScreen(Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	static Touch Finger(Vector2 position, TouchPhase phase) {
		return new Touch { fingerId = 0, position = position, phase = phase };
	}

	static PlayerWeapon Equip(PlayerPawn player, Weapon.eWeapon weapon) {
		Inventory.Instance.AddItem((Inventory.eInvItem)weapon);
		player.SetWeapon(weapon);
		return (PlayerWeapon)player.GetWeapon();
	}

	// Frames run until the shot flying along z reaches the box of what it is aimed at, then the host
	// tells both of the touch.
	static void FlyInto(Projectile shot, Collider target) {
		float z = target.bounds.center.z;
		float side = shot.transform.position.z > z ? 1f : -1f;
		while ((shot.transform.position.z - z) * side > target.bounds.extents.z)
			Host.Frame(World.DT);
		Host.Trigger(shot.GetComponent<Collider>(), target);
	}

	// A touch that goes down and lifts at once.
	static void TouchTap(Vector2 position) {
		Host.SetTouches(Finger(position, TouchPhase.Began));
		Host.Frame(World.DT);
		Host.SetTouches();
		World.Run(0.2f);
	}

	[Fact]
	public void DraggingAFingerWalksThePlayerWhileTheSelectorPointsAtIt() {
		PlayerPawn player = World.StartLevel();
		CharacterSelector selector = player.GetComponentInChildren<CharacterSelector>();
		Vector2 start = OnScreen(player.transform.position + new Vector3(1, 0, 0));

		Host.SetTouches(Finger(start, TouchPhase.Began));
		Host.Frame(World.DT);
		for (int i = 1; i <= 8; i++) {
			Host.SetTouches(Finger(start + new Vector2(25 * i, 0), TouchPhase.Moved));
			Host.Frame(World.DT);
		}
		Assert.True(selector.IsActive());
		Assert.True(Vector3.Dot(selector.transform.forward, Vector3.right) > 0.9f);
		Assert.True(player.transform.position.x > 0.5f);
		Assert.Empty(Object.FindObjectsOfType<Beam>());

		// Let go: the selector hides and the player walks on toward where the finger left.
		Host.SetTouches();
		World.Run(1f);
		Assert.False(selector.IsActive());
		Assert.True(player.transform.position.x > 3f);
		Assert.Equal(60f, player.transform.position.z, 0);
	}

	[Fact]
	public void AMouseClickShootsWhereItLands() {
		PlayerPawn player = World.StartLevel();
		Enemy enemy = World.Target(55);
		Vector2 click = OnScreen(enemy.transform.position);

		Host.SetMouse(click, true);
		Host.Frame(World.DT);
		Host.SetMouse(click, false);
		World.Run(0.5f);

		Assert.Equal(2, enemy.GetHealth());
		Assert.True(Vector3.Dot(player.transform.forward, -Vector3.forward) > 0.99f);

		// In press-to-shoot mode a click let go before its deferred shot fires nothing after the release.
		PlayerInput.Instance.shootOnTouchDown = true;
		Host.SetMouse(click, true);
		Host.Frame(World.DT / 2);
		Host.SetMouse(click, false);
		Host.Frame(World.DT / 2);
		World.Run(0.5f);
		Assert.Equal(2, enemy.GetHealth());
	}

	[Fact]
	public void TouchesOnTheInterfaceOrWhileInputIsDisabledAreIgnored() {
		PlayerPawn player = World.StartLevel();
		Enemy enemy = World.Target(55);
		Vector2 onEnemy = OnScreen(enemy.transform.position);
		Camera gui = HUD.Instance.guiCamera;
		Transform pause = GameObject.Find("Pause Button").transform;
		Vector3 p = gui.WorldToScreenPoint(pause.position);

		// A finger that lands on the pause button and drags off it neither walks nor shoots.
		Vector2 onPause = new Vector2(p.x, p.y);
		Host.SetTouches(Finger(onPause, TouchPhase.Began));
		Host.Frame(World.DT);
		Host.SetTouches(Finger(onPause - new Vector2(400, 300), TouchPhase.Moved));
		World.Run(0.2f);
		Host.SetTouches();
		Host.Frame(World.DT);
		Assert.Empty(Object.FindObjectsOfType<Beam>());

		// A tap on the weapon button neither walks nor shoots.
		Vector3 w = gui.WorldToScreenPoint(GameObject.Find("Weapon Button").transform.position);
		TouchTap(new Vector2(w.x, w.y));
		Assert.Empty(Object.FindObjectsOfType<Beam>());
		Assert.Equal(new Vector3(0, 0, 60), player.transform.position);

		PlayerInput.Instance.Disable();
		TouchTap(onEnemy);
		Assert.Equal(3, enemy.GetHealth());
		Assert.Equal(new Vector3(0, 0, 60), player.transform.position);

		PlayerInput.Instance.Enable();
		TouchTap(onEnemy);
		Assert.Equal(2, enemy.GetHealth());
	}

	[Fact]
	public void TheBeamDamagesOnlyTheFirstDamagableOnItsRay() {
		PlayerPawn player = World.StartLevel();
		Enemy near = World.Target(54), far = World.Target(50);

		player.Shoot(far.transform.position);
		World.Run(0.15f);
		Assert.True(Object.FindObjectOfType<Beam>().GetComponent<LineRenderer>().enabled);
		Assert.Equal(2, near.GetHealth());
		Assert.Equal(3, far.GetHealth());
	}

	[Fact]
	public void TheBlasterConeDamagesEverythingInItsConeAndFacesTheAim() {
		PlayerPawn player = World.StartLevel();
		Equip(player, Weapon.eWeapon.WEAPON_PLASMABLASTER);
		Enemy near = World.Target(52), far = World.Target(46), aside = World.Target(52, 4);
		near.m_iHealth = far.m_iHealth = 30;

		player.Shoot(new Vector3(0, 0, 40));
		BlasterCone cone = Object.FindObjectOfType<BlasterCone>();
		// The start bone's rest pose, as a modelled bone has one, gives way to the aim.
		Transform start = cone.transform.FindChild("Bone_Start");
		start.localRotation = Quaternion.Euler(-90, 0, 0);
		World.Run(0.5f);
		Assert.True(Vector3.Dot(start.forward, -Vector3.forward) > 0.99f);
		Assert.True(cone.transform.FindChild("Bone_Start/Bone_End").position.z < start.position.z - 5f);
		Assert.True(near.GetHealth() < 30);
		Assert.True(far.GetHealth() < 30);
		Assert.Equal(3, aside.GetHealth());

		// The blast ends by itself, its cone with it.
		World.Run(1.5f);
		Assert.False(player.GetWeapon().IsShooting());
		Assert.Null(Object.FindObjectOfType<BlasterCone>());

		// Fired again while on, it deals no damage in the new wind-up; stopped, none after.
		player.Shoot(new Vector3(0, 0, 40));
		World.Run(0.5f);
		int health = near.GetHealth();
		player.Shoot(new Vector3(0, 0, 40));
		World.Run(0.3f);
		Assert.Equal(health, near.GetHealth());
		World.Run(0.2f);
		health = near.GetHealth();
		player.UnShoot();
		World.Run(0.3f);
		Assert.Equal(health, near.GetHealth());

		// The first shot at level 2 lasts level 2's 1.9 s, not level 0's 1.3 s.
		player.GetWeapon().AddMaxEnergy(2);
		player.Shoot(new Vector3(0, 0, 40));
		World.Run(2f);
		Assert.True(player.GetWeapon().IsShooting());
	}

	[Fact]
	public void ProjectilesDamageWhatTheyTouch() {
		PlayerPawn player = World.StartLevel();
		Equip(player, Weapon.eWeapon.WEAPON_MEATBALL);
		Enemy enemy = World.Target(50);

		player.Shoot(enemy.transform.position);
		PlayerProjectile shot = Object.FindObjectOfType<PlayerProjectile>();
		FlyInto(shot, enemy.collider);
		Assert.Equal(2, enemy.GetHealth());
		Assert.False(shot.GetComponent<Collider>().enabled);
		World.Run(1.1f);
		Assert.True(shot == null);
	}

	[Fact]
	public void EnergyDrainsAndRefillsIsUpgradedKeptInPlayerPrefsAndShownOnTheHUD() {
		PlayerPawn player = World.StartLevel();
		PlayerWeapon weapon = (PlayerWeapon)player.GetWeapon();
		WeaponButton button = Object.FindObjectOfType<WeaponButton>();
		weapon.energyPerShot1 = 60;

		weapon.AddMaxEnergy(1);
		Assert.Equal(1, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_max"));
		Assert.True(button.levelMarkers[0].activeSelf);
		Assert.False(button.levelMarkers[1].activeSelf);
		Assert.Equal(0.3333f, button.value, 3);

		// Each shot at level 1 costs 60: the second empties the level, which drops to 0 and refills.
		player.Shoot(new Vector3(0, 0, 50));
		Assert.Equal(40f, weapon.GetEnergy());
		Assert.Equal(40, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_energy"));
		World.Run(0.5f);
		player.Shoot(new Vector3(0, 0, 50));
		Assert.Equal(0, weapon.GetEnergyLevel());
		Assert.Equal(100f, weapon.GetEnergy());
		Assert.Equal(0, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_level"));
		Assert.Equal(0f, button.value, 3);

		// Energy past a full bar fills the next level, and the level is saved with it.
		weapon.AddEnergy(30);
		Assert.Equal(1, weapon.GetEnergyLevel());
		Assert.Equal(1, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_level"));
		Assert.Equal(30, PlayerPrefs.GetInt("OBJ_GUN_PLASMABEAM_energy"));

		// Swapped out and back in, the weapon comes back as it was kept.
		Equip(player, Weapon.eWeapon.WEAPON_PLASMABLASTER);
		player.SetWeapon(Weapon.eWeapon.WEAPON_PLASMABEAM);
		Assert.Equal(1, player.GetWeapon().GetEnergyLevel());
		Assert.Equal(30f, player.GetWeapon().GetEnergy());
		Assert.Equal(0.3333f - 70 * 0.003333f, button.value, 3);
	}

	[Fact]
	public void AnEnemyHitLowersHealthItsSavedValueAndTheHeartsWithADamageFlash() {
		PlayerPawn player = World.StartLevel();
		BookEffects effects = player.GetComponent<BookEffects>();
		Material skin = effects.playerRenderer.material;
		Enemy enemy = World.Target(54);

		enemy.Shoot(player.transform.position);
		FlyInto(Object.FindObjectOfType<EnemyProjectile>(), player.collider);
		Assert.Equal(15, player.GetHealth());
		Assert.Equal(15, PlayerPrefs.GetInt("health"));
		Assert.Same(effects.matBlink, effects.playerRenderer.material);
		World.Run(0.5f);
		Assert.Same(skin, effects.playerRenderer.material);
		Assert.Equal(15f, HUD.Instance.health);
		Hearts hearts = Object.FindObjectOfType<Hearts>();
		Assert.Equal("Heart 3", hearts.transform.FindChild("heart 03").GetComponent<UISprite>().spriteName);
		Assert.Equal("Heart 4", hearts.transform.FindChild("heart 02").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void FallingThroughADroppedPanelKillsDisablesInputAndShowsGameOver() {
		PlayerPawn player = World.StartLevel();
		FloorPanel panel = GameManager.Instance.GetMap().GetCurrentRoom().GetComponentInChildren<FloorPanel>();
		panel.Drop();

		Host.Trigger(panel.GetComponent<Collider>(), player.collider);
		World.Run(1.1f);
		Assert.False(player.IsAlive());
		Assert.Equal(0, player.GetHealth());
		Assert.True(GameObject.Find("Game Over").activeInHierarchy);

		// The fallen player's input is off: a drag no longer moves it.
		Vector3 fallen = player.transform.position;
		Vector2 start = OnScreen(new Vector3(0, 0, 60));
		Host.SetTouches(Finger(start, TouchPhase.Began));
		Host.Frame(World.DT);
		Host.SetTouches(Finger(start + new Vector2(300, 0), TouchPhase.Moved));
		World.Run(0.2f);
		Host.SetTouches();
		World.Run(0.5f);
		Assert.Equal(fallen, player.transform.position);
	}

	[Fact]
	public void EnergyOverflowCarriesIntoTheNextLevelUpToTheMax() {
		PlayerPawn player = World.StartLevel();
		PlayerWeapon weapon = (PlayerWeapon)player.GetWeapon();
		weapon.AddMaxEnergy(1);
		weapon.AddMaxEnergy(1);
		weapon.energyPerShot2 = 100;
		weapon.energyPerShot1 = 10;
		player.Shoot(new Vector3(0, 0, 50));
		World.Run(0.5f);
		player.Shoot(new Vector3(0, 0, 50));
		Assert.Equal(1, weapon.GetEnergyLevel());
		Assert.Equal(90f, weapon.GetEnergy());

		weapon.AddEnergy(30);
		Assert.Equal(2, weapon.GetEnergyLevel());
		Assert.Equal(20f, weapon.GetEnergy());
		weapon.AddEnergy(95);
		Assert.Equal(2, weapon.GetEnergyLevel());
		Assert.Equal(100f, weapon.GetEnergy());
		Assert.False(weapon.CanAddEnergy());
	}
}
