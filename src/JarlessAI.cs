/*
 * JarlessAI drives an enemy through a timed loop of turning, walking and shooting, with m_fDelay
 * gating each step. TURNING picks a random horizontal direction and then turns again or walks.
 * WALKING moves speed units over one second and then turns or shoots. SHOOTING fires forward and
 * waits 0.8 s. A collision with an enemy or an untyped object redirects the walk along the contact
 * normal.
 */
using UnityEngine;

public class JarlessAI : BaseAI
{
	public EnemyWeapon weaponTemplate;
	
	public float speed = 5.0f;
	Vector3 offset;
	Vector3 oldOffset;
	
	private float m_fDelay;
	private enum eState
	{
		TURNING,
		WALKING,
		WAITING,
		SHOOTING
	};
	
	private eState m_nextState;
	
	public string WeaponBone = "Character1_RightHandMount";
	
	private float m_fInitialDelay = 1.5f;
	
	private bool m_bRetargeting = true;
	
	public int damage = 1;
	
	public override void Awake()
	{
		base.Awake();
		// The weapon is cloned from the template and mounted on WeaponBone when the AI wakes.
		m_enemy.AttachWeapon((Weapon)Instantiate(weaponTemplate), WeaponBone);
	}
	
	public void Stop()
	{
		// A zero-time move to the current position cancels any walk in progress. The rotation
		// target keeps the current offset.
		GetComponent<Enemy>().MoveTo(gameObject.GetComponent<Rigidbody>().position, 0);
		GetComponent<Enemy>().RotateTo(gameObject.GetComponent<Rigidbody>().position + offset);

		gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	public void SetDelay( float d )
	{
		m_fDelay = d;
	}
	
	private void Update()
	{
		if( !m_bEnabled ) {
			return;
		}
		
		if( m_bDoingIntro ) {
			return;
		}
		
		if( m_player.GetHealth() <= 0 )
		{
			Disable();
			return;
		}
		
		if( m_fInitialDelay > 0 )
		{
			m_fInitialDelay -= Time.deltaTime;
		}
		
		if( m_fDelay > 0 ) {
			m_fDelay -= Time.deltaTime;
		}
		else
		{
			if( m_nextState == eState.TURNING )
			{	
				m_enemy.PlayAnim("idle");
				
				Stop();
				// The int overloads give -5 to 4 per axis; if both come out 0, Normalize leaves a
				// zero vector.
				offset = new Vector3(
					Random.Range(-5, 5),
					0,
					Random.Range(-5, 5));

				offset.y = 0;
				offset.Normalize();
				
				// The "huh" voice plays only after a shot, once the 1.5 s initial delay has
				// passed, and when the new direction is not nearly perpendicular to the last one.
				if( Mathf.Abs(Vector3.Dot(oldOffset, offset)) > 0.1f && m_bRetargeting && m_fInitialDelay <= 0 )
				{
					EnemyVoice.Instance.Huh(m_enemy);
				}
				oldOffset = offset;
				
				offset*= speed;
				GetComponent<Enemy>().RotateTo(gameObject.GetComponent<Rigidbody>().position + offset);
				
				m_bRetargeting = false;
				
				// Random.Range(0, 2) gives a 50% chance to turn again; the later Random.Range(0,
				// 3) gives a 1/3 chance to turn and a 2/3 chance to shoot.
				int action = Random.Range(0, 2);
				if( action == 1 )
				{
					m_nextState = eState.TURNING;
					m_fDelay = 0.3f;
				}
				else
				{
					m_nextState = eState.WALKING;
					m_fDelay = 0.3f;
				}
				
			}
			else if( m_nextState == eState.WALKING )
			{
				m_enemy.PlayAnim("run");
				offset.y = 0;
				offset.Normalize();
				offset*= speed;
				GetComponent<Enemy>().MoveTo(gameObject.GetComponent<Rigidbody>().position + offset, 1);
				
				int action = Random.Range(0, 3);
				if( action == 1 )
				{
					m_nextState = eState.TURNING;
					m_fDelay = 0.3f;
				}
				else
				{
					m_nextState = eState.SHOOTING;
					m_fDelay = 0.3f;
				}
			}
			else if( m_nextState == eState.SHOOTING )
			{
				Stop();
				m_enemy.Shoot( m_enemy.transform.position + m_enemy.transform.forward );
				m_nextState = eState.TURNING;
				m_fDelay = 0.8f;
				
				m_bRetargeting = true;
			}
		}
	}
	
	public override void CollisionEnter(Collision collider)
	{
		base.CollisionEnter(collider);
		if( collider.gameObject.GetComponent<CollisionTypes>() == null ||
			collider.gameObject.GetComponent<CollisionTypes>().bEnemy )
		{
			// Only the first contact normal is used, jittered by up to 0.1 per axis. The next
			// Update walks that way with no delay.
			offset = collider.contacts[0].normal + new Vector3(
				Random.Range(-0.1f, 0.1f),
				0,
				Random.Range(-0.1f, 0.1f));
			offset.y = 0;
			Stop();
			m_nextState = eState.WALKING;
			m_fDelay = 0.0f;
		}	
	}
	
	public override void Damage( int amount )
	{
		m_enemy.TriggerAnim("hit");
	}
}
