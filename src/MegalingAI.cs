/*
 * Drives a boss through a timed cycle of walking, attacking and charging. Update runs only while
 * the AI is enabled, a map with navigation exists and the boss is alive, and it disables the AI
 * once the player's health reaches zero. Otherwise it calls the handler for the current state,
 * whose expiring timer calls SetState to play that state's sound and animation and reset its
 * timer. Walking chases the player's nav cell for 5 seconds, attacking lasts 2.5, and a charge
 * rushes the player for 3 before walking resumes. Hitting something else mid-charge stuns the boss
 * for 4 seconds, and animation events fire shockwaves that hurt the player within 8 units.
 */
using UnityEngine;

public class MegalingAI : BaseAI
{
    /// <summary>
    /// CHARGE_TIME is both the charge timer and the duration given to MoveTo, so the charge
    /// movement and the CHARGING state last the same 3 seconds.
    /// </summary>
    private const float CHARGE_TIME = 3f;
    private const float DAMAGE_RADIUS = 8f;
    private const float STUN_TIME = 4f;
    protected enum eState
    {
        WALKING, SCREAMING, ATTACKING, CHARGING, STUNNED, NONE
    };

    private NavAgent navAgent;
    private int m_iGridIndex;
    private float m_fWalkTime = 1f;

    public int damage = 1;
    protected eState m_state;
    /// <summary>
    /// Replaced by 5 as soon as Awake enters WALKING, so each walk lasts 5 seconds before an
    /// attack.
    /// </summary>
    private float m_AttackDelay = 15f;
    private float m_fScreamTime = 2f;
    private float m_fAttackTime = 3f;
    private float m_fStunTime = 3f;
    private float m_fChargeTime = 3f;
    private float m_fScreamDelay;

    private int damageSum;
    private Transform shockwave1, shockwave2;

    public override void Awake()
    {
        base.Awake();
        shockwave1 = transform.FindChild("shockwave1");
        shockwave2 = transform.FindChild("shockwave2");

        //Required Components
        navAgent = GetComponent<NavAgent>();
        if( navAgent == null )
        {
            navAgent = gameObject.AddComponent<NavAgent>();
        }

        //Set initial state
        SetState( eState.WALKING );
    }

    public override void Disable()
    {
        base.Disable();
        ImpactStop();
        StopAnims();
        navAgent.Disable();
    }

    public override void IntroStart()
    {
        base.IntroStart();
        // m_fScreamDelay is counted down in Update ahead of the intro check, so the boss turns
        // toward the player and screams 1.4 seconds into the intro.
        m_fScreamDelay = 1.4f;
    }

    private void Update()
    {
        if( !m_bEnabled )
        {
            return;
        }

        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap()==null )
        {
            return;
        }

