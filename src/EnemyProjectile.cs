/*
 * EnemyProjectile adds enemy-specific motion and spawning to a Projectile. Configure raises the
 * speed by a level-based bonus and records the launch height. Update can bob the shot along a sine
 * wave and can steer it using the player's position. NotifyExplode may spawn a random enemy into
 * the current room.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyProjectile : Projectile
{
	public bool m_bPlayerSeeking = false;
	public float sinLength = 0;
	public float sinHeight = 5;
	public List<GameObject> explodeSpawn;
	
	private float sinCount = 0;
	private float origY;
	
	private PlayerPawn player;
	
	public override void Configure(Vector3 shootVector, float speed)
	{
		Configure(shootVector, speed, 1, 1.0f, 1.0f, WeaponDamage.eWeaponElement.NONE);
	}
	
	public override void Configure(Vector3 shootVector, float speed, int energylevel, float playerDamageMultiplier, float upgradeDamageMultiplier, WeaponDamage.eWeaponElement element)
	{
		// The player is cached here, so Configure must run before Update's seeking branch uses it.
		player = Globals.GetPlayer();
		speed += Challenge.ProjectileSpeedAddition(GameManager.Instance.GetLevel());
		base.Configure(shootVector, speed, energylevel, playerDamageMultiplier, upgradeDamageMultiplier, element);
		origY = gameObject.transform.position.y;
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		// Colliders carrying a HitPoint are ignored entirely.
		HitPoint hp = other.GetComponent<HitPoint>();
		if( !hp ) 
		{
			base.OnTriggerEnter(other);
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		if( sinLength > 0 )
		{
			sinCount += Time.deltaTime;
			var pos = gameObject.transform.position;
			// Height follows origY + sin(t / sinLength) * sinHeight. With sinLength 0.5, the shot
			// first drops below origY once t / 0.5 passes pi, about 1.57 s after launch, and that
			// triggers the explosion.
			pos.y = origY + Mathf.Sin(sinCount/sinLength)*sinHeight;
			gameObject.transform.position = pos;
			
			if( pos.y < origY && !m_bNotified )
			{
				NotifyExplode();
			}
		}
		
		if( m_bPlayerSeeking && !player.IsStealth())
		{
			var playerdir = player.transform.position - transform.position;
			playerdir.Normalize();
			// Blends in 0.3 of the unit vector toward the player each frame and renormalises; this
			// is skipped while the player is stealthed.
			m_shootVector -= playerdir * 0.3f;
			m_shootVector.Normalize();
			transform.LookAt(transform.position + m_shootVector * 10);
		}
	}
	
	public override void NotifyExplode()
	{
		base.NotifyExplode();
		
		Vector2 pos = GameManager.Instance.GetMap().GetPositionInRoom(gameObject.transform.position);
		Room room = GameManager.Instance.GetMap().GetCurrentRoom();
		
		if( explodeSpawn.Count <= 0 ) {
			return;
		}
		
		int idx = Random.Range(0, explodeSpawn.Count);
		GameObject projectileSpawn = explodeSpawn[idx];
		// Spawns only an Enemy prefab, only while the room has capacity, and only when the
		// room-relative position is within 0.9 on both axes.
		if( projectileSpawn != null && Mathf.Abs(pos.y) < 0.9 && Mathf.Abs(pos.x) < 0.9 && projectileSpawn.GetComponent<Enemy>() != null && room.RemainingEnemyCapacity() > 0 )
		{
			var spawned = Instantiate(projectileSpawn) as GameObject;
			spawned.transform.position = gameObject.transform.position;
			room.AddEnemy(spawned.GetComponent<Enemy>());
		}
	}
}
