/*
 * Base damage component: it ignores damage and reports not damagable; the parameterless check asks
 * about element NONE.
 */
using UnityEngine;

public class Damagable : MonoBehaviour
{
	public virtual void DoDamage( int amount, WeaponDamage.eWeaponElement element )
	{
	}
	
	public virtual bool IsDamagable()
	{
		return IsDamagable( WeaponDamage.eWeaponElement.NONE );
	}
	
	public virtual bool IsDamagable( WeaponDamage.eWeaponElement element )
	{
		return false;
	}
}