        if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation==null )
        {
            return;
        }

        if( m_enemy.GetHealth()<=0 )
        {
            return;
        }

        if( m_player.GetHealth()<=0 )
        {
            Disable();
            return;
        }

        if( m_fScreamDelay>0 )
        {
            m_enemy.RotateTo(m_player.transform.position);

            m_fScreamDelay -= Time.deltaTime;
            if( m_fScreamDelay<=0 )
            {
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBossScream");
            }
        }

        if( navAgent==null )
        {
            return;
        }

        if( m_bDoingIntro )
        {
            return;
        }

        if( m_enemy.transform.position.y<0 )
        {
            m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, 0, m_enemy.transform.position.z);
        }

        switch( m_state )
        {
            case eState.WALKING: UpdateWalking(); break;
            case eState.SCREAMING: UpdateScreaming(); break;
            case eState.ATTACKING: UpdateAttacking(); break;
            case eState.CHARGING: UpdateCharging(); break;
            case eState.STUNNED: UpdateStunned(); break;
        }
    }

    private void UpdateWalking()
    {
        // The attack countdown keeps running while the agent reports PENDING, so a long path can
        // end straight into an attack.
        m_AttackDelay -= Time.deltaTime;

        if( navAgent.GetStatus()==NavAgent.eStatus.PENDING )
        {
            m_enemy.SetAnim("bRunning", true);
            return;
        }


        if( m_AttackDelay<=0 )
        {
            SetState( eState.ATTACKING );
            return;
        }

        Room currentRoom = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetCurrentRoom();

        if( !m_player.IsStealth() )
        {
            m_iGridIndex = currentRoom.GetPlayerNavIndex();
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so random picks are cells 0
            // to 46. A stealthed player's cell is not used, so the boss wanders instead.
            m_iGridIndex = Random.Range(0, 47);
        }

        while( !NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IsUsable(m_iGridIndex) )
        {
            m_iGridIndex = Random.Range(0, 47);
        }

        //Fail to choose a valid index
        if( m_iGridIndex<=0 )
        {
            return;
        }

        // The destination is reissued on every walking frame where the agent is not PENDING, with
        // m_fWalkTime as it was last set by Damage.
        navAgent.SetDestination(m_iGridIndex,m_fWalkTime);
    }

    private void UpdateScreaming()
    {
        if( m_fScreamTime>0 )
        {
            m_fScreamTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.ATTACKING);
        }
    }

    private void UpdateAttacking()
    {
        if( m_fAttackTime>0 )
        {
            m_fAttackTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.CHARGING);
        }
    }

    private void UpdateCharging()
    {
        if( m_fChargeTime>=0 )
        {
            m_fChargeTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.WALKING);
        }
    }

    private void UpdateStunned()
    {
        if( m_fStunTime>0 )
        {
            m_fStunTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.WALKING);
        }
    }

    private void SetState( eState newState )
    {
        switch( newState )
        {
            case eState.WALKING:

                StopAnims();

                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxMegalingSeek");

                navAgent.Enable();
                navAgent.Reset();
                m_enemy.SetAnim("bRunning",true);

                m_AttackDelay = 5;



                m_state = eState.WALKING;
                break;

            case eState.ATTACKING:

                m_enemy.RotateTo(m_player.transform.position);
 
                m_fAttackTime = 2.5f;

                StopAnims();
                m_enemy.SetAnim("bAttacking",true);

                m_state = eState.ATTACKING;
                break;

            case eState.CHARGING:

                // A stealthed player cancels the charge and sends the boss back to walking, which
                // restarts the 5-second attack countdown.
                if (!m_player.IsStealth())
                {
                    StopAnims();
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBossFinalHit");
                    m_enemy.SetAnim("bCharging",true);

                    m_fChargeTime = CHARGE_TIME;

                    // The charge target lies 30 units from the boss along the line to the player,
                    // past the player, so the charge ends on a collision or when CHARGE_TIME runs
                    // out.
                    Vector3 dir = m_player.transform.position - m_enemy.transform.position;
                    dir.Normalize();
                    dir *= 30f;
                    m_enemy.MoveTo(m_enemy.transform.position + dir, CHARGE_TIME);

                    m_state = eState.CHARGING;
                }
                else
                {
                    SetState(eState.WALKING);
                }
            
                break;

            case eState.STUNNED:

                StopAnims();
                m_enemy.SetAnim("bCharging",true);
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxLanding");
                m_enemy.SetAnim("bStunned",true);

                m_fStunTime = STUN_TIME;
                m_state = eState.STUNNED;
                break;
        }
    }

    /// <summary>
    /// Touching the player damages it and restarts ATTACKING from any state, including mid-charge.
    /// Hitting anything else stuns the boss only while it is CHARGING.
    /// </summary>
    public override void CollisionEnter(Collision collider)
    {
        base.CollisionEnter(collider);

        if (collider.gameObject.GetComponent<PlayerPawn>() != null)
        {
            collider.gameObject.GetComponent<PlayerPawn>().DoDamage(damage, WeaponDamage.eWeaponElement.NONE);
            ImpactStop();

            SetState(eState.ATTACKING);
        }
        else if (m_state == eState.CHARGING)
        {
            ImpactStop();
            SetState(eState.STUNNED);
        }
    }


    public void AnimNotify_ShockWave1()
    {
        DoShockWave(shockwave1);
    }

    public void AnimNotify_ShockWave2()
    {
        DoShockWave(shockwave2);
    }

    public void AnimNotify_Scream()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBossScream");
    }

    /// <summary>
    /// Called by the animation notifiers. Every PlayerPawn found on a collider within DAMAGE_RADIUS
    /// of the boss takes 1 damage.
    /// </summary>
    void DoShockWave( Transform shockwave )
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxLanding");
        if (shockwave)
        {
            shockwave.GetComponent<Shockwave>().Play();
        }
        
        Collider[] colliders = Physics.OverlapSphere(transform.position, DAMAGE_RADIUS);
        foreach (var c in colliders)
        {
            PlayerPawn pp = c.GetComponent<PlayerPawn>();
            if (pp != null)
            {
                pp.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
            }
        }
    }

    private void StopAnims()
    {
        m_enemy.SetAnim("bAttacking",false);
        m_enemy.SetAnim("bCharging",false);
        m_enemy.SetAnim("bRunning",false);
        m_enemy.SetAnim("bStunned",false);
    }

    void SpawnMinion()
    {
    }

    /// <summary>
    /// Walk time follows the boss's health fraction but never drops below 0.6: 80 of 100 health
    /// gives 0.8, and 30 of 100 gives 0.6.
    /// </summary>
    public override void Damage(int amount)
    {
        damageSum += amount;

        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBossScreamShort");

        ////Easiest implementation possible of faster attacking as we hurt you
        m_fWalkTime = Mathf.Max(0.6f, (float)m_enemy.GetHealth() / m_enemy.GetMaxHealth());
    }

    /// <summary>
    /// Halts both the path follower and any MoveTo in progress, such as a charge.
    /// </summary>
    private void ImpactStop()
    {
        navAgent.Disable();
        m_enemy.StopMove();
    }

    void OnDestroy()
    {
    }
}
