using UnityEngine;

/// <summary>
/// Weapon carried by enemies, made by cloning a template.
/// </summary>
public class EnemyWeapon : Weapon
{
	public static EnemyWeapon Create( EnemyWeapon template )
	{
		EnemyWeapon weapon = Instantiate(template) as EnemyWeapon;
		return weapon;
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
}
