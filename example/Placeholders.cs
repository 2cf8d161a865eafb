// Plays Unity's part for the example and the tests: every scene the game loads by name and every prefab it
// loads by path, built in code as blank placeholders that hold only the components, inspector values and
// named children the game's own code looks up. Register() after each Host.Reset().
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps no mutable state of its own: the tables below are read-only, and every call to Register
/// builds each prefab and scene builder again from them.
/// </summary>
public static class Placeholders {
	// Rooms: 40 x 30 units, the nav grid 8 x 6 cells of 4 units, row 0 on the north (+z) side.
	const float CELL = 4f;
	/// <summary>
	/// Each side's index is also cast to Globals.eDirection for its door's exit type, so reordering
	/// this table changes which direction every door reports.
	/// </summary>
	static readonly string[] SIDES = { "north", "south", "east", "west" };
	/// <summary>
	/// Wall centres, matched to SIDES by index: 13 units north and south, 18 east and west, inside
	/// the room's half-depth of 15 and half-width of 20.
	/// </summary>
	static readonly Vector3[] WALLS = { new Vector3(0, 0, 13), new Vector3(0, 0, -13), new Vector3(18, 0, 0), new Vector3(-18, 0, 0) };
	/// <summary>
	/// Nav-cell indices from 0 to 47, placed by Cell: index 1 is row 0, column 1, at (-10, 0, 10);
	/// index 46 is row 5, column 6, at (10, 0, -10).
	/// </summary>
	static readonly int[] SPAWNS = { 1, 6, 8, 15, 32, 39, 41, 46 };
	/// <summary>
	/// The subset of SPAWNS marked IsFixedEnemyCompatible; Cannon is the only kind built with
	/// m_bIsFixedEnemy set.
	/// </summary>
	static readonly int[] FIXED_SPAWNS = { 1, 46 };
	// The second panel lies under a spawn point, which the room drops with the panel.
	static readonly int[] PANELS = { 9, 39 };

	/// <summary>
	/// Each name drives several lookups: its prefab path, its element by prefix, its damage
	/// component by suffix, the "OBJ_PICKUP_" enum name from its upper-case form, and an extra
	/// pickup in Items. A new name needs matching enum members, or Enum.Parse throws
	/// ArgumentException.
	/// </summary>
	static readonly string[] WEAPONS = { "Ragifier", "ElectricBeam", "ElectricShooter", "FireBlaster", "FireMegazooka", "MeatballShooter", "Megazooka", "PlasmaBeam", "PlasmaBlaster", "WaterBeam", "WaterBlaster" };
	/// <summary>
	/// Used only for the empty UI prefabs in Effects; the book pickups come from PICKUPS.
	/// </summary>
	static readonly string[] BOOKS = { "RedBook", "GreenBook", "BlackBook", "BlueBook" };
	/// <summary>
	/// "Prefix:SUFFIX" pairs: "HealthSm:HEALTH_SMALL" builds Prefabs/Pickups/HealthSmPickup with
	/// pickupItem PICKUP_ITEM_HEALTH_SMALL.
	/// </summary>
	static readonly string[] PICKUPS = { "Bomb:BOMB", "Key:KEY", "HealthSm:HEALTH_SMALL", "HealthLg:HEALTH_LARGE", "HealthContainer:HEALTH_CONTAINER", "EnergySm:ENERGY_SMALL", "EnergyLg:ENERGY_LARGE", "EnergyContainer:ENERGY_CONTAINER", "Treasure:TREASURE", "RedBook:REDBOOK", "GreenBook:GREENBOOK", "BlackBook:BLACKBOOK", "BlueBook:BLUEBOOK" };
	/// <summary>
	/// The same order is used for the player prefabs, the selection models, the stat window parts
	/// and the select lights.
	/// </summary>
	static readonly string[] CHARACTERS = { "Jumbo", "Lily", "Nate" };

	// Obstacle prefab and the element whose weapon breaks it.
	static readonly string[] OBSTACLES = { "Obstacle:NONE", "Sewers/sewers_barrel01:NONE", "Sewers/sewers_barrel03:NONE", "Sewers/sewers_crudobstacle:SEWER", "Mines/mine_lavarockobstacle:FIRE", "Stockroom/Stockroom_boxes01:NONE", "Stockroom/Stockroom_boxes02:NONE", "Conspiratorium/Conspiratorium_batteryobstacle:ROBOT", "Conspiratorium/DataCube:ROBOT" };

	/// <summary>
	/// One enemy prefab recipe: body is Enemy or Boss, brain is the AI component, and each child
	/// path is made under the prefab, with a Shockwave added when the path starts with "shockwave".
	/// </summary>
	class EnemyKind {
		public string name;
		public Type body;
		public Type brain;
		public Pawn.ePawnElement element;
		public int health;
		public string[] children;

		public EnemyKind(string n, Type b, Type ai, Pawn.ePawnElement e, int h, params string[] c) {
			name = n; body = b; brain = ai; element = e; health = h; children = c;
		}
	}

