/*
 * Tests pickups, chests, the inventory, weapons, books, bombs and treasures by starting a level
 * and driving it with World.Run and Host.Trigger. Touch spawns a pickup by drop type on the
 * player, waits 1.5 s, triggers it against the player's collider and returns it, so a test can see
 * whether it was taken. OpenChests clears any chests, spawns and opens n new ones in the current
 * room and reports each one's contents. Weapon drops are steered through the static
 * TreasureChest.tilWeaponSpawn and the theme, both set directly before chests are spawned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = Pickup.ePickupItem;
using Inv = Inventory.eInvItem;
using Drop = Pickup.ePickupType;

public class ItemTests {
	static Inventory Stock { get { return Inventory.Instance; } }
	/// <summary>
	/// Every treasure value, used to mark all of them found and to find which one a pickup saved.
	/// </summary>
	static readonly Treasure.eTreasure[] Treasures = (Treasure.eTreasure[])System.Enum.GetValues(typeof(Treasure.eTreasure));

	// A pickup dropped at the player, given time to land, then touched as the host delivers it.
	static Pickup Touch(PlayerPawn player, Drop type) {
		Pickup pickup = Pickup.Create(type);
		pickup.transform.position = player.transform.position;
		World.Run(1.5f);
		// The pickup is returned so callers can check its collider: still enabled means it was
		// refused and left on the floor.
		Host.Trigger(pickup.GetComponent<Collider>(), player.GetComponent<Collider>());
		return pickup;
	}

	// n chests spawned in the current room and opened: what each one spawned.
	static Kind[][] OpenChests(int n) {
		// Old chests are destroyed and given 0.1 s because Destroy takes effect at the end of the
		// frame; without the wait FindObjectsOfType would count them with the new ones.
		foreach (TreasureChest old in Object.FindObjectsOfType<TreasureChest>())
			Object.Destroy(old.gameObject);
		World.Run(0.1f);
		for (int i = 0; i < n; i++)
			GameManager.Instance.GetMap().GetCurrentRoom().SpawnTreasure();
		TreasureChest[] chests = Object.FindObjectsOfType<TreasureChest>();
		foreach (TreasureChest c in chests)
			c.DoOpen();
		World.Run(0.5f);
		// Contents are the child Pickups of each chest after 0.5 s; a chest that spawned nothing
		// gives an empty array.
		return chests.Select(c => c.GetComponentsInChildren<Pickup>().Select(p => p.pickupItem).ToArray()).ToArray();
	}

	/// <summary>
	/// Sets up a chest that must hold a key and a sewer weapon: the room is flagged m_bKey, the
	/// theme is sewer and tilWeaponSpawn is 1; shooting opens it, and each touched pickup is taken,
	/// reparented under the HUD's GUI camera and gone within a second.
	/// </summary>
	[Fact]
	public void ShotChestSpawnsItsContentsAndEachTouchedPickupFliesToTheHud() {
		PlayerPawn player = World.StartLevel();
		// Hurt, so a health pickup among the contents is taken too.
		player.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
		Room room = GameManager.Instance.GetMap().GetCurrentRoom();
		Theme.Instance.m_Theme = Theme.eTheme.THEME_SEWER;
		TreasureChest.tilWeaponSpawn = 1;
		room.m_bKey = true;
		room.SpawnTreasure();
		TreasureChest chest = Object.FindObjectOfType<TreasureChest>();

		player.Shoot(chest.transform.position);
		World.Run(2f);
		Pickup[] pickups = chest.GetComponentsInChildren<Pickup>();
		Assert.Contains(pickups, p => p.pickupItem == Kind.PICKUP_ITEM_KEY);
		Pickup weapon = Assert.Single(pickups, p => p.pickupItem == Kind.PICKUP_ITEM_FIREBLASTER || p.pickupItem == Kind.PICKUP_ITEM_FIREMEGAZOOKA);
		foreach (Pickup p in pickups)
			Host.Trigger(p.GetComponent<Collider>(), player.GetComponent<Collider>());
		World.Run(0.1f);
		Assert.Equal(1, Stock.GetCount(Inv.INV_KEY));
		// The pickup kind casts straight to the world-object type, so the equipped weapon matches
		// the dropped one while the plasma beam moves into the inventory.
		Assert.Equal((WorldObject.eWorldObj)weapon.pickupItem, player.GetWeapon().GetWorldObjectType());
		Assert.True(Stock.HasItem(Inv.INV_PLASMABEAM));
		Assert.All(pickups, p => Assert.Equal(HUD.Instance.guiCamera.transform, p.transform.parent));
		World.Run(1f);
		Assert.Empty(Object.FindObjectsOfType<Pickup>());
	}

	[Fact]
	public void EachPickupKindDoesItsEffectWhenThePlayerTouchesIt() {
		PlayerPawn player = World.StartLevel();
		PlayerWeapon weapon = (PlayerWeapon)player.GetWeapon();
		player.DoDamage(6, WeaponDamage.eWeaponElement.NONE);
		Touch(player, Drop.PICKUP_HEALTH_SMALL);
		Assert.Equal(11, player.GetHealth());
		Touch(player, Drop.PICKUP_HEALTH_LARGE);
		Assert.Equal(15, player.GetHealth());
		// A container both raises the max and refills, so health, max health and the saved
		// 'maxhealth' key all read 20.
		Touch(player, Drop.PICKUP_HEALTH_CONTAINER);
		Assert.Equal(new[] { 20, 20, 20 }, new[] { player.GetHealth(), player.GetMaxHealth(), PlayerPrefs.GetInt("maxhealth") });

		// Energy at full stays on the floor; a container adds a charge level.
		Assert.True(Touch(player, Drop.PICKUP_ENERGY_SMALL).GetComponent<Collider>().enabled);
		// The container gives energy level 1 of max 1; one shot leaves 99 energy and a large
		// pickup refills only to 100.
		Touch(player, Drop.PICKUP_ENERGY_CONTAINER);
		Assert.Equal(new[] { 1, 1 }, new[] { weapon.GetEnergyLevel(), weapon.GetMaxEnergyLevel() });
		player.Shoot(player.transform.position + Vector3.forward * 5);
		Assert.Equal(99f, weapon.GetEnergy());
		Touch(player, Drop.PICKUP_ENERGY_LARGE);
		Assert.Equal(100f, weapon.GetEnergy());

		// Bombs go from five to six, and the key sets the HUD's key reference so it tests true.
		Touch(player, Drop.PICKUP_BOMB);
		Touch(player, Drop.PICKUP_KEY);
		Assert.Equal(6, Stock.GetCount(Inv.INV_BOMB));
		Assert.True(HUD.Instance.key);

		// One book at a time: a new one drops the held one.
		Touch(player, Drop.PICKUP_REDBOOK);
		Touch(player, Drop.PICKUP_GREENBOOK);
		Assert.Equal(new[] { 0, 1 }, new[] { Stock.GetCount(Inv.INV_REDBOOK), Stock.GetCount(Inv.INV_GREENBOOK) });
		// The red book goes back into the world as a pickup rather than being lost.
		Assert.Contains(Object.FindObjectsOfType<Pickup>(), p => p.pickupItem == Kind.PICKUP_ITEM_REDBOOK);

		// The held weapon's pickup stays on the floor.
		Assert.True(Touch(player, Drop.PICKUP_PLASMABEAM).GetComponent<Collider>().enabled);
	}

	/// <summary>
	/// told counts change callbacks; taking a bomb through GetItem lowers bombs from 5 to 4 and
	/// adds exactly one call.
	/// </summary>
	[Fact]
	public void InventoryCountsTellsItsListenersAndTheWeaponButtonSwitchesWeapons() {
		PlayerPawn player = World.StartLevel();
		int told = 0;
		Stock.AddOnChangedCallback(() => told++);
		Stock.AddItem(Inv.INV_FIREBLASTER);
		Stock.AddItem(Inv.INV_MEGAZOOKA);
		Assert.Equal(new[] { 2, 5, 3 }, new[] { Stock.GetCount(Inventory.eInvType.TYPE_WEAPON), Stock.GetCount(Inventory.eInvType.TYPE_BOMB), told });
		Assert.NotNull((Bomb)Stock.GetItem(Inv.INV_BOMB));
		Assert.Equal(new[] { 4, 4 }, new[] { Stock.GetCount(Inv.INV_BOMB), told });
		// GetItem returns null for an item that is not held.
		Assert.Null(Stock.GetItem(Inv.INV_KEY));

		WeaponButton button = Object.FindObjectOfType<HUDHelper>().weaponDisplay;
		// Each press equips the next stored weapon, fire blaster then megazooka, and stores the
		// one in hand, so two weapons stay stored and one PlayerWeapon sits on the player.
		button.OnPressButton();
		World.Run(0.1f);
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_FIREBLASTER, player.GetWeapon().GetWorldObjectType());
		Assert.True(Stock.HasItem(Inv.INV_PLASMABEAM));
		Assert.False(Stock.HasItem(Inv.INV_FIREBLASTER));
		button.OnPressButton();
		World.Run(0.1f);
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_MEGAZOOKA, player.GetWeapon().GetWorldObjectType());
		Assert.Equal(2, Stock.GetCount(Inventory.eInvType.TYPE_WEAPON));
		Assert.Single(player.GetComponentsInChildren<PlayerWeapon>());
		// A weapon not held equips nothing; the one in hand goes back to the inventory.
		player.SetWeapon(Weapon.eWeapon.WEAPON_WATERBEAM);
		Assert.Equal(3, Stock.GetCount(Inventory.eInvType.TYPE_WEAPON));
	}

	/// <summary>
	/// Pressing uses the red book at once: damage doubles and the power material shows; the
	/// callback is silent until about 17 s, then reports falling times left and a final 0 near 20
	/// s, when damage, material and icon revert.
	/// </summary>
	[Fact]
	public void BookButtonUsesTheHeldBookUntilItsTimerRunsOut() {
		PlayerPawn player = World.StartLevel();
		BookEffects fx = player.GetComponent<BookEffects>();
		Material normal = fx.playerRenderer.material;
		Touch(player, Drop.PICKUP_REDBOOK);
		SimpleBookButton button = Object.FindObjectOfType<HUDHelper>().bookDisplay;
		Assert.True(button.icon.enabled);
		List<float> told = new List<float>();
		player.AddOnBookChangedCallback(t => told.Add(t));

		button.OnPressButton();
		Assert.Equal(0, Stock.GetCount(Inv.INV_REDBOOK));
		Assert.Equal(2f, player.GetDamageMultiplier());
		// The beam's damage of 1 doubles.
		Enemy enemy = World.Target(54);
		player.Shoot(enemy.transform.position);
		Assert.Equal(1, enemy.GetHealth());
		Assert.Same(fx.matPower, fx.playerRenderer.material);
		World.Run(16.9f);
		Assert.Empty(told);
		World.Run(2f);
		Assert.InRange(told.Last(), 0.01f, 1.2f);
		// Times left must arrive in non-increasing order.
		Assert.Equal(told.OrderByDescending(t => t), told);
		World.Run(1.2f);
		Assert.Equal(0f, told.Last());
		Assert.Equal(1f, player.GetDamageMultiplier());
		Assert.Same(normal, fx.playerRenderer.material);
		Assert.False(button.icon.enabled);

		// A book held when the timer runs out (the debug menu adds one meanwhile) is shown and used next.
		Stock.AddItem(Inv.INV_BLUEBOOK);
		button.OnPressButton();
		Stock.AddItem(Inv.INV_BLACKBOOK);
		// 16.5 s lets the blue book end while the black book waits; the icon returns for it and
		// using it makes the player stealthy.
		World.Run(16.5f);
		Assert.True(button.icon.enabled);
		button.OnPressButton();
		Assert.True(player.IsStealth());
	}

	/// <summary>
	/// The bomb sits half a unit above the player and, about 2 s after the press, takes 2 health
	/// from an enemy 2 units away and none from one 8 units away; the shockwave child is active
	/// then and the bomb is gone within another second.
	/// </summary>
	[Fact]
	public void BombButtonDropsABombWhoseBlastDamagesWhatIsInItsRadius() {
		PlayerPawn player = World.StartLevel();
		HUDHelper hud = Object.FindObjectOfType<HUDHelper>();
		hud.BombButtonPressed();
		Bomb bomb = Object.FindObjectOfType<Bomb>();
		Assert.Equal(player.transform.position + new Vector3(0, 0.5f, 0), bomb.transform.position);
		Assert.Equal("04", hud.bombCount.text);

		World.Run(1.8f);
		// Enemies are placed at 1.8 s, shortly before the blast, and their health is read then, so
		// the 0.3 s run shows only blast damage.
		Enemy near = Object.FindObjectsOfType<Enemy>()[0], far = Object.FindObjectsOfType<Enemy>()[1];
		near.transform.position = player.transform.position + new Vector3(2, 0, 0);
		far.transform.position = player.transform.position + new Vector3(8, 0, 0);
		int nearHealth = near.GetHealth(), farHealth = far.GetHealth();
		World.Run(0.3f);
		Assert.Equal(new[] { nearHealth - 2, farHealth }, new[] { near.GetHealth(), far.GetHealth() });
		Assert.True(bomb.transform.FindChild("shockwave").gameObject.activeSelf);
		World.Run(1f);
		Assert.True(bomb == null);
	}

	/// <summary>
	/// One treasure marked found gives 1/40; a treasure pickup saves a different one and shows its
	/// title, and the list then reads 2/40 with exactly those two entries enabled.
	/// </summary>
	[Fact]
	public void TreasurePickupSavesANewTreasureThatThePopupAndTheListShow() {
		PlayerPawn player = World.StartLevel();
		PlayerPrefs.SetInt("TREASURE_APPLE", 1);
		TreasureDialog list = GlobalUI.Instance.achievement.achievementWindow.GetComponent<TreasureDialog>();
		GlobalUI.Instance.ShowAchievements(null);
		World.Run(0.1f);
		Assert.Contains("1/40", list.subTitle.text);
		list.BackButton();

		Touch(player, Drop.PICKUP_TREASURE);
		// Single fails if the pickup saved no new treasure or more than one, so it also fails if
		// APPLE is chosen again.
		Treasure.eTreasure found = Treasures.Single(t => t != Treasure.eTreasure.TREASURE_APPLE && PlayerPrefs.HasKey(t.ToString()));
		TreasurePopup popup = Object.FindObjectOfType<HUDHelper>().treasure;
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(list.GetItem(found).title, popup.title.text);

		GlobalUI.Instance.ShowAchievements(null);
		World.Run(0.1f);
		Assert.Contains("2/40", list.subTitle.text);
		TreasureItemUI[] items = list.grid.GetComponentsInChildren<TreasureItemUI>();
		Assert.Equal(40, items.Length);
		// Both sides are sorted because the grid's order is not what this checks.
		Assert.Equal(new[] { "APPLE", list.GetItem(found).title }.OrderBy(t => t), items.Where(i => !i.disabled).Select(i => i.Title.text).OrderBy(t => t));
	}

	/// <summary>
	/// With five more bombs and 6 damage, twenty chests give large health but no small health or
	/// bombs; once bombs are cleared and health restored, bombs appear and large health does not.
	/// </summary>
	[Fact]
	public void ChestWeighsItsContentsByWhatThePlayerLacks() {
		PlayerPawn player = World.StartLevel();
		TreasureChest.tilWeaponSpawn = 100;
		Stock.AddItem(Inv.INV_BOMB, 5);
		player.DoDamage(6, WeaponDamage.eWeaponElement.NONE);
		Kind[] all = OpenChests(20).SelectMany(c => c).ToArray();
		Assert.Contains(Kind.PICKUP_ITEM_HEALTH_LARGE, all);
		Assert.DoesNotContain(Kind.PICKUP_ITEM_HEALTH_SMALL, all);
		Assert.DoesNotContain(Kind.PICKUP_ITEM_BOMB, all);

		Stock.ClearItem(Inv.INV_BOMB);
		player.AddHealth(6);
		all = OpenChests(20).SelectMany(c => c).ToArray();
		Assert.Contains(Kind.PICKUP_ITEM_BOMB, all);
		Assert.DoesNotContain(Kind.PICKUP_ITEM_HEALTH_LARGE, all);

		// A due weapon is one not held: in the sewers, the fire weapon the player lacks, else none.
		Theme.Instance.m_Theme = Theme.eTheme.THEME_SEWER;
		Stock.AddItem(Inv.INV_FIREBLASTER);
		// tilWeaponSpawn 1 makes the next chest due a weapon; holding the blaster yields the
		// megazooka, holding both yields none, and the counter still falls to 0 or below.
		TreasureChest.tilWeaponSpawn = 1;
		Assert.Contains(Kind.PICKUP_ITEM_FIREMEGAZOOKA, OpenChests(1)[0]);
		Stock.AddItem(Inv.INV_FIREMEGAZOOKA);
		TreasureChest.tilWeaponSpawn = 1;
		Assert.DoesNotContain(OpenChests(1)[0], i => i == Kind.PICKUP_ITEM_FIREBLASTER || i == Kind.PICKUP_ITEM_FIREMEGAZOOKA);
		Assert.True(TreasureChest.tilWeaponSpawn <= 0);
	}

	[Fact]
	public void ChestOffersNoTreasureOnceAllFortyAreFound() {
		World.StartLevel();
		Assert.Contains(OpenChests(100), c => c.Contains(Kind.PICKUP_ITEM_TREASURE));
		foreach (Treasure.eTreasure t in Treasures)
			PlayerPrefs.SetInt(t.ToString(), 1);
		Assert.DoesNotContain(OpenChests(100), c => c.Contains(Kind.PICKUP_ITEM_TREASURE));
	}

	/// <summary>
	/// With the plasma beam in hand and two stored weapons, the water beam from the floor is
	/// equipped and the plasma beam dropped; touching that pickup straight away is refused, its
	/// collider staying enabled.
	/// </summary>
	[Fact]
	public void AFourthWeaponDropsTheEquippedOne() {
		PlayerPawn player = World.StartLevel();
		Stock.AddItem(Inv.INV_FIREBLASTER);
		Stock.AddItem(Inv.INV_MEGAZOOKA);
		Touch(player, Drop.PICKUP_WATERBEAM);
		World.Run(0.1f);
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_WATERBEAM, player.GetWeapon().GetWorldObjectType());
		Assert.Equal(new[] { 2, 0 }, new[] { Stock.GetCount(Inventory.eInvType.TYPE_WEAPON), Stock.GetCount(Inv.INV_PLASMABEAM) });
		Pickup dropped = Assert.Single(Object.FindObjectsOfType<Pickup>(), p => p.pickupItem == Kind.PICKUP_ITEM_PLASMABEAM);
		World.Run(1.5f);
		Host.Trigger(dropped.GetComponent<Collider>(), player.GetComponent<Collider>());
		Assert.True(dropped.GetComponent<Collider>().enabled);
		// Weapons put straight into the inventory, as the debug menu does, leave the one in hand.
		Stock.AddItem(Inv.INV_PLASMABLASTER);
		Stock.AddItem(Inv.INV_WATERBLASTER);
		World.Run(0.1f);
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_WATERBEAM, player.GetWeapon().GetWorldObjectType());
	}

	/// <summary>
	/// After 8 damage the blue book heals to 9 by 1.1 s, 13 by 14.1 s and 14 at its end; a black
	/// book touched meanwhile is refused, then its stealth lasts 20 s, and the green book's trail
	/// is removed after 20.1 s.
	/// </summary>
	[Fact]
	public void BookTimersRunOutAndNoBookIsTakenMeanwhile() {
		PlayerPawn player = World.StartLevel();
		List<float> told = new List<float>();
		player.AddOnBookChangedCallback(t => told.Add(t));
		player.DoDamage(8, WeaponDamage.eWeaponElement.NONE);
		Stock.AddItem(Inv.INV_BLUEBOOK);
		Stock.UseItem(Inv.INV_BLUEBOOK, player);
		World.Run(1.1f);
		Assert.Equal(9, player.GetHealth());
		// The refused pickup is kept so it can be touched again once the blue book ends.
		Pickup book = Touch(player, Drop.PICKUP_BLACKBOOK);
		Assert.Equal(0, Stock.GetCount(Inv.INV_BLACKBOOK));
		World.Run(13f);
		Assert.Equal(13, player.GetHealth());
		Assert.InRange(told.Last(), 0.01f, 3f);
		// The heal emitter shrinks with the time left, not compounding each tick.
		Assert.Equal(told.Last() / 3f, player.transform.FindChild("Heal Emitter(Clone)").localScale.x, 3);
		World.Run(1f);
		Assert.Equal(new[] { 14f, 0f }, new[] { player.GetHealth(), told.Last() });
		Assert.False(player.UsingItem());

		// Touched again after the blue book ends, the same pickup is taken.
		Host.Trigger(book.GetComponent<Collider>(), player.GetComponent<Collider>());
		Stock.UseItem(Inv.INV_BLACKBOOK, player);
		World.Run(19.9f);
		Assert.True(player.IsStealth());
		World.Run(0.2f);
		Assert.False(player.IsStealth());

		Stock.AddItem(Inv.INV_GREENBOOK);
		Stock.UseItem(Inv.INV_GREENBOOK, player);
		Assert.NotNull(player.GetComponentInChildren<TrailRenderer>());
		World.Run(20.1f);
		Assert.Equal(0f, told.Last());
		Assert.Null(player.GetComponentInChildren<TrailRenderer>());
	}
}
