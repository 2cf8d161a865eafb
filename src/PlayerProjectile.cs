public class PlayerProjectile : Projectile
{
	public PlayerProjectile()
	{
	}

	/// <summary>
	/// The short form uses defaults: damage level 1, both multipliers 1 and no element.
	/// </summary>
	public override void Configure(UnityEngine.Vector3 shootVector, float speed)
	{
		Configure(shootVector, speed, 1, 1.0f, 1.0f, WeaponDamage.eWeaponElement.NONE);
	}

	public override void Configure (UnityEngine.Vector3 shootVector, float speed, int damagelevel, float playerDamageMultiplier, float upgradeDamageMultiplier, WeaponDamage.eWeaponElement element)
	{
		base.Configure (shootVector, speed, damagelevel, playerDamageMultiplier, upgradeDamageMultiplier, element);
	}

	protected override void OnTriggerEnter(UnityEngine.Collider other)
	{
		base.OnTriggerEnter(other);

		// Hitting anything on layer 15 also makes the projectile explode, after the base trigger
		// handling.
		if(other.gameObject.layer == 15)
		{
			NotifyExplode();
		}
	}

}
