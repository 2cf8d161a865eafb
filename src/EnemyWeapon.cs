/*
 * EnemyWeapon supplies a factory that clones a weapon template.
 */
using UnityEngine;

public class EnemyWeapon : Weapon
{
	public static EnemyWeapon Create( EnemyWeapon template )
	{
		return Instantiate(template) as EnemyWeapon;
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
}
