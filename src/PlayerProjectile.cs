using UnityEngine;

public class PlayerProjectile : Projectile
{
	/// <summary>
	/// The short form uses defaults: damage level 1, both multipliers 1 and no element.
	/// </summary>
	public override void Configure(Vector3 shootVector, float speed)
	{
		Configure(shootVector, speed, 1, 1.0f, 1.0f, WeaponDamage.eWeaponElement.NONE);
	}

	public override void Configure (Vector3 shootVector, float speed, int damagelevel, float playerDamageMultiplier, float upgradeDamageMultiplier, WeaponDamage.eWeaponElement element)
	{
		base.Configure (shootVector, speed, damagelevel, playerDamageMultiplier, upgradeDamageMultiplier, element);
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);

		// Hitting anything on the obstacle layer also makes the projectile explode, after the base
		// trigger handling.
		if(other.gameObject.layer == Globals.LAYER_OBSTACLE)
		{
			NotifyExplode();
		}
	}

}
