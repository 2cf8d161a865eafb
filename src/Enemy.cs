/*
 * Enemy turns a Pawn into an AI-driven foe that belongs to a Room. Configure stores the spawn
 * room, records the prefab scale and collapses the scale to zero, and Update then grows it back. A
 * BaseAI attached through SetAI receives the intro, collision, damage and disable calls. DoDamage
 * applies elemental rules before the base damage, then updates the health bar and plays effects.
 * Died notifies the room and hides or animates the body. DoDeathEffects then schedules Shrink
 * after 1.2 s, and Cleanup destroys the object after cleanUpDelay.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : Pawn
{	
	protected Room m_spawnPoint = null;
	public List<string> attackSounds;
	public string walkBool = "bRunning";
	public string diedTrigger = "died";
	protected bool m_bInvincible = false;
	protected float cleanUpDelay = 2f;
	
	protected bool bNotifyKilledOnDeath = true;
	protected bool bHideStaticMeshesOnDeath = true;
	
	private const float m_fScaleRate = 10.0f;
	private const float m_fScaleCheat = 1.0f;
	
	private Vector3 m_origScale;
	private bool m_bShrink = false;

	protected BaseAI m_ai = null;
	public  Pawn.ePawnElement m_element = Pawn.ePawnElement.ROBOT;
	
	public Transform m_deathEmitter;
	public Transform m_instantKillEmitter;
	public Transform m_fireEmitter;
	public Transform m_electricEmitter;
	public Transform m_waterEmitter;
	public Transform m_damageEmitter;
	
	/// <summary>
	/// Stays -1 until SetFixedNav runs on a fixed enemy.
	/// </summary>
	private int FixedNavIndex = -1;
	private EnemyHealthBar m_healthBar;
	
	public bool m_bIsFixedEnemy = false;
	
	public static Enemy Create(string assetPath)
	{
		// Loads the prefab by its Resources path and returns a clone; the prefab itself is left
		// untouched.
		return Instantiate(Resources.Load<Enemy>(assetPath)) as Enemy;
	}
	
	protected override void Awake()
	{
		base.Awake();
		bPlayer = false;
		bEnemy = true;
		m_healthBar = GetComponent<EnemyHealthBar>();
	}
	
	public void SetFixedNav( int index )
	{
		// Only fixed enemies claim a navigation index, and claiming it marks that index unusable
		// in the map's navigation.
		if( m_bIsFixedEnemy )
		{
			GameManager.Instance.GetMap().navigation.SetUsable(index, false);
			FixedNavIndex = index;
		}
	}
	
	public int FixedNav()
	{
		if( m_bIsFixedEnemy )
		{
			return FixedNavIndex;
		}
		return -1;
	}
	
	public void SetAI( BaseAI ai )
	{
		m_ai = ai;
	}
	
	public virtual void IntroStart()
	{
		m_ai.IntroStart();
		SoundManager.Instance.Play("Audio/sfxBossIntro");
	}
	
	public virtual void IntroEnd()
	{
		m_ai.IntroEnd();
	}
	
	/// <summary>
	/// Must run before the enemy dies: Died reports to m_spawnPoint when bNotifyKilledOnDeath is
	/// set.
	/// </summary>
	public void Configure( Room spawn )
	{
		m_spawnPoint = spawn;
		// Until this runs m_origScale is zero, so Update's grow-in branch cannot fire.
		m_origScale = gameObject.transform.localScale * m_fScaleCheat;
		gameObject.transform.localScale = Vector3.zero;
		if( attackSounds.Count > 0 )
		{
			// The int overload of Random.Range excludes the upper bound, so idx is always a valid
			// index. EnemyVoice may drop the sound if another attack sound played within 0.5 s.
			int idx = Random.Range(0, attackSounds.Count);
			EnemyVoice.Instance.Attack(attackSounds[idx], VoicePitch + Random.Range(-0.1f, 0.1f));
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if( other.gameObject.GetComponent<CollisionTypes>() == null ||
			other.gameObject.GetComponent<CollisionTypes>().bEnemy )
		{
			gameObject.GetComponent<Rigidbody>().AddForce(Vector3.zero, ForceMode.VelocityChange);
			m_origPos = gameObject.transform.position;
		}
		
		if( m_ai )
		{
			m_ai.CollisionEnter(other);
		}
	}
	
	void OnCollisionExit()
	{
	}

	public override void MoveTo( Vector3 worldPos, float walkTime )
	{
		if( m_anim )
		{
			m_anim.SetBool(walkBool, true);
		}
		base.MoveTo( worldPos, walkTime );
	}
	
	public void TriggerAnim( string anim )
	{
		if( m_anim )
		{
			m_anim.SetTrigger(anim);
		}
	}
	
	public bool PlayAnim( string anim )
	{
		if( m_anim )
		{
			m_anim.Play(anim);
			return true;
		}
		return false;
	}
	
	public bool SetAnim( string anim, bool value )
	{
		if( m_anim )
		{
			m_anim.SetBool(anim, value);
			return true;
		}
		return false;
	}
	
	protected override void DoFall()
	{
		if( m_ai != null )
		{
			m_ai.Disable();
		}
		base.DoFall();
	}

	public bool MoveToward( Vector3 worldPos )
	{
		if( m_anim )
		{
			m_anim.SetBool(walkBool, true);
		}
		// VelocityChange adds the full offset to the body's velocity, ignoring mass.
		gameObject.GetComponent<Rigidbody>().AddForce(worldPos - gameObject.transform.position, ForceMode.VelocityChange);
		m_rotTime = 0;
		m_rotFrom = gameObject.transform.rotation;
		m_rotTo.SetLookRotation(worldPos - gameObject.transform.position);
		
		m_origPos = gameObject.transform.position;
		
		return true;
	}
	
	public void Shoot( Vector3 dir )
	{
		if( m_anim )
		{
			m_anim.SetBool("shoot", true);
		}
		if( GetWeapon() )
		{
			GetWeapon().Shoot( dir );
		}
	}
	
	/// <summary>
	/// Invincibility zeroes the amount, but the base call, hit animation and particles still run.
	/// </summary>
	override public void DoDamage( int amount, WeaponDamage.eWeaponElement element )
	{
		if( m_bInvincible )
		{
			amount = 0;
		}
		else
		{
			// An element that counters this enemy's element deals exactly the remaining health and
			// flags an instant kill, which Died and DoDeathEffects read.
			if( element == WeaponDamage.eWeaponElement.ELECTRICITY && m_element == ePawnElement.ROBOT ) {
				amount = m_iHealth;
				m_bInstantKill = true;
			}
			else if( element == WeaponDamage.eWeaponElement.FIRE && m_element == ePawnElement.SEWER ) {
				amount = m_iHealth;
				m_bInstantKill = true;
			}			
			else if( element == WeaponDamage.eWeaponElement.WATER && m_element == ePawnElement.FIRE ) {
				amount = m_iHealth;
				m_bInstantKill = true;
			}
			
			if( element == WeaponDamage.eWeaponElement.FIRE && m_element == ePawnElement.FIRE ) {
				// Fire against a fire enemy is halved but never below 1, e.g. 3 becomes (int)1.5 =
				// 1.
				amount = (int)Mathf.Max(1, amount * 0.5f);
			}
		}
		int damage = Mathf.Min(amount, m_iHealth);
		if( damage > 0 )
		{
			// The hit sprite shows the damage actually removed, capped at 10: 25 damage against 40
			// health shows "UI/hit10", and 4 damage against 2 health shows "UI/hit2".
			int numeral = Mathf.Min(damage, 10);
			string hitSprite = "UI/hit"+numeral;
			HitSprite.Create(hitSprite, transform.position + new Vector3(0, collider.bounds.extents.y * 2, 0));
		}
		base.DoDamage(amount, element);
		if( m_ai != null ) m_ai.Damage( amount );
		
		if( m_healthBar != null )
		{
			m_healthBar.Value(m_iHealth, m_iMaxHealth);
		}
		
		TriggerAnim("hit");
		
		if( element == WeaponDamage.eWeaponElement.ELECTRICITY && m_electricEmitter )
		{
			m_electricEmitter.GetComponent<ParticleSystem>().Play();
		}
		else if( element == WeaponDamage.eWeaponElement.FIRE && m_fireEmitter )
		{
			m_fireEmitter.GetComponent<ParticleSystem>().Play();
		}
		else if( element == WeaponDamage.eWeaponElement.WATER && m_waterEmitter )
		{
			m_waterEmitter.GetComponent<ParticleSystem>().Play();
		}
		else if( m_damageEmitter )
		{
			m_damageEmitter.GetComponent<ParticleSystem>().Play();
		}
	}
	
	public void SetInvincible( bool on )
	{
		m_bInvincible = on;
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Grows by m_fScaleRate times the original scale per second, so from zero it reaches full
		// size in about 0.1 s and is then clamped. Shrinking only starts once the enemy is dead or
		// fully grown.
		if( gameObject.transform.localScale.x < m_origScale.x && m_bAlive )
		{
			gameObject.transform.localScale += m_origScale * Time.deltaTime * m_fScaleRate;
			if( gameObject.transform.localScale.x > m_origScale.x )
			{
				gameObject.transform.localScale = m_origScale;
			}
		}
		else if( m_bShrink )
		{
			// Shrinks by 10% per frame, so the rate depends on frame rate.
			transform.localScale *= 0.9f;
		}
	}
	
	protected override void DoneMoving()
	{
		base.DoneMoving();
		if( m_anim )
		{
			m_anim.SetBool(walkBool, false);
		}
	}
	
	protected override void Died()
	{
		base.Died();
		if( m_ai != null ) m_ai.Disable();			
		if( bNotifyKilledOnDeath )
		{
			m_spawnPoint.EnemyKilled(this);
		}
		if(GetComponent<Collider>())
		{
			GetComponent<Collider>().enabled = false;
		}
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem a in particleSystems)
		{
			a.Stop();
		}
		
		// The award event key is the pawn name in upper case.
		AwardTracker.Instance.LogEvent(GetName().ToUpper());
		
		if( bHideStaticMeshesOnDeath )
		{
			foreach(MeshRenderer a in GetComponentsInChildren<MeshRenderer>())
			{
				a.enabled = false;
				break;
			}
		}
		
		EnemyHealthBar bar = GetComponentInChildren<EnemyHealthBar>();
		if( bar )
		{
			Destroy(bar);
		}
		
		// With an instant kill or an empty died trigger, the animated body is hidden at once;
		// otherwise the death animation plays.
		if( m_bInstantKill || diedTrigger == string.Empty )
		{
			foreach(Animator a in GetComponentsInChildren<Animator>())
			{
				a.enabled = false;
			}
			foreach(SkinnedMeshRenderer a in GetComponentsInChildren<SkinnedMeshRenderer>()) 
			{
				a.enabled = false;
			}
			foreach(Projector proj in GetComponentsInChildren<Projector>()) 
			{
				proj.enabled = false;
			}
		}
		else if( m_anim )
		{
			m_anim.SetTrigger(diedTrigger);
		}

		DoDeathEffects();

		Invoke("Cleanup", cleanUpDelay);
	}

	protected virtual void DoDeathEffects()
	{
		if( m_bInstantKill && m_instantKillEmitter )
		{
			m_instantKillEmitter.GetComponent<ParticleSystem>().Play();
		}
		else if( m_deathEmitter ) {
			m_deathEmitter.GetComponent<ParticleSystem>().Play();
		}
		// Shrink is timed from death, while Cleanup waits cleanUpDelay, 2 s by default, so the
		// body shrinks for about 0.8 s before it is destroyed.
		Invoke("Shrink", 1.2f);
	}
	
	private void Shrink()
	{
		m_bShrink = true;
	}
	
	protected virtual void Cleanup()
	{
		if( GetComponent<Animator>() )
		{
			GetComponent<Animator>().enabled = false;
		}
		Destroy(gameObject);
	}
}
