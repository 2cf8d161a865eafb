/*
 * Decides in Awake what a chest will drop, then spawns those pickups when the chest is opened by
 * touch or damage. Awake fills m_pickupList from two sources: direct additions (a rare treasure
 * and, when a shared countdown allows, a weapon the player lacks) and a weighted draw of one or
 * two entries from bombs, a book, health, a health container and energy. Static counters shared by
 * every chest pace books, weapons and health containers from one chest to the next. DoOpen runs
 * once, plays the open animation and starts SpawnPickups, which creates each queued pickup at the
 * chest a tenth of a second apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureChest : WorldObject
{
	/// <summary>
	/// Set by DoOpen so that a chest opens only once.
	/// </summary>
	bool m_bUsed = false;

	List<Pickup.ePickupType> m_pickupList;

	/// <summary>
	/// Shared by all chests: timeSinceBook counts chests since a book was drawn, while the two til
	/// counters count down once per chest and reset when their pickup is offered.
	/// </summary>
	public static int timeSinceBook = 0;
	public static int tilWeaponSpawn = 3;
	public static int tilHealthContainerSpawn = 5;
	private Pickup.ePickupType lastWeapon;

    PlayerPawn m_player = null;

	bool AlreadyExists(Pickup.ePickupItem inv)
	{
		// Casts the pickup item to the inventory and world-object enums, so it relies on those
		// enums sharing numeric values. True if the item is in the inventory or is the weapon
		// currently held.
		return NUSingleton<Inventory>.Instance.HasItem((Inventory.eInvItem)inv) || m_player.GetWeapon().GetWorldObjectType() == (WorldObject.eWorldObj)inv;
	}
	struct weaponData
	{
		public Pickup.ePickupItem item;
		public Pickup.ePickupType type;
		public weaponData(Pickup.ePickupItem i, Pickup.ePickupType t)
		{
			item = i;
			type = t;
		}
	}
	
	/// <summary>
	/// Each draw either returns or removes the owned entry it hit, so it ends within Count draws
	/// and changes the caller's list; an empty or fully owned list gives PICKUP_NONE.
	/// </summary>
	Pickup.ePickupType SelectOne(List<weaponData> items)
	{
		while(items.Count > 0)
		{
			int r = Random.Range(0, items.Count);
			
			if (!AlreadyExists(items[r].item))
			{
				return items[r].type;
			}
			else
			{
				items.RemoveAt(r);
			}
		}
		
		return Pickup.ePickupType.PICKUP_NONE;
	}
	
	int WeaponCount()
	{
		int weaps = NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvType.TYPE_WEAPON);
		
		return weaps + 1;
	}
	void Awake()
	{
		lastWeapon = Pickup.ePickupType.PICKUP_NONE;
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxPresentSpawn");

		// The counters advance before the player check, so a chest created with no player still
		// moves them.
		tilWeaponSpawn--;
		tilHealthContainerSpawn--;

        m_player = Globals.GetPlayer();

        if (!m_player)
        {
            return;
        }

        m_pickupList = new List<Pickup.ePickupType>();

		List<pickupData> wList = new List<pickupData>();

		// The weight falls as bombs pile up: 3 bombs give 7, and 10 or more leave bombs out.
		int numCharges = 10 - NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvItem.INV_BOMB);

		if (numCharges > 0)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_BOMB, numCharges));
		}
		
		
		// Only one missing book is offered, chosen at random, and its weight is timeSinceBook.
		List<Pickup.ePickupType> books = new List<Pickup.ePickupType>();
		
		
		if (NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvItem.INV_BLUEBOOK) < 1)
		{
			books.Add(Pickup.ePickupType.PICKUP_BLUEBOOK);
		}
		
		if (NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvItem.INV_REDBOOK) < 1)
		{
			books.Add(Pickup.ePickupType.PICKUP_REDBOOK);
		}
		
		if (NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvItem.INV_BLACKBOOK) < 1)
		{
			books.Add(Pickup.ePickupType.PICKUP_BLACKBOOK);
		}
		
		if (NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvItem.INV_GREENBOOK) < 1)
		{
			books.Add(Pickup.ePickupType.PICKUP_GREENBOOK);
		}
		
		if(books.Count > 0)
		{
			int rndPickup = Random.Range(0, books.Count);
			
			wList.Add(new pickupData(books[rndPickup], timeSinceBook));
		}
		
		// A health entry is always added. A gap above 4 weights a large pickup by the gap (max 10,
		// health 3 gives 7); a gap of 1 to 4 gives a small one at weight 3, and full health a
		// small one at weight 1.
		if ((m_player.GetMaxHealth() - m_player.GetHealth()) > 4)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_HEALTH_LARGE, m_player.GetMaxHealth() - m_player.GetHealth()));
		}
        else if ((m_player.GetMaxHealth() - m_player.GetHealth()) > 0)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_HEALTH_SMALL, 3));
		}
		else
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_HEALTH_SMALL, 1));
		}
		
		if(NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetCurrentRoom().GetRoomCount() > 3 && m_player.GetMaxHealth() < NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.HealthUpperBound && TreasureChest.tilHealthContainerSpawn <= 0)
		{
			
			// The counter is 0 or below here, so the weight grows with each chest that misses it:
			// -2 gives 4. It resets to 5 whether or not the container is later drawn.
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_HEALTH_CONTAINER, (2 - TreasureChest.tilHealthContainerSpawn)));		
			TreasureChest.tilHealthContainerSpawn = 5;
		}
		
		
		// Values run 0 to 19, so the chance is 1 in 20. Treasure and weapon go straight into
		// m_pickupList and do not use up the one or two weighted draws.
		if (Random.Range(0, 20) == 0 && Treasure.CanSpawn())
		{
			m_pickupList.Add(Pickup.ePickupType.PICKUP_TREASURE);
		}
		
		bool weaponSpawned = false;
		
		int roomCount = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetCurrentRoom().GetRoomCount();
		
		// Once due, a weapon is tried on every chest until one is found; only a successful pick
		// resets the countdown to 4.
		if (tilWeaponSpawn <= 0)
		{
			List<weaponData> weaponToggle = new List<weaponData>();
			
			// Sewer levels offer fire weapons, fire levels water weapons and robot levels electric
			// ones; other elements add none here.
			if (NUSingletonMonoBehaviour<Theme>.Instance.GetLevelElement() == Pawn.ePawnElement.SEWER)
			{
				if (lastWeapon != Pickup.ePickupType.PICKUP_FIREBLASTER)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_FIREBLASTER, Pickup.ePickupType.PICKUP_FIREBLASTER));
				if (lastWeapon != Pickup.ePickupType.PICKUP_FIREMEGAZOOKA)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_FIREMEGAZOOKA, Pickup.ePickupType.PICKUP_FIREMEGAZOOKA));
			}
			else if (NUSingletonMonoBehaviour<Theme>.Instance.GetLevelElement() == Pawn.ePawnElement.FIRE)
			{
				if (lastWeapon != Pickup.ePickupType.PICKUP_WATERBLASTER)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_WATERBLASTER, Pickup.ePickupType.PICKUP_WATERBLASTER));
				if (lastWeapon != Pickup.ePickupType.PICKUP_WATERBEAM)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_WATERBEAM, Pickup.ePickupType.PICKUP_WATERBEAM));
			}
			else if (NUSingletonMonoBehaviour<Theme>.Instance.GetLevelElement() == Pawn.ePawnElement.ROBOT)
			{
				if (lastWeapon != Pickup.ePickupType.PICKUP_ELECTRICBEAM)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_ELECTRICBEAM, Pickup.ePickupType.PICKUP_ELECTRICBEAM));
				if (lastWeapon != Pickup.ePickupType.PICKUP_ELECTRICSHOOTER)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_ELECTRICSHOOTER, Pickup.ePickupType.PICKUP_ELECTRICSHOOTER));
			}
			
			// The four general weapons are added only when the room count is above 1.
			if (roomCount > 1)
			{
				if (lastWeapon != Pickup.ePickupType.PICKUP_MEATBALLSHOOTER)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_MEATBALLSHOOTER, Pickup.ePickupType.PICKUP_MEATBALLSHOOTER));
				if (lastWeapon != Pickup.ePickupType.PICKUP_PLASMABEAM)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_PLASMABEAM, Pickup.ePickupType.PICKUP_PLASMABEAM));
				if (lastWeapon != Pickup.ePickupType.PICKUP_PLASMABLASTER)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_PLASMABLASTER, Pickup.ePickupType.PICKUP_PLASMABLASTER));
				if (lastWeapon != Pickup.ePickupType.PICKUP_MEGAZOOKA)
					weaponToggle.Add(new weaponData(Pickup.ePickupItem.PICKUP_ITEM_MEGAZOOKA, Pickup.ePickupType.PICKUP_MEGAZOOKA));
			}
			
			
			Pickup.ePickupType weapon = SelectOne(weaponToggle);
			
			if (weapon != Pickup.ePickupType.PICKUP_NONE)
			{
				m_pickupList.Add(weapon);
				weaponSpawned = true;
				tilWeaponSpawn = 4;
				lastWeapon = weapon;
			}
		}
		
		
		// Scales with missing energy out of 100: energy 45 gives (int)5.5 = 5, so the entry weighs
		// 6.
		int energyPickupCount = (int)((100.0f - m_player.GetWeapon().GetEnergy()) * 0.1f); 
		
        // At most one energy entry is added, and the container only when the level gap is under 1,
        // energy is 90 or more and no weapon was queued.
        if ((m_player.GetWeapon().GetMaxEnergyLevel() - m_player.GetWeapon().GetEnergyLevel()) >= 1)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_ENERGY_LARGE, (energyPickupCount + 1)));
		}
		else if (m_player.GetWeapon().GetEnergy() < 90f)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_ENERGY_SMALL, (energyPickupCount + 1)));
		}
        else if (!weaponSpawned)
		{
			wList.Add(new pickupData(Pickup.ePickupType.PICKUP_ENERGY_CONTAINER, 4));
		}

		
		// Heaviest first. The weighted draw below does not depend on order.
		wList.Sort(SortByWeight);
		
		// The int overload excludes the maximum, so one or two weighted pickups are drawn.
		int count = Random.Range(1, 3);
		
		int totalWeight = 0;
		
		foreach(pickupData sPickData in wList)
		{
			totalWeight += sPickData.weight;		
		}
		
		// This runs after the book weight was set, so when a book is drawn and the counter resets
		// to 0, the next chest offers books at weight 0 and the one after at weight 1.
		timeSinceBook++;
		
		// Stops early once only zero-weight entries remain.
		while(totalWeight > 0 && count > 0)
		{
			int partWeight = 0;
			// rnd is 0 to totalWeight - 1, so each entry wins exactly as many values as its weight
			// and zero-weight entries, such as a book when timeSinceBook is 0, never win.
			int rnd = Random.Range(0, totalWeight);
			
			foreach(pickupData sPickData in wList)
			{
				partWeight += sPickData.weight;
				
				if (partWeight > rnd)
				{
					if(sPickData.type == Pickup.ePickupType.PICKUP_BLACKBOOK ||
						sPickData.type == Pickup.ePickupType.PICKUP_BLUEBOOK ||
						sPickData.type == Pickup.ePickupType.PICKUP_REDBOOK ||
					    sPickData.type == Pickup.ePickupType.PICKUP_GREENBOOK)
					{
						timeSinceBook = 0;
					}
					
					// Drawn entries leave both the list and the total, so no entry is drawn twice;
					// the break is needed because the list changed inside the foreach. With
					// weights 7, 7 and 2, rnd 10 passes 7 and stops at 14, picking the second
					// entry.
					totalWeight -= sPickData.weight;
					m_pickupList.Add(sPickData.type);
					wList.Remove(sPickData);
					count--;
					break;
				}
			}
		}
	}

	void OnEnable()
	{
		if (m_bUsed)
		{
			// Makes a chest that was already opened show as open again when it is re-enabled.
			Animator anim = GetComponentInChildren<Animator>();
			
			anim.SetTrigger("Opened");
		}
	}

	private struct pickupData
	{
		public Pickup.ePickupType type;
		public int weight;
		
		public pickupData(Pickup.ePickupType t, int w)
		{
			type = t;
			weight = w;
		}
	};


	/// <summary>
	/// Comparison for descending weight, so heavier entries sort first.
	/// </summary>
	static int SortByWeight(pickupData a, pickupData b)
	{
		if(a.weight < b.weight)
		{
			return 1;
		}
		if(a.weight > b.weight)
		{
			return -1;
		}
		
		return 0;
	}

	/// <summary>
	/// Only pickups added before DoOpen are spawned.
	/// </summary>
	public void AddPickup(Pickup.ePickupType item)
	{
		m_pickupList.Add(item);
	}

	void OnTriggerEnter(Collider other)
	{
		DoOpen();
	}

	/// <summary>
	/// Damage of any amount or element opens the chest.
	/// </summary>
	public override void DoDamage(int amount, WeaponDamage.eWeaponElement element)
	{
		
		DoOpen();
	}

	public void DoOpen()
	{
		if (m_bUsed)
		{
			return;
		}

		// An empty chest still plays its animation but makes no sound.
		if (m_pickupList.Count > 0)
		{
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxTreasureChest");
		}
		
		Animator anim = GetComponentInChildren<Animator>();
		
		anim.SetTrigger("Open");

		// SpawnPickups iterates the m_pickupList field, which is the same list passed here.
		StartCoroutine("SpawnPickups", m_pickupList);

		m_bUsed = true;
	}
	
	IEnumerator SpawnPickups(List<Pickup.ePickupType> pickupList)
	{
		foreach (Pickup.ePickupType pickupType in m_pickupList)
		{
			Pickup pickup = Pickup.Create(pickupType);

			// Each pickup is parented to the chest and placed at the chest's position.
			pickup.transform.parent = gameObject.transform;
			pickup.transform.position = transform.position;

			yield return new WaitForSeconds(0.1f);
		}
	}
}
