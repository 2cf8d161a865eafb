/*
 * Flies a fired shot until it hits or times out, then deals damage once and shows its impact.
 * Configure must run before anything happens, because Update ignores the projectile until m_bShot
 * is set. Contact or lifetime expiry both go through NotifyExplode. That call sets m_bNotified so
 * later contacts and expiry do nothing, hides the visuals, and schedules Cleanup one second later
 * to destroy the impact effect and the projectile.
 */
using UnityEngine;

public class Projectile : WorldObject {
	
	/// <summary>
	/// The default lifetime is this distance divided by speed. At the default speed of 20 that is 2
	/// seconds, covering 40 units.
	/// </summary>
	private const float LIFETIME = 40f;
	public float lifeTime = 0;
	public string hitSound;
	protected Vector3 m_shootVector;
	private float m_remainingLife;
	private bool m_bShot = false;
	private int m_energyLevel;
	WeaponDamage.eWeaponElement m_element;
	protected bool m_bNotified = false;
	protected bool m_bDestroyed = false;

	public ParticleSystem impactEmitter;
	private ParticleSystem impactInstance;

	private float m_speed = 20f;
	float m_playerDamageMultiplier = 1;
	float m_upgradeDamageMultiplier = 1;
	public int playerDamage = 1;
	public int enemyDamage = 1;
	
	public virtual void Configure(Vector3 shootVector, float speed){
		Configure(shootVector, speed, 1, 1, 1, WeaponDamage.eWeaponElement.NONE);
	}

	public virtual void Configure(Vector3 shootVector, float speed, int energylevel, float playerDamageMultiplier, float upgradeDamageMultiplier, WeaponDamage.eWeaponElement element)
	{
		m_element = element;
		m_upgradeDamageMultiplier = upgradeDamageMultiplier;
		m_playerDamageMultiplier = playerDamageMultiplier;
		m_speed = speed;
		m_energyLevel = energylevel;
		
		m_shootVector = shootVector;		
		m_shootVector.Normalize();
		// A positive inspector lifeTime overrides the distance-based value as a time in seconds.
		m_remainingLife = LIFETIME/m_speed;
		
		if(lifeTime > 0)
			m_remainingLife = lifeTime;
		
		m_bShot = true;
	}

	protected virtual void OnTriggerEnter(Collider other) 
	{		
		// A shot that has already burst deals no more damage, even from contacts still queued.
		if(m_bNotified) return;
		
		Pawn pawn = other.GetComponent<Pawn>();
		Damagable damagable = other.GetComponent<Damagable>();
		if (pawn) {
			if (pawn.IsPlayer() && playerDamage > 0)
			{
				// Damage is the base damage times the player multiplier plus energy level times
				// the upgrade multiplier, each truncated. Example: enemyDamage 2, multiplier 1.5,
				// level 2, upgrade 0.6 gives 3 + 1 = 4.
				int upgradeBonusDmg = (int)(m_energyLevel * m_upgradeDamageMultiplier);
				pawn.DoDamage((int)(playerDamage * m_playerDamageMultiplier) + upgradeBonusDmg, m_element);
				NotifyExplode();
			}
			if (pawn.IsEnemy() && enemyDamage > 0)
			{
				int upgradeBonusDmg = (int)(m_energyLevel * m_upgradeDamageMultiplier);
				pawn.DoDamage((int)(enemyDamage * m_playerDamageMultiplier) + upgradeBonusDmg, m_element);
				NotifyExplode();
			}			
		}
		else if (damagable)
		{
			if (damagable.IsDamagable(m_element))
			{
				int upgradeBonusDmg = (int)(m_energyLevel * m_upgradeDamageMultiplier);
				damagable.DoDamage((int)(enemyDamage * m_playerDamageMultiplier) + upgradeBonusDmg, m_element);
				NotifyExplode();
			}
		}
	}

	protected virtual void Update () {
		if (!m_bShot || m_bDestroyed) return;
		
		m_remainingLife -= Time.deltaTime;				
		if(m_remainingLife <= 0){
			// m_bDestroyed is set only on timeout, so a projectile that burst on contact keeps
			// moving, hidden, until Cleanup removes it.
			m_bDestroyed = true;
			NotifyExplode();
		}
		
		// The position moves against m_shootVector, so callers pass the reverse of the flight
		// direction.
		gameObject.transform.position -= m_shootVector*m_speed*Time.deltaTime;
	}

	public virtual void NotifyExplode()
	{
		if(m_bNotified) return;
		
		m_bNotified = true;

		Vector2 roomPos = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetPositionInRoom(transform.position);

		// The hit sound plays only when the room-relative position has both coordinates within
		// (-1, 1). Its volume or pitch argument is randomised between 0.8 and 1.0.
		if (hitSound != string.Empty && Mathf.Abs(roomPos.x) < 1 && Mathf.Abs(roomPos.y) < 1)
		{
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play(hitSound, Random.Range(0.8f, 1.0f));
		}

		foreach(MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
		{
			r.enabled = false;
		}
		
		foreach(ParticleSystem s in GetComponentsInChildren<ParticleSystem>()){
			s.Stop();
		}
		
		foreach(TrailRenderer t in GetComponentsInChildren<TrailRenderer>()){
			Destroy(t);
		}

		// Disabling the collider stops further trigger events. The one-second Invoke gives the
		// impact particles time to play before both objects are destroyed.
		GetComponent<Collider>().enabled = false;
		
		if(impactEmitter != null){
			impactInstance = (ParticleSystem)Instantiate(impactEmitter);
			impactInstance.transform.position = gameObject.transform.position;
			impactInstance.Play();
		}
		
		Invoke("Cleanup", 1.0f);
	}

	void Cleanup()
	{
		if(impactInstance) {
			Destroy(impactInstance.gameObject);
		}
		
		Destroy(gameObject);
	}
}