	// Bosses last: the boss pod's shots hatch robo brainlings.
	static readonly EnemyKind[] ENEMIES = {
		new EnemyKind("Brainling", typeof(Enemy), typeof(BrainlingAI), Pawn.ePawnElement.NONE, 3),
		new EnemyKind("FireBrainling", typeof(Enemy), typeof(BrainlingAI), Pawn.ePawnElement.FIRE, 3),
		new EnemyKind("SewerBrainling", typeof(Enemy), typeof(BrainlingAI), Pawn.ePawnElement.SEWER, 3),
		new EnemyKind("RoboBrainling", typeof(Enemy), typeof(BrainlingAI), Pawn.ePawnElement.ROBOT, 3),
		new EnemyKind("Brainmando", typeof(Enemy), typeof(BrainmandoAI), Pawn.ePawnElement.NONE, 5),
		new EnemyKind("FireBrainmando", typeof(Enemy), typeof(BrainmandoAI), Pawn.ePawnElement.FIRE, 5),
		new EnemyKind("SewerBrainmando", typeof(Enemy), typeof(BrainmandoAI), Pawn.ePawnElement.SEWER, 5),
		new EnemyKind("JarlessBrainling", typeof(Enemy), typeof(JarlessAI), Pawn.ePawnElement.NONE, 2),
		new EnemyKind("BarkingCheese", typeof(Enemy), typeof(BumpAI), Pawn.ePawnElement.NONE, 4),
		new EnemyKind("BrainMine", typeof(Enemy), typeof(BrainMineAI), Pawn.ePawnElement.NONE, 1, "shockwave", "geo/brainmine_trigger"),
		new EnemyKind("Cannon", typeof(Enemy), typeof(CannonAI), Pawn.ePawnElement.ROBOT, 5),
		new EnemyKind("Megaling", typeof(Boss), typeof(MegalingAI), Pawn.ePawnElement.NONE, 30, "geo", "shockwave1", "shockwave2"),
		new EnemyKind("SantaBrainlius", typeof(Boss), typeof(SantaBrainliusAI), Pawn.ePawnElement.FIRE, 30, "geo", "shockwave"),
		new EnemyKind("BrainlingBall", typeof(Boss), typeof(BrainlingBallAI), Pawn.ePawnElement.SEWER, 30, "geo", "shockwave"),
		new EnemyKind("BossPod", typeof(Boss), typeof(CannonAI), Pawn.ePawnElement.ROBOT, 30, "geo"),
	};

	/// <summary>
	/// Prefabs come first, so every asset exists before any scene is registered. Each scene is
	/// handed to the host as a builder delegate, and nothing in a scene is created here.
	/// </summary>
	public static void Register() {
		Host.AddArtFolder("Audio/", typeof(AudioClip));
		Host.AddArtFolder("UI/", typeof(Texture2D));
		Prefabs();
		Scene("MainMenu", MainMenuScene);
		Scene("Loading", LoadingScene);
		Scene("GamePlay", GamePlayScene);
		Scene("HUD", HUDScene);
		Scene("GlobalUI", GlobalUIScene);
		Scene("PlayerSelect", PlayerSelectScene);
		foreach (string room in RoomNames()) {
			string name = room;
			// Each lambda captures its own copy of the room name.
			Scene(name, () => RoomScene(name));
		}
	}

	// Every room and boss room the themes name.
	static List<string> RoomNames() {
		// Adds 7 fixed names, then Sewer01–Sewer08, Mines01–Mines08, StockRoom01–StockRoom04 and
		// Conspiratorium01–Conspiratorium05, for 32 room scenes. The "0" prefix gives two digits
		// only while i stays at 9 or below.
		List<string> names = new List<string> { "Room1", "Room2", "Room3", "Sewer_boss", "Mines_boss", "Stockroom_boss", "Conspiratorium_boss" };
		for (int i = 1; i <= 8; i++) {
			names.Add("Sewer0" + i);
			names.Add("Mines0" + i);
		}
		for (int i = 1; i <= 4; i++) {
			names.Add("StockRoom0" + i);
		}
		for (int i = 1; i <= 5; i++) {
			names.Add("Conspiratorium0" + i);
		}
		return names;
	}

	#region Helpers

	// A scene's roots are built inactive, so every inspector value is set before Awake, then woken in order.
	static void Scene(string name, Func<GameObject[]> build) {
		// The roots are activated in the order the builder returns them. Children a builder
		// deactivated stay inactive, and wake only when the game shows them.
		Host.AddScene(name, () => {
			foreach (GameObject root in build()) {
				root.SetActive(true);
			}
		});
	}

