/*
 * Base for moving, damageable characters. It tracks health, plays hit and death sounds, and moves
 * and turns the object through its Rigidbody in Update. MoveTo starts a timed straight-line move
 * with a turn toward the goal; Update interpolates both, and DoneMoving clears the move once 0.1 s
 * has passed after the walk time runs out. Entering a dropped FloorPanel trigger starts a fall
 * that kills the pawn after one second. Subclasses can override the virtual hooks such as Died and
 * MoveTo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Pawn : WorldObject {

    public const float WALK_RATE = 4.0f;
    public const float ROT_RATE = 10.0f;

    public enum ePawnElement {
        NONE,
        FIRE,
        SEWER,
        ROBOT
    };

    #region Members

    protected Vector3 m_moveVec;
    protected float m_fWalkTime;
    protected float m_fPostWalkTime;
    protected float m_fWalkSpeed = WALK_RATE;
    protected float m_fRotRate = ROT_RATE;
    protected float m_fOrigWalkTime;
    protected Vector3 m_origPos;
    protected bool m_bAbsoluteMove;

    protected float m_rotTime = 1.0f;
    protected Quaternion m_rotFrom;
    protected Quaternion m_rotTo;
    protected float m_rotPauseTime;

    protected Weapon m_weapon;
    protected Animator m_anim;

    /// <summary>
    /// Set in the Inspector; Awake copies this value as the maximum health.
    /// </summary>
    public int m_iHealth = 12;
    protected int m_iMaxHealth;

    protected bool m_bAlive = true;
    protected bool bPlayer;
    protected bool bEnemy;

    protected bool m_bFalling;
    protected float m_fFallingTimer = 1.0f;

    public List<string> HitSounds;
    /// <summary>
    /// Updated only when a hit sound plays, so hit sounds are spaced at least half a second apart.
    /// </summary>
    private DateTime m_lastHitTime;
    public List<string> deathSounds;

    protected int soundPriority;

    public float VoicePitch = 1.0f;

    #endregion

    protected bool m_bInstantKill;
    #region Methods

    protected virtual void Awake() {
        m_rotFrom = gameObject.transform.rotation;
        m_rotTo = gameObject.transform.rotation;
        m_iMaxHealth = m_iHealth;
        m_lastHitTime = DateTime.Now;
    }

    void Start ()
    {
        m_anim = GetComponent<Animator>();
    }

    public virtual void AttachWeapon( Weapon weapon, string boneName ) {
            m_weapon = weapon;
            m_weapon.Configure(this);
        // GetComponentsInChildren includes this object's own transform. If several transforms
        // share boneName, the weapon ends up on the last one; if none match, it stays where it was
        // but is still configured.
        foreach( Transform bone in transform.GetComponentsInChildren<Transform>() ) {
            if( bone.name == boneName ) {
                m_weapon.transform.position = bone.position;
                m_weapon.transform.rotation = bone.rotation;
                m_weapon.transform.parent = bone;
            }
        }
        }

    void OnTriggerEnter( Collider other ) {
        if( other.GetComponent<FloorPanel>() != null && other.GetComponent<FloorPanel>().IsDropped() ) {
            DoFall();
        }
    }

    public override bool IsDamagable()
    {
        return true;
    }

    public override void DoDamage(int amount, WeaponDamage.eWeaponElement element)
    {
        m_iHealth -= amount;
        DateTime currentTime = DateTime.Now;
        TimeSpan duration = currentTime.Subtract(m_lastHitTime);
        // Example: 12 health and 5 damage leave 7, and a random hit sound plays if more than 0.5 s
        // has passed since the last one. The damage is applied either way.
        if (( m_iHealth > 0 ) && ( HitSounds.Count > 0 ) && duration.TotalSeconds > 0.5)
        {
            m_lastHitTime = DateTime.Now;
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play(HitSounds[UnityEngine.Random.Range(0, HitSounds.Count)], VoicePitch + UnityEngine.Random.Range(-0.1f, 0.1f));
        }

        if (m_iHealth<=0 && m_bAlive)
            Died();
    }

    public int GetHealth() 
    {
        return m_iHealth;
    }

    public int GetMaxHealth()
    {
        return m_iMaxHealth;
    }

    public virtual void AddHealth( int health )
    {
        m_iHealth = Mathf.Min( m_iHealth + health, m_iMaxHealth );
    }
    
    public virtual void AddMaxHealth( int health )
    {
        m_iMaxHealth = m_iMaxHealth + health;
        // Example: max 12 plus 4 with an upper bound of 14 gives 14, and health is refilled to 14.
        m_iMaxHealth = Mathf.Min(m_iMaxHealth, NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.HealthUpperBound);
        m_iHealth = m_iMaxHealth;
    }

    protected virtual void Died()
    {
        m_bAlive = false;
        m_iHealth = 0;  // Set it here so we don't have negative numbers otherwise this will break the display
        StopMove();

        if (m_weapon != null) {
            Destroy( m_weapon.gameObject );
        }
        m_weapon = null;

        // A falling pawn already played its death sound in DoFall. The last argument is 50 minus
        // soundPriority, floored at 0, so soundPriority 10 passes 40.
        if ( deathSounds.Count > 0 && !m_bFalling ) {
            int selectedSound = UnityEngine.Random.Range( 0, deathSounds.Count );
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play(deathSounds[selectedSound], VoicePitch + UnityEngine.Random.Range(-0.1f, 0.1f), Mathf.Max(0, 50-soundPriority));

            if (m_bInstantKill)
            {
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Brainling/SFXBrainlingInstantKill01");
            }
        }
    }
    
    public void RotateTo( Vector3 worldPos )
    {
        m_rotTime = 0;
        m_rotFrom = gameObject.transform.rotation;
        // The target height is clamped to zero or above before the look direction is computed. A
        // zero direction falls back to world forward.
        worldPos.y = Mathf.Max( worldPos.y, 0.0f );
        Vector3 dir = worldPos - gameObject.transform.position;
        if( dir.magnitude == 0 )
            dir = Vector3.forward;
        m_rotTo.SetLookRotation( dir );
    }
    
    public void Teleport( Vector3 worldPos )
    {
        transform.position = worldPos;
        m_origPos = worldPos;
        m_moveVec = worldPos;
    }
    
    public bool IsPlayer()
    {
        return bPlayer;
    }
    public bool IsEnemy()
    {
        return bEnemy;
    }
    public bool IsAlive()
    {
        return m_bAlive;
    }

    public Weapon GetWeapon()
    {
        return m_weapon;
    }

    protected virtual void DoneMoving()
    {
        m_moveVec = Vector3.zero;
        m_fWalkTime = 0.0f;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        m_bAbsoluteMove = false;
    }

    protected virtual void Update() {
        if( m_bFalling && m_fFallingTimer > 0.0f ) {
            m_fFallingTimer -= Time.deltaTime;
            // The pawn dies once, when the one-second fall timer reaches zero. The timer then
            // stays at or below zero, so this branch does not rerun.
            if( m_fFallingTimer <= 0.0f )
                Died();
        }

		// A move target exactly at the world origin counts as no move, because m_moveVec is tested
		// by its length.
		if( m_fWalkTime > 0.0f && m_moveVec.sqrMagnitude > 0.0f ) {
            m_fWalkTime -= Time.deltaTime;
            if( m_fWalkTime < 0.0f ) {
                m_fWalkTime = 0.0f;
                m_bAbsoluteMove = false;
                m_fPostWalkTime = 0.0f;
            }
            
            if( m_bAbsoluteMove ) {
                GetComponent<Rigidbody>().isKinematic = true;
                // Example: with walkTime 0.5 and 0.25 s left, the position is halfway from
                // m_origPos to m_moveVec. The body is kinematic for the direct write, then dynamic
                // again for MovePosition.
                transform.position = Vector3.Lerp( m_origPos, m_moveVec, (m_fOrigWalkTime - m_fWalkTime)/m_fOrigWalkTime );
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().MovePosition( transform.position );
            } else if( m_fWalkTime > 0.0f ) {
                GetComponent<Rigidbody>().isKinematic = false;
                // Here m_moveVec acts as a direction. The velocity is its negation scaled by speed
                // times remaining time, so with speed 4 and 0.5 s left the scale is 2, shrinking
                // toward zero.
                Vector3 vel = m_moveVec * (m_fWalkSpeed * m_fWalkTime);
                GetComponent<Rigidbody>().velocity = -vel;
            } else {
                GetComponent<Rigidbody>().velocity = Vector3.zero;  
            }
		} else if( m_fPostWalkTime < 0.1f ) {
            m_fPostWalkTime += Time.deltaTime;
            if( m_fPostWalkTime > 0.1f ) {
                DoneMoving();
            }
        } else {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        if( m_rotPauseTime > 0.0f ) {
            m_rotPauseTime -= Time.deltaTime;
            return;
        }

        // With ROT_RATE 10, a full turn from m_rotFrom to m_rotTo takes 0.1 s. While a PauseRotFor
        // pause runs, this step is skipped.
        m_rotTime += Time.deltaTime * m_fRotRate;
        m_rotTime = Mathf.Min( m_rotTime, 1.0f );
        gameObject.transform.rotation = Quaternion.Lerp( m_rotFrom, m_rotTo, m_rotTime );
    }
    
    public Vector3 GetRotation()
    {
        return gameObject.transform.forward;
    }

    public void PauseRotFor( float seconds )
    {
        m_rotPauseTime = seconds;
    }

    public virtual void MoveTo( Vector3 worldPos, float walkTime )
    {
        // Unless the pawn is falling, the move stays at the current height, so DoFall's downward
        // target is used as given.
        if( ! m_bFalling )
            worldPos.y = gameObject.transform.position.y;
		m_moveVec = worldPos;
		m_rotTime = 0;
		m_rotFrom = gameObject.transform.rotation;
        Vector3 dir = worldPos - gameObject.transform.position;
        if( dir.magnitude == 0 )
            dir = Vector3.forward;
		m_rotTo.SetLookRotation( dir );

        m_bAbsoluteMove = true;

        m_origPos = GetComponent<Rigidbody>().position;
        m_fPostWalkTime = 0.0f;
        m_fWalkTime = walkTime;
		m_fOrigWalkTime = walkTime;
    }
    
    public virtual void StopMove()
    {
        // Aiming at the current position with zero walk time ends any walk at once, and Update's
        // first movement branch no longer runs.
        m_moveVec = transform.position;
        m_origPos = gameObject.transform.position;
        m_fWalkTime = 0.0f;
        m_fOrigWalkTime = 0.0f;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    protected virtual void DoFall() {
        m_bFalling = true;
        m_fFallingTimer = 1.0f;
        // The pawn drops 10 units straight down over 0.5 s. m_bFalling is set first so that MoveTo
        // keeps the lowered height.
        MoveTo( gameObject.transform.position + new Vector3( 0.0f, -10.0f, 0.0f ), 0.5f );
        if (deathSounds.Count > 0)
        {
            int selectedSound = UnityEngine.Random.Range(0, deathSounds.Count);
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play(deathSounds[selectedSound], VoicePitch + UnityEngine.Random.Range(-0.1f, 0.1f), Mathf.Max(0, 50 - soundPriority));
        }
    }
    #endregion
}
