/*
 * HitPoint is a boss weak spot that forwards damage to its Boss while enabled. It starts disabled,
 * and enabling it also turns its pulse glow on. It copies the boss's rotation every frame.
 */
using UnityEngine;

public class HitPoint : Damagable
{
	private bool m_bEnabled;
	
	public PulseGlowBoss glow;
	
	public Boss boss;
	
	private void Awake()
	{
		EnableHitpoint(false);
		if( !glow ) {
			glow = GetComponent<PulseGlowBoss>();
		}
	}
	
	protected void Start()
	{
		if( glow ) {
			glow.enabled = false;
		}
	}
	
	private void Update()
	{
		// This requires boss to be assigned, unlike DoDamage, which checks it.
		transform.rotation = boss.transform.rotation;
	}
	
	public void EnableHitpoint(bool enable)
	{
		if( enable ) {
			if( glow ) {
				glow.enabled = true;
			}
		}
		else if( glow ) {
			glow.enabled = false;
		}
		m_bEnabled = enable;
	}
	
	public override bool IsDamagable( WeaponDamage.eWeaponElement element )
	{
		// A HitPoint always reports itself damagable, so hits register even while it is disabled;
		// DoDamage then discards the amount.
		return true;
	}
	
	public override bool IsDamagable()
	{
		return true;
	}
	
	public override void DoDamage( int amount, WeaponDamage.eWeaponElement element )
	{
		if( m_bEnabled && boss ) {
			boss.HitPointDamage(amount, element);
		}
	}
}
