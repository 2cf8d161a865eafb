/*
 * Fires projectiles. Shoot spawns one at the muzzle and, when upgradeNumProjectiles is set and
 * energy is above zero, starts a coroutine that adds fanned extras. SpawnProjectile picks a
 * template by m_energyLevel, scales speed and size by it, and parents each projectile to the
 * current room. It also records each one so that OnDestroy can remove them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponDamageProjectile : WeaponDamage
{
	public Projectile projectileTemplate;
	public Projectile projectileTemplateLv2;
	public Projectile projectileTemplateLv3;
	
	public float projectileSpeed = 20f;
	protected List<Projectile> m_projectiles;

	public bool upgradeNumProjectiles;
	public float upgradeDamageMultiplier = 1f;
	public int upgradeProjectileSpeed;
	public float upgradeProjectileScale;

	public WeaponDamage.eWeaponElement element;
	
	//--------------------------------------------------------------------------
	void Awake()
	{
		m_projectiles = new List<Projectile>();
		if (muzzleFlash != null)
			muzzleFlash.SetActive(false);
	}
	
	//--------------------------------------------------------------------------
	public override void Shoot(Vector3 shootVector, Vector3 startPos, Vector3 muzzlePos, int energyLevel)
	{
		base.Shoot(shootVector, startPos, muzzlePos, energyLevel);
		
		SpawnProjectile(shootVector, muzzlePos);
		
		if (m_energyLevel > 0 &&
			upgradeNumProjectiles)
		{
			projParameter p;
			p.shootVector = shootVector;
			p.startPos = muzzlePos;
 
			// Started by name, so the string must match SpawnProjectiles; the struct packs both
			// vectors into the single argument this form allows.
			StartCoroutine("SpawnProjectiles", p);
		}

		ShowMuzzleFlash(0.2f);
	}

	Transform ProjectileParent()
	{
		Map map = GameManager.Instance.GetMap();
		if (map != null)
		{
			Room room = map.GetCurrentRoom();
			if (room != null)
			{
				return room.transform;
			}
		}
		return null;
	}

	protected struct projParameter
	{
		public Vector3 startPos;
		public Vector3 shootVector;
	}
	
	IEnumerator SpawnProjectiles(projParameter p)
	{
		Vector3 startPos = p.startPos;
		for (int i = 0; i < m_energyLevel; i++)
		{
			startPos += Time.deltaTime * p.shootVector;
			// Each loop adds a mirrored pair one frame apart, turned about the world up axis.
			// Energy 2 gives four extras at +10, -10, +20 and -20 degrees, each start nudged
			// further along the original direction.
			Vector3 shootVector = Quaternion.AngleAxis((i + 1) * 10, Vector3.up) * p.shootVector;
			SpawnProjectile(shootVector, startPos);
			yield return new WaitForEndOfFrame();
			
			startPos += Time.deltaTime * p.shootVector;
			shootVector = Quaternion.AngleAxis((i + 1) * -10, Vector3.up) * p.shootVector;
			SpawnProjectile(shootVector, startPos);
			yield return new WaitForEndOfFrame();
		}
	}
	
	//--------------------------------------------------------------------------
	protected void SpawnProjectile(Vector3 shootVector, Vector3 startPos)
	{
		// keep the projectile at least 1 unit above the ground
		if (startPos.y < 1f)
		{
			startPos = new Vector3(startPos.x, 1f, startPos.z);
		}

		// Missing higher templates fall back: energy 2 with no Lv3 template uses Lv2, and with
		// neither it uses projectileTemplate.
		Projectile projectile;

		//level 3
		if (projectileTemplateLv3 != null && m_energyLevel >= 2)
		{
			projectile = GameObject.Instantiate(projectileTemplateLv3) as Projectile;
		}
		//level 2
		else if (projectileTemplateLv2 != null && m_energyLevel >= 1)
		{
			projectile = GameObject.Instantiate(projectileTemplateLv2) as Projectile;
		}
		//level 1
		else
		{
			projectile = GameObject.Instantiate(projectileTemplate) as Projectile;
		}

		// A null parent, when there is no map or room, leaves the projectile at the scene root.
		projectile.transform.parent = ProjectileParent();
		
		projectile.transform.position = startPos;
		
		// Adds to each axis, so scale 0.5 at energy 2 grows a unit-size prefab to 2.
		projectile.transform.localScale += Vector3.one * (upgradeProjectileScale * m_energyLevel);

		projectile.transform.rotation = Quaternion.LookRotation(shootVector);

		// Speed grows linearly: 20 base plus 5 per level gives 30 at energy 2.
		projectile.Configure(shootVector, projectileSpeed + (upgradeProjectileSpeed * m_energyLevel), m_energyLevel, playerDamageMultiplier, upgradeDamageMultiplier,  element);
		m_projectiles.Add(projectile);
	}
	
	//--------------------------------------------------------------------------
	void OnDestroy()
	{
		// projectiles aren't parented to this node, which can lead to all of them being non destroyed properly.
		foreach (Projectile projectile in m_projectiles)
		{
			// The list is never pruned, and Unity's overloaded null test is also true for
			// projectiles already destroyed.
			if (projectile != null)
			{
				GameObject.Destroy(projectile.gameObject);
			}
		}
	}
}