	/// <summary>
	/// The root is deactivated before With adds any component, so none of its components gets Awake
	/// until the scene builder activates it.
	/// </summary>
	static GameObject Root(string name, params Type[] types) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return With(go, types);
	}

	// A prefab: registered before its components are added, so nothing on it wakes in the world.
	static GameObject Prefab(string path, params Type[] types) {
		// The object takes its name from the last path segment:
		// "Prefabs/Weapons/FireBlaster/FireBlaster" gives "FireBlaster". A path with no slash
		// makes LastIndexOf return -1, so the whole path is used.
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Host.AddAsset(path, go);
		return With(go, types);
	}

	// A child at its parent's origin; a path ("geo/base") makes the missing links on the way.
	static GameObject Make(string path, GameObject parent, params Type[] types) {
		// Existing links are found by name and reused, so Make("base/floor") and
		// Make("base/ground") share one "base". Making the same path twice returns the same object
		// and adds the given components to it again.
		foreach (string name in path.Split('/')) {
			Transform found = parent.transform.FindChild(name);
			if (found == null) {
				GameObject go = new GameObject(name);
				// Assigning a parent keeps the child's world position, so the local values are
				// reset afterwards to put the child at the parent's origin whatever the parent's
				// transform is.
				go.transform.parent = parent.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				found = go.transform;
			}
			parent = found.gameObject;
		}
		// The components go only on the last object of the path, not on the links made along the
		// way.
		return With(parent, types);
	}

	/// <summary>
	/// Returns the T that one of the given types already supplied, otherwise adds T.
	/// Make&lt;Hearts&gt;("Hearts", health, typeof(UIGrid)) adds the UIGrid first, then Hearts.
	/// </summary>
	static T Make<T>(string path, GameObject parent, params Type[] types) where T : Component {
		GameObject go = Make(path, parent, types);
		return go.GetComponent<T>() ?? (T)Add(go, typeof(T));
	}

	// Adds a component with Unity's serialized defaults: no public string, list, array or curve left null.
	static Component Add(GameObject go, Type type) {
		Component c = go.AddComponent(type);
		// Colliders, renderers, cameras and other built-in components come back untouched.
		if (!(c is MonoBehaviour)) {
			return c;
		}
		// Only public instance fields are filled, so non-public serialized fields keep whatever
		// the component sets itself.
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			Type t = f.FieldType;
			// Value-type fields box to a non-null value and are skipped here, as are fields
			// already set by an initializer, so only null references reach the checks below.
			if (f.IsInitOnly || f.GetValue(c) != null) {
				continue;
			}
			if (t == typeof(string)) {
				f.SetValue(c, "");
			} else if (t.IsArray) {
				// An empty array of the field's element type.
				f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				// A new empty List<T> built with its parameterless constructor; null fields of any
				// other reference type, such as GameObject or component references, stay null.
				f.SetValue(c, Activator.CreateInstance(t));
			} else if (t == typeof(AnimationCurve)) {
				f.SetValue(c, new AnimationCurve());
			}
		}
		return c;
	}

	/// <summary>
	/// Adds the components in the given order, so later GetComponent calls in the builders find
	/// them.
	/// </summary>
	static GameObject With(GameObject go, Type[] types) {
		foreach (Type t in types) {
			Add(go, t);
		}
		return go;
	}

	/// <summary>
	/// At and Layer return the same object, so calls chain, as in Layer(At(Make(...), pos), layer).
	/// </summary>
	static GameObject At(GameObject go, Vector3 localPosition) {
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Layer(GameObject go, int layer) {
		go.layer = layer;
		return go;
	}

	/// <summary>
	/// Reuses a BoxCollider already on the object, such as the one Shot asks for, so a second
	/// collider is never stacked. A centre y of half the height puts the box's bottom at the pivot:
	/// size (1, 2, 1) with centre (0, 1, 0) spans y 0 to 2.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger) {
		BoxCollider box = go.GetComponent<BoxCollider>() ?? (BoxCollider)Add(go, typeof(BoxCollider));
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		return box;
	}

	static Material Blank() {
		// Each call makes a new material, so the five book materials on a character are distinct
		// objects.
		return new Material(Shader.Find("Diffuse"));
	}

	static AnimationCurve Rise() {
		// Rises from 0 to 1 over time 0 to 1, eased at both ends. The flat EaseInOut(0, 1, 1, 1)
		// used elsewhere stays at 1 throughout.
		return AnimationCurve.EaseInOut(0, 0, 1, 1);
	}

	static Vector3 Cell(int index) {
		// The column is index % 8 and the row is index / 8 in integer division, giving centres of
		// 4-unit cells from x -14 to 14 and z 10 to -10. Index 9 is column 1, row 1: ((1 - 3.5) *
		// 4, 0, (2.5 - 1) * 4) = (-10, 0, 6).
		return new Vector3((index % 8 - 3.5f) * CELL, 0, (2.5f - index / 8) * CELL);
	}

	#endregion

	#region Prefabs

	/// <summary>
	/// Each group makes its shared shots, trails and guns ahead of the prefabs that reference them.
	/// </summary>
	static void Prefabs() {
		Effects();
		PlayerWeapons();
		Characters();
		Enemies();
		Items();
		Environments();
	}

	static void Effects() {
		foreach (string name in new[] { "Heal Emitter", "Power Emitter", "Pickup Particles" }) {
			Prefab("Prefabs/Pickups/" + name, typeof(ParticleSystem));
		}
		Prefab("Prefabs/Pickups/Item Trail", typeof(TrailRenderer));
		Prefab("Prefabs/UI/HP Bar", typeof(UISprite), typeof(UIProgressBar));
		// The weapon and book icons are empty named objects with no components.
		foreach (string name in WEAPONS) {
			Prefab("Prefabs/UI/" + name);
		}
		foreach (string name in BOOKS) {
			Prefab("Prefabs/UI/" + name);
		}
	}

	// A shot's prefab; the other side's damage is off.
	static GameObject Shot(string path, Type type, bool hitsPlayer) {
		// Type must derive from Projectile, or p is null at the damage assignments. With
		// hitsPlayer true the shot gets playerDamage 1 and enemyDamage 0; with false it is the
		// other way round.
		GameObject shot = Prefab(path, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), type);
		// A kinematic body is not moved by forces or gravity, only by its transform.
		shot.GetComponent<Rigidbody>().isKinematic = true;
		Box(shot, new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero, true);
		Projectile p = shot.GetComponent<Projectile>();
		p.playerDamage = hitsPlayer ? 1 : 0;
		p.enemyDamage = hitsPlayer ? 0 : 1;
		return shot;
	}

	static void PlayerWeapons() {
		// Referenced by the weapon prefabs, not loaded by path.
		Projectile shot = Shot("Prefabs/Weapons/Shots/PlayerShot", typeof(PlayerProjectile), false).GetComponent<Projectile>();
		Beam beam = Prefab("Prefabs/Weapons/Shots/Beam", typeof(LineRenderer), typeof(Beam)).GetComponent<Beam>();
		GameObject cone = Prefab("Prefabs/Weapons/Shots/Cone", typeof(BlasterCone));
		// The first call makes Bone_Start and Bone_End, and the second reuses them, so Bone_Left
		// and Bone_Right end up as siblings.
		Make("Bone_Start/Bone_End/Bone_Left", cone);
		Make("Bone_Start/Bone_End/Bone_Right", cone);

		foreach (string name in WEAPONS) {
			// The Ragifier sits directly in Prefabs/Weapons; every other weapon lives in a folder
			// of its own name, such as "Prefabs/Weapons/PlasmaBeam/PlasmaBeam".
			GameObject go = Prefab(name == "Ragifier" ? "Prefabs/Weapons/Ragifier" : "Prefabs/Weapons/" + name + "/" + name);
			// The element comes from the prefix: FireMegazooka is FIRE, while Plasma, Meatball,
			// Megazooka and the Ragifier fall through to NONE.
			WeaponDamage.eWeaponElement element = name.StartsWith("Electric") ? WeaponDamage.eWeaponElement.ELECTRICITY
				: name.StartsWith("Fire") ? WeaponDamage.eWeaponElement.FIRE
				: name.StartsWith("Water") ? WeaponDamage.eWeaponElement.WATER
				: WeaponDamage.eWeaponElement.NONE;
			// The damage type comes from the suffix: Blaster uses the shared cone, Beam and the
			// Ragifier use the shared beam, and Shooter and Megazooka fire the shared PlayerShot.
			if (name.EndsWith("Blaster")) {
				WeaponDamageCone d = (WeaponDamageCone)Add(go, typeof(WeaponDamageCone));
				d.beamCone = cone.GetComponent<BlasterCone>();
				d.element = element;
			} else if (name.EndsWith("Beam") || name == "Ragifier") {
				WeaponDamageInstant d = (WeaponDamageInstant)Add(go, typeof(WeaponDamageInstant));
				d.beam = beam;
				d.element = element;
			} else {
				WeaponDamageProjectile d = (WeaponDamageProjectile)Add(go, typeof(WeaponDamageProjectile));
				d.projectileTemplate = shot;
				d.element = element;
			}
			PlayerWeapon weapon = (PlayerWeapon)Add(go, typeof(PlayerWeapon));
			// "FireBlaster" is parsed as eWorldObj.OBJ_PICKUP_FIREBLASTER, and its integer value
			// is then read as a Pickup.ePickupType, so both enums must give these members the same
			// numbers.
			weapon.WeaponPickup = (Pickup.ePickupType)(int)(WorldObject.eWorldObj)Enum.Parse(typeof(WorldObject.eWorldObj), "OBJ_PICKUP_" + name.ToUpper());
			// Both Megazooka and FireMegazooka get the Megazooka animation type.
			weapon.weaponAnimType = name.EndsWith("Megazooka") ? Weapon.eWeaponAnimType.Megazooka : Weapon.eWeaponAnimType.Default;
			At(Make("Muzzle", go), new Vector3(0, 0, 1));
		}
	}

	static void Characters() {
		// Referenced by the characters' book effects.
		GameObject speedTrail = Prefab("Prefabs/Pickups/Speed Trail", typeof(TrailRenderer));

		GameObject selector = Prefab("Prefabs/General/CharacterSelector", typeof(CharacterSelector));
		// The selector's vector pieces and highlight start hidden. The highlight's pulse curve
		// stays at 1 throughout.
		Make("VectorSegment", selector, typeof(MeshRenderer), typeof(VectorSegment)).SetActive(false);
		Make("VectorHead", selector, typeof(MeshRenderer)).SetActive(false);
		GameObject highlight = Make("CharacterHighlight", selector, typeof(MeshRenderer), typeof(CharacterHighlight));
		highlight.GetComponent<CharacterHighlight>().m_pulseScale = AnimationCurve.EaseInOut(0, 1, 1, 1);
		highlight.SetActive(false);

		foreach (string name in CHARACTERS) {
			// Only the root gets the player layer; RightHand and mesh, made afterwards, keep the
			// default layer.
			GameObject go = Layer(Prefab("Prefabs/Characters/Players/" + name, typeof(Rigidbody), typeof(Animator), typeof(PlayerPawn), typeof(BookEffects)), Globals.LAYER_PLAYER);
			Box(go, new Vector3(1, 2, 1), new Vector3(0, 1, 0), false);
			At(Make("RightHand", go), new Vector3(0.4f, 1, 0.2f));
			BookEffects fx = go.GetComponent<BookEffects>();
			// Adds a SkinnedMeshRenderer on a new "mesh" child, which is the renderer the book
			// effects swap materials on.
			fx.playerRenderer = Make<SkinnedMeshRenderer>("mesh", go);
			fx.matStealth = Blank();
			fx.matPower = Blank();
			fx.matSpeed = Blank();
			fx.matHeal = Blank();
			fx.matBlink = Blank();
			fx.prefabSpeed = speedTrail;
		}
	}

	static void Enemies() {
		// The enemies' gun, also the weapon prefab the game names.
		EnemyWeapon gun = EnemyGun("Prefabs/Weapons/Weapon", Shot("Prefabs/Weapons/Shots/EnemyShot", typeof(EnemyProjectile), true));
		// Stays null until the BossPod iteration builds the launcher, and that same iteration
		// wires it at the weapon template below; no other kind receives it.
		EnemyWeapon launcher = null;

		foreach (EnemyKind kind in ENEMIES) {
			if (kind.name == "BossPod") {
				// The pod lobs shots that hatch robo brainlings where they land.
				GameObject pod = Shot("Prefabs/Weapons/Shots/PodShot", typeof(EnemyProjectile), true);
				pod.GetComponent<EnemyProjectile>().sinLength = 0.3f;
				// explodeSpawn can take Add only because Add gave the null list field an empty
				// List. The load succeeds because RoboBrainling's iteration ran earlier in this
				// loop.
				pod.GetComponent<EnemyProjectile>().explodeSpawn.Add((GameObject)Resources.Load("Prefabs/Characters/Enemies/RoboBrainling"));
				launcher = EnemyGun("Prefabs/Weapons/PodLauncher", pod);
			}
			// Boss prefabs are also read through GetComponent<Enemy> below, so the enemy fields
			// are set the same way for both bodies.
			GameObject go = Layer(Prefab("Prefabs/Characters/Enemies/" + kind.name, typeof(Rigidbody), typeof(Animator), kind.body), Globals.LAYER_ENEMY);
			Box(go, new Vector3(1.5f, 2, 1.5f), new Vector3(0, 1, 0), false);
			Enemy enemy = go.GetComponent<Enemy>();
			enemy.m_element = kind.element;
			enemy.m_iHealth = kind.health;
			// BossPod shares CannonAI but is not flagged as a fixed enemy.
			enemy.m_bIsFixedEnemy = kind.name == "Cannon";
			// This mount is the bone that SantaBrainlius names as its WeaponBone further down.
			At(Make("Character1_RightHandMount", go), new Vector3(0.5f, 1, 0.3f));
			foreach (string child in kind.children) {
				// "geo/brainmine_trigger" makes geo and then the trigger inside it, and
				// "shockwave1" gets a Shockwave because of its prefix. Kinds with no children pass
				// an empty array, so this loop does nothing for them.
				Make(child, go, child.StartsWith("shockwave") ? new[] { typeof(Shockwave) } : new Type[0]);
			}
			if (enemy is Boss) {
				// A boss takes hits through a 1-unit trigger cube centred 2 units up, on the enemy
				// layer and linked back to its boss. Other enemies get an EnemyHealthBar instead.
				GameObject hit = Layer(Make("hitpoint", go, typeof(HitPoint)), Globals.LAYER_ENEMY);
				Box(hit, new Vector3(1, 1, 1), new Vector3(0, 2, 0), true);
				hit.GetComponent<HitPoint>().boss = (Boss)enemy;
			} else {
				Add(go, typeof(EnemyHealthBar));
			}
			Component brain = Add(go, kind.brain);
			// Looks up a public field named either weaponTemplate or WeaponTemplate; a brain with
			// neither gets no weapon. SetValue throws if the field cannot hold an EnemyWeapon.
			FieldInfo template = kind.brain.GetField("weaponTemplate") ?? kind.brain.GetField("WeaponTemplate");
			if (template != null) {
				template.SetValue(brain, kind.name == "BossPod" ? launcher : gun);
			}
			if (brain is SantaBrainliusAI santa) {
				santa.WeaponBone = "Character1_RightHandMount";
			}
		}
	}

	/// <summary>
	/// Builds both the standard enemy gun and the pod launcher: the shot's Projectile becomes the
	/// template, and the muzzle sits 1 unit forward.
	/// </summary>
	static EnemyWeapon EnemyGun(string path, GameObject shot) {
		GameObject go = Prefab(path, typeof(WeaponDamageProjectile), typeof(EnemyWeapon));
		go.GetComponent<WeaponDamageProjectile>().projectileTemplate = shot.GetComponent<Projectile>();
		At(Make("Muzzle", go), new Vector3(0, 0, 1));
		return go.GetComponent<EnemyWeapon>();
	}

	static void Items() {
		// The 2-unit cube rests on the pivot; the lid child carries its own Animator.
		GameObject chest = Layer(Prefab("Prefabs/Props/chest", typeof(TreasureChest)), Globals.LAYER_CHEST);
		Box(chest, new Vector3(2, 2, 2), new Vector3(0, 1, 0), false);
		Make("lid", chest, typeof(Animator));

		GameObject bomb = Prefab("Prefabs/Weapons/Bomb", typeof(Bomb));
		Make("emitter", bomb, typeof(ParticleSystem));
		Make("shockwave", bomb, typeof(Shockwave));
		bomb.GetComponent<Bomb>().blinkAnim = Make<Animator>("light", bomb);

		// A copy, so appending the weapon entries leaves PICKUPS unchanged across repeated
		// Register calls. Each weapon is added in the same form, e.g. "FireBlaster:FIREBLASTER".
		List<string> pickups = new List<string>(PICKUPS);
		foreach (string name in WEAPONS) {
			pickups.Add(name + ":" + name.ToUpper());
		}
		foreach (string entry in pickups) {
			string[] part = entry.Split(':');
			// "Key:KEY" builds Prefabs/Pickups/KeyPickup. An unknown suffix makes Enum.Parse throw
			// ArgumentException.
			GameObject go = Layer(Prefab("Prefabs/Pickups/" + part[0] + "Pickup", typeof(Rigidbody), typeof(Pickup)), Globals.LAYER_PICKUP);
			Box(go, new Vector3(1, 1, 1), Vector3.zero, false);
			go.GetComponent<Pickup>().pickupItem = (Pickup.ePickupItem)Enum.Parse(typeof(Pickup.ePickupItem), "PICKUP_ITEM_" + part[1]);
			Make("Mesh Container", go, typeof(MeshRenderer));
		}
	}

	static void Environments() {
		foreach (string entry in OBSTACLES) {
			string[] part = entry.Split(':');
			GameObject go = Layer(Prefab("Prefabs/Environments/" + part[0], typeof(MeshRenderer), typeof(Obstacle)), Globals.LAYER_OBSTACLE);
			// CELL - 1 makes the box 3 units across, leaving half a unit free on each side of a
			// 4-unit cell. "Sewers/sewers_crudobstacle:SEWER" gets element SEWER and the name
			// sewers_crudobstacle.
			Box(go, new Vector3(CELL - 1, 2, CELL - 1), new Vector3(0, 1, 0), false);
			go.GetComponent<Obstacle>().m_element = (Pawn.ePawnElement)Enum.Parse(typeof(Pawn.ePawnElement), part[1]);
		}
		Prefab("Prefabs/Environments/Sewers/sewers_vent01", typeof(Decorator));
		// The room turns the valve's steam on while it is the active room.
		Prefab("Prefabs/Environments/Sewers/sewers_valve01", typeof(Decorator), typeof(SewersPipeSteam)).GetComponent<SewersPipeSteam>().enabled = false;
	}

	#endregion

	#region Scenes

	// Title screen, comic book and menu.
	static GameObject[] MainMenuScene() {
		// Woken in the order returned: bootstrap, then the UI root, then the menu.
		GameObject bootstrap = Root("Bootstrap", typeof(UIBootstrap));
		GameObject ui = Root("UI Root", typeof(UIRoot));

		GameObject title = Make("TitleScreen", ui, typeof(UIWidget));
		GameObject book = Make("ComicBook", ui, typeof(MainMenuComicBook));
		// Hiding the book keeps its pages and helpers asleep until it is shown.
		book.SetActive(false);
		TitleScreen titleScreen = (TitleScreen)Add(title, typeof(TitleScreen));
		titleScreen.page2 = book;
		titleScreen.gameCenter = Make("GameCenter", title, typeof(UISprite), typeof(UIButton));
		titleScreen.fade = Rise();

		// All pages share one DragAmount label.
		UILabel dragAmount = Make<UILabel>("DragAmount", book);
		DragPage[] pages = new DragPage[3];
		// The pages are named Page1 to Page3.
		for (int i = 0; i < pages.Length; i++) {
			pages[i] = Make<DragPage>("Page" + (i + 1), book, typeof(Animator), typeof(BoxCollider));
			pages[i].dragAmount = dragAmount;
			pages[i].animationName = "PageTurn";
		}
		// Linked in a second pass because every page must exist first; the first page has no
		// previous page and the last has no next page.
		for (int i = 0; i < pages.Length; i++) {
			pages[i].previousPage = i > 0 ? pages[i - 1].gameObject : null;
			pages[i].nextPage = i < pages.Length - 1 ? pages[i + 1].gameObject : null;
		}
		// The last page waits for its buttons.
		pages[pages.Length - 1].pageTimer = false;
		pages[pages.Length - 1].allowClicks = false;
		MainMenuComicBook comic = book.GetComponent<MainMenuComicBook>();
		// The page objects, in reading order.
		comic.pages = Array.ConvertAll(pages, p => p.gameObject);
		comic.back = title;
		Make<MainMenuComicBookHUD>("ComicHUD", book, typeof(UIWidget)).FadeCurve = Rise();
		// The drag area drives only the first page.
		Make<DragPageHelper>("DragArea", book, typeof(BoxCollider)).page = pages[0];

		GameObject menu = Root("MainMenu", typeof(MainMenu));
		// The fade starts hidden; MainMenu holds its FadeUI.
		GameObject fade = Make("Fade", menu, typeof(UI2DSprite), typeof(FadeUI));
		fade.SetActive(false);
		menu.GetComponent<MainMenu>().fade = fade.GetComponent<FadeUI>();

		return new[] { bootstrap, ui, menu };
	}

	static GameObject[] LoadingScene() {
		GameObject root = Root("LoadingRoot", typeof(UIPanel), typeof(LoadScreen));
		// The LoadScreen points at the UIPanel on its own object.
		root.GetComponent<LoadScreen>().loadingScreen = root.GetComponent<UIPanel>();
		return new[] { root };
	}

	static GameObject[] GamePlayScene() {
		GameObject camera = Root("PlayerCamera", typeof(Camera), typeof(AudioSource), typeof(GameCamera));
		// Tagged MainCamera so Camera.main finds it; as the first root, it wakes before the
		// bootstrap.
		camera.tag = "MainCamera";
		GameObject bootstrap = Root("GameBootstrap", typeof(GameBootstrap));
		return new[] { camera, bootstrap };
	}

	// The in-game interface, kept across level loads; positions are pixels on a 1280 x 720 root.
	static GameObject[] HUDScene() {
		GameObject root = Root("HUD", typeof(DontDestroy));
		HUDHelper hud = (HUDHelper)Add(root, typeof(HUDHelper));
		GameObject ui = Make("UI Root", root, typeof(UIRoot));
		hud.UIRootGO = ui;
		// An orthographic size of 360 is half of the 720-pixel height, so one world unit is one
		// pixel, and the camera sits 100 units back.
		hud.guiCamera = Make<Camera>("Camera", ui);
		hud.guiCamera.orthographic = true;
		hud.guiCamera.orthographicSize = 360;
		At(hud.guiCamera.gameObject, new Vector3(0, 0, -100));

		hud.buttons = Make("Buttons", ui, typeof(UIWidget));
		// On the 1280 x 720 root, x runs from -640 to 640 and y from -360 to 360. The bomb, book
		// and weapon buttons sit along the lower right at x 200, 320 and 440, and the health and
		// key sit in the upper left.
		GameObject bomb = At(Make("Bomb Button", hud.buttons, typeof(UISprite), typeof(HUDFadeButtonNGUI)), new Vector3(200, -300, 0));
		hud.bombCount = Make<UILabel>("Count", bomb);

		GameObject weapon = At(Make("Weapon Button", hud.buttons, typeof(UISprite), typeof(HUDFadeButtonNGUI)), new Vector3(440, -300, 0));
		WeaponButton weaponButton = (WeaponButton)Add(weapon, typeof(WeaponButton));
		weaponButton.icon = Make<UITexture>("Icon", weapon);
		weaponButton.energyBar = Make<UIProgressBar>("Energy", weapon);
		weaponButton.levelMarkers = new[] { Make("Level 1", weapon), Make("Level 2", weapon) };
		hud.weaponDisplay = weaponButton;

		GameObject book = At(Make("Book Button", hud.buttons, typeof(UISprite), typeof(HUDFadeButtonNGUI)), new Vector3(320, -300, 0));
		SimpleBookButton bookButton = (SimpleBookButton)Add(book, typeof(SimpleBookButton));
		bookButton.icon = Make<UITexture>("Icon", book);
		bookButton.warningPulse = AnimationCurve.EaseInOut(0, 1, 1, 1);
		bookButton.inUse = AnimationCurve.EaseInOut(0, 1, 1, 1);
		hud.bookDisplay = bookButton;

		GameObject health = At(Make("Health", hud.buttons, typeof(UIWidget), typeof(HealthBar)), new Vector3(-440, 320, 0));
		// hud.healthBar receives this Hearts component; the HealthBar on the parent is given the
		// same UIGrid and a marker.
		Hearts hearts = Make<Hearts>("Hearts", health, typeof(UIGrid));
		hearts.heartSprites = new[] { "Heart 0", "Heart 1", "Heart 2", "Heart 3", "Heart 4" };
		// This prefab, like the other Prefab calls in scene builders, is registered each time the
		// scene is built rather than in Prefabs.
		hearts.heartPrefab = Prefab("Prefabs/UI/Heart", typeof(UISprite));
		HealthBar healthBar = health.GetComponent<HealthBar>();
		healthBar.grid = hearts.GetComponent<UIGrid>();
		healthBar.rightMarker = Make<UIWidget>("Right Marker", health);
		hud.healthBar = hearts;
		hud.key = At(Make("Key", hud.buttons, typeof(UISprite)), new Vector3(-440, 260, 0)).GetComponent<UISprite>();
		// The buttons a touch lands on, as the pause button, sized to their widgets.
		foreach (GameObject button in new[] { bomb, weapon, book }) {
			UIWidget widget = button.GetComponent<UIWidget>();
			// Each button's box takes its width and height from its own widget's current values.
			Box(Layer(button, Globals.LAYER_HUD), new Vector3(widget.width, widget.height, 1), Vector3.zero, false);
		}

		hud.pauseButton = Layer(At(Make("Pause Button", ui, typeof(UISprite), typeof(PauseButton)), new Vector3(440, 320, 0)), Globals.LAYER_HUD);
		Box(hud.pauseButton, new Vector3(80, 80, 1), Vector3.zero, false);

		hud.dialog = Make("Dialog Box", ui);
		// The first Dialog/ path makes the "Dialog" child, and the later Dialog/ paths reuse it.
		Make("Dialog/TitleBackground", hud.dialog);
		Make("Click Blocker", hud.dialog);
		hud.dialogTitle = Make<UILabel>("Dialog/Title", hud.dialog);
		hud.dialogBottomMessage = Make<UILabel>("Dialog/Message", hud.dialog);
		hud.dialogIcon = Make<UISprite>("Dialog/Icon", hud.dialog);
		hud.dialogBurst = Make<UISprite>("Dialog/Burst", hud.dialog);

		hud.gameOverDialog = Make("Game Over", ui, typeof(UIPanel), typeof(GameOver));
		Make("Background", hud.gameOverDialog, typeof(UI2DSprite));
		hud.gameWonDialog = Make("Game Won", ui, typeof(UIPanel), typeof(GameWon));
		Make("Background", hud.gameWonDialog, typeof(UI2DSprite));

		PauseGame pauseGame = Make<PauseGame>("Pause Screen", ui, typeof(UIPanel));
		GameObject pause = pauseGame.gameObject;
		Make<UIToggle>("SFXOff", pause).onChange = hud.SFXToggle;
		Make<UIToggle>("MusicOff", pause).onChange = hud.MusicToggle;
		pauseGame.debugOption = Make("Debug Button", pause);
		pauseGame.quitConfirm = Make("Quit Confirm", pause);
		// The quit confirmation starts hidden inside the pause screen.
		pauseGame.quitConfirm.SetActive(false);
		pauseGame.miniMap = Make<Minimap>("Minimap", pause);
		pauseGame.miniMap.room = MapSprite("Room");
		pauseGame.miniMap.door = MapSprite("Door");
		pauseGame.miniMap.doorLock = MapSprite("Lock");
		pauseGame.miniMap.key = MapSprite("Key");
		pauseGame.miniMap.youAreHere = MapSprite("You Are Here");
		pauseGame.miniMap.boss = MapSprite("Boss");
		hud.pauseScreen = pause;

		hud.debugMenu = Make<DebugMenu>("Debug Menu", ui);
		Make("Scroll View", hud.debugMenu.gameObject, typeof(UIPanel), typeof(UIScrollView));
		hud.debugMenu.buttonGrid = Make<UIGrid>("Scroll View/Grid", hud.debugMenu.gameObject);
		// Make on a prefab adds the child to the registered prefab itself, so every button made
		// from it carries the Label.
		hud.debugMenu.buttonPrefab = Prefab("Prefabs/UI/Debug Button", typeof(UISprite), typeof(UIDragScrollView));
		Make("Label", hud.debugMenu.buttonPrefab, typeof(UILabel));
		GameObject tablet = Make("DebugOnTablet", ui);
		Make("Scroll View", tablet, typeof(UIPanel), typeof(UIScrollView));
		Make("Scroll View/TabletInfo", tablet, typeof(UILabel));

		hud.treasure = Make<TreasurePopup>("Treasure Popup", ui, typeof(Animator));
		hud.treasure.title = Make<UILabel>("Title", hud.treasure.gameObject);
		hud.treasure.description = Make<UILabel>("Description", hud.treasure.gameObject);
		hud.treasure.background = Make<UISprite>("Background", hud.treasure.gameObject);
		hud.treasure.icon = Make<UISprite>("Icon", hud.treasure.gameObject);

		hud.renderIcons = Make<RTTIcons>("RTT Icons", root);
		hud.renderIcons.iconRendererPrefab = Prefab("Prefabs/UI/Icon Renderer");
		Make("Camera", hud.renderIcons.iconRendererPrefab, typeof(Camera));

		// Hidden until the game shows them.
		foreach (GameObject go in new[] { hud.dialog, hud.gameOverDialog, hud.gameWonDialog, pause, hud.debugMenu.gameObject, tablet, hud.treasure.gameObject }) {
			go.SetActive(false);
		}
		return new[] { root };
	}

	static UISprite MapSprite(string name) {
		// "You Are Here" gives the prefab Prefabs/UI/Minimap You Are Here, with spriteName "You
		// Are Here".
		UISprite sprite = Prefab("Prefabs/UI/Minimap " + name, typeof(UISprite)).GetComponent<UISprite>();
		sprite.spriteName = name;
		return sprite;
	}

	// Achievements and the treasure list, kept across level loads.
	static GameObject[] GlobalUIScene() {
		GameObject root = Root("GlobalUI", typeof(DontDestroy));
		AchievementUI achievement = Make<AchievementUI>("Achievement", root, typeof(Animator));
		// The Animator is set explicitly to the one added on the same object.
		achievement.anim = achievement.GetComponent<Animator>();
		achievement.achievementLabel = Make<UILabel>("Label", achievement.gameObject);

		TreasureDialog dialog = Make<TreasureDialog>("Treasure Dialog", root);
		dialog.subTitle = Make<UILabel>("SubTitle", dialog.gameObject);
		Make("Scroll View", dialog.gameObject, typeof(UIPanel), typeof(UIScrollView));
		dialog.grid = Make<UIGrid>("Scroll View/Grid", dialog.gameObject);
		dialog.ItemPrefab = Prefab("Prefabs/UI/Treasure Row", typeof(UIWidget));
		foreach (string name in new[] { "Left", "Right" }) {
			// Each row prefab holds a Left and a Right item, each with a title, description,
			// background and icon.
			TreasureItemUI item = Make<TreasureItemUI>(name, dialog.ItemPrefab);
			item.Title = Make<UILabel>("Title", item.gameObject);
			item.Description = Make<UILabel>("Description", item.gameObject);
			item.background = Make<UISprite>("Background", item.gameObject);
			item.icon = Make<UISprite>("Icon", item.gameObject);
		}
		achievement.achievementWindow = dialog.gameObject;
		// Hidden after the achievement window is pointed at it.
		dialog.gameObject.SetActive(false);
		return new[] { root };
	}

	static GameObject[] PlayerSelectScene() {
		// PlayerSelect sits on the select camera, where PassClick's OnClick message finds it.
		GameObject camera = Root("Camera", typeof(Camera), typeof(PlayerSelectCamera), typeof(PlayerSelect));
		camera.tag = "MainCamera";
		PlayerSelect select = camera.GetComponent<PlayerSelect>();
		select.cam = camera.GetComponent<PlayerSelectCamera>();
		// The select script and its camera hold references to each other.
		select.cam.PlayerSel = select;
		select.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1);
		select.characterStandPrefab = Prefab("Prefabs/Characters/Select/Stand");
		// The models are returned in CHARACTERS order. Each medal sits at the end of a bone chain
		// and starts hidden.
		select.characters = Array.ConvertAll(CHARACTERS, name => {
			GameObject model = Prefab("Prefabs/Characters/Select/" + name);
			Make("Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_Spine2/Medal", model, typeof(Medal)).SetActive(false);
			return model;
		});

		GameObject stats = Root("StatWindow", typeof(StatWindow));
		StatWindow window = stats.GetComponent<StatWindow>();
		window.health = Make<UIProgressBar>("Health", stats);
		window.power = Make<UIProgressBar>("Power", stats);
		window.speed = Make<UIProgressBar>("Speed", stats);
		// Each part's name tag is a sprite child of the window named after the character, and all
		// three stats are 0.5.
		window.characterInfo = Array.ConvertAll(CHARACTERS, name => new StatWindowPart { nameTag = Make<UISprite>(name, stats), power = 0.5f, health = 0.5f, speed = 0.5f });
		select.statWindow = window;

		// Woken in order: camera, stat window, then one light per character.
		List<GameObject> roots = new List<GameObject> { camera, stats };
		foreach (string name in CHARACTERS) {
			GameObject light = Root("Light " + name, typeof(Light), typeof(PlayerSelectLight));
			PlayerSelectLight spot = light.GetComponent<PlayerSelectLight>();
			spot.intensity = Rise();
			spot.mesh = Make("Glow", light, typeof(MeshRenderer));
			roots.Add(light);
		}
		return roots.ToArray();
	}

	// A room: the nav grid, walls with doors, spawn points, floor panels and mount points. The Room on the root
	// wakes first, registers with the map and configures the room.
	static GameObject[] RoomScene(string name) {
		GameObject room = Root(name, typeof(Room));

		// Hidden until Room.Configure shows it, which wakes the grid.
		GameObject nav = Make("nav", room, typeof(Navigation));
		nav.SetActive(false);
		// 48 cells make the 8 x 6 grid. The children are named "1" to "48", one more than the cell
		// index that Cell and the spawns use.
		for (int i = 0; i < 48; i++) {
			At(Make((i + 1).ToString(), nav, typeof(MeshRenderer), typeof(BoxCollider)), Cell(i));
		}

		// Touches land on the floor's layer, pickups on the ground's.
		GameObject geo = Make("geo", room);
		// The floor spans 40 x 30 with its top at y 0; the ground box lies below it, from y -2 to
		// -1.
		Box(Layer(Make("base/floor", geo), Globals.LAYER_FLOOR), new Vector3(40, 1, 30), new Vector3(0, -0.5f, 0), false);
		Box(Layer(Make("base/ground", geo), Globals.LAYER_PICKUP), new Vector3(40, 1, 30), new Vector3(0, -1.5f, 0), false);
		Make("base/exit_hole", geo, typeof(Animator));
		foreach (float x in new[] { -16f, 16f }) {
			// The distinct names "mount -16" and "mount 16" keep the second Make from finding the
			// first, and both are then renamed mount_point. x -16 lands at (-16, 0, -8) and x 16
			// at (16, 0, 8).
			At(Make("base/mount " + x, geo), new Vector3(x, 0, x / 2)).name = "mount_point";
		}
		Make("playerstart", geo);
		Make("mapexit", geo);
		for (int side = 0; side < SIDES.Length; side++) {
			// Each wall blocks along its whole side, on the layer the game's beams and pickups stop at.
			GameObject wall = At(Layer(Make(SIDES[side] + "wall", geo), Globals.LAYER_OBSTACLE), WALLS[side]);
			// North and south walls are 40 x 1, east and west 1 x 30, and all are 4 high from the
			// floor up.
			Box(wall, side < 2 ? new Vector3(40, 4, 1) : new Vector3(1, 4, 30), new Vector3(0, 2, 0), false);
			Make(SIDES[side] + "wall_noexit", wall);
			// The path makes "<side>wall_exit" and then the door inside it.
			Door door = Make<Door>(SIDES[side] + "wall_exit/door", wall);
			door.exitType = (Globals.eDirection)side;
			Make("door_geo", door.gameObject, typeof(Animator));
			Make("door_geo/lock", door.gameObject, typeof(Animator));
			// A 4-unit trigger cube around the door, raised 1 unit.
			Box(Make("door_trigger", door.gameObject, typeof(DoorTrigger)), new Vector3(4, 4, 4), new Vector3(0, 1, 0), true);
		}

		foreach (int index in SPAWNS) {
			// The first spawn creates the "spawns" parent and the others reuse it. Spawn 15 is
			// column 7, row 1, at (14, 0, 6).
			EnemySpawn spawn = Make<EnemySpawn>("spawns/spawn " + index, room);
			At(spawn.gameObject, Cell(index));
			spawn.navIndex = index;
			// True only for 1 and 46.
			spawn.IsFixedEnemyCompatible = Array.IndexOf(FIXED_SPAWNS, index) >= 0;
		}
		foreach (int index in PANELS) {
			// Panel 9 sits at (-10, 0, 6); its 4 x 1 x 4 trigger spans y -1 to 0, just under the
			// floor's top.
			GameObject panel = At(Make("panels/panel " + index, room, typeof(Animation)), Cell(index));
			Box(panel, new Vector3(CELL, 1, CELL), new Vector3(0, -0.5f, 0), true);
			((FloorPanel)Add(panel, typeof(FloorPanel))).usedNavIndices = new List<int> { index };
		}
		return new[] { room };
	}

	#endregion
}
