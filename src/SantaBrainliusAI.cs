/*
 * Drives a boss through a cycle of walking, shooting, charging and attacking. Update runs only
 * while the AI is enabled, a map with navigation exists and the boss is alive, and it disables the
 * AI once the player dies. Otherwise it calls the current state's handler, whose expiring timer
 * calls SetState to enter the next state with its sound, animation and timers. After 5 seconds
 * chasing the player's nav cell, the boss fires a sweeping volley for 6.2 seconds, charges at the
 * player for 3, attacks for 2 and walks again. Awake clones WeaponTemplate onto the bone named
 * WeaponBone, and an animation event sets off a shockwave hurting the player within 8 units.
 */
using UnityEngine;

public class SantaBrainliusAI : BaseAI
{
    private const float TURN_RATE = 2f;
    private const float CHARGE_TIME = 3f;
    private const float DAMAGE_RADIUS = 8f;
    private const float STUN_TIME = 4f;

    protected enum eState
    {
        WALKING, SHOOTING, ATTACKING, CHARGING, STUNNED, NONE
    };

    private NavAgent navAgent;
    private int m_iGridIndex;

    public int damage = 1;

    public EnemyWeapon WeaponTemplate;
    public string WeaponBone;

    protected eState m_state;
    private float m_fWalkTime = 1f;
    private float m_AttackDelay = 15f;
    private float m_fShootTime = 6.2f;
    private float m_fAttackTime = 2f;
    private float m_fStunTime = 3f;
    private float m_fChargeTime = 3f;
    private float m_fShootDelay;
    private float m_fScreamDelay;

    private Transform shockwave;
    private int damageSum;

    public override void Awake()
    {
        base.Awake();

        shockwave = transform.FindChild("shockwave");

        //Required Components
        navAgent = GetComponent<NavAgent>();
        if (navAgent == null)
        {
            navAgent = gameObject.AddComponent<NavAgent>();
        }
        ////Equip weapon
        m_enemy.AttachWeapon( (Weapon)GameObject.Instantiate(WeaponTemplate) , WeaponBone );

        //Set initial state
        SetState(eState.WALKING);
    }

    public override void Disable()
    {
        base.Disable();
        ImpactStop();
        StopAnims();
        navAgent.Disable();
    }

    /// <summary>
    /// SetState resets m_fShootDelay to 1 whenever SHOOTING starts, so this value only matters
    /// until then.
    /// </summary>
    public override void IntroStart()
    {
        base.IntroStart();
        m_fShootDelay = 1f;
    }

    private void Update()
    {
        if (!m_bEnabled)
        {
            return;
        }

        if (NUSingletonMonoBehaviour<GameManager>.Instance.GetMap() == null)
        {
            return;
        }

        if (NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation == null)
        {
            return;
        }

        if (m_enemy.GetHealth() <= 0)
        {
            return;
        }

        if (m_player.GetHealth() <= 0)
        {
            Disable();
            return;
        }

        if( m_fScreamDelay>0 )
        {
            m_enemy.RotateTo(m_player.transform.position);
            m_fScreamDelay -= Time.deltaTime;
        }

        // Faces the player every frame, even during the intro. While SHOOTING, UpdateShooting
        // later in the same frame calls RotateTo again with its sweep target.
        m_enemy.RotateTo(m_player.transform.position);

        if (navAgent == null)
        {
            return;
        }

        if (m_bDoingIntro)
        {
            return;
        }

        if (m_enemy.transform.position.y < 0)
        {
            m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, 0, m_enemy.transform.position.z);
        }
       
        switch (m_state)
        {
            case eState.WALKING: UpdateWalking(); break;
            case eState.SHOOTING: UpdateShooting(); break;
            case eState.ATTACKING: UpdateAttacking(); break;
            case eState.CHARGING: UpdateCharging(); break;
            case eState.STUNNED: UpdateStunned(); break;
        }
    }

    private void UpdateWalking()
    {
        // The countdown keeps running while a path is PENDING. When it expires the boss starts
        // SHOOTING rather than attacking.
        m_AttackDelay -= Time.deltaTime;

        if ( navAgent.GetStatus() == NavAgent.eStatus.PENDING )
        {
            m_enemy.SetAnim("bRunning", true);
            return;
        }

        if (m_AttackDelay <= 0)
        {
            SetState(eState.SHOOTING);
            return;
        }

        Room currentRoom = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetCurrentRoom();

        if (!m_player.IsStealth())
        {
            m_iGridIndex = currentRoom.GetPlayerNavIndex();
        }
        else
        {
            // Int Random.Range excludes the upper bound, so random picks are cells 0 to 46. These
            // are used while the player is stealthed.
            m_iGridIndex = Random.Range(0, 47);
        }

        while (!NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IsUsable(m_iGridIndex))
        {
            m_iGridIndex = Random.Range(0, 47);
        }

        //Fail to choose a valid index
        if (m_iGridIndex <= 0)
        {
            return;
        }

        // The destination is reissued on each walking frame where the agent is not PENDING, using
        // the m_fWalkTime last set by Damage.
        navAgent.SetDestination(m_iGridIndex, m_fWalkTime);
    }

    private void UpdateShooting()
    {
        if (m_fShootTime > 0)
        {
            // Aims at a point 4 units away on a circle around the boss, at an angle of 2 ×
            // m_fShootTime radians. As the timer runs from 6.2 down to 0, the aim sweeps 12.4
            // radians, about two turns, at one turn every π seconds.
            Vector3 enemyTarget = m_enemy.transform.position + new Vector3(Mathf.Sin(m_fShootTime * 2), 0, Mathf.Cos(m_fShootTime * 2)) * 4f;

            m_enemy.RotateTo(enemyTarget);

            // SetState sets the delay to 1, so the first shot comes about a second in and then one
            // follows every second, about six shots per volley.
            if (m_fShootDelay <= 0)
            {
                m_enemy.Shoot(enemyTarget);
                m_fShootDelay = 1f;
            }

            m_fShootDelay -= Time.deltaTime;
            m_fShootTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.CHARGING);
        }
    }

    private void UpdateAttacking()
    {
        if (m_fAttackTime > 0)
        {
            m_fAttackTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.WALKING);
        }
    }

    private void UpdateCharging()
    {
        if (m_fChargeTime >= 0)
        {
            m_fChargeTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.ATTACKING);
        }
    }

    private void UpdateStunned()
    {
        if (m_fStunTime > 0)
        {
            m_fStunTime -= Time.deltaTime;
        }
        else
        {
            SetState(eState.ATTACKING);
        }
    }

    private void SetState(eState newState)
    {
        switch (newState)
        {
            case eState.WALKING:

                StopAnims();

                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxHoHoHo1");

                navAgent.Enable();
                navAgent.Reset();
                m_enemy.SetAnim("bRunning", true);

                m_AttackDelay = 5;

                m_state = eState.WALKING;
                break;

            case eState.ATTACKING:

                m_enemy.RotateTo(m_player.transform.position);

                m_fAttackTime = 2f;

                StopAnims();
                m_enemy.SetAnim("bAttacking", true);

                m_state = eState.ATTACKING;
                break;

            case eState.CHARGING:

                // A stealthed player cancels the charge and sends the boss back to walking,
                // skipping the attack.
                if (!m_player.IsStealth())
                {
                    StopAnims();
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxSantaCharge");
                    m_enemy.SetAnim("bCharging", true);

                    m_fChargeTime = CHARGE_TIME;

                    // The target lies 30 units along the line to the player, so the charge ends on
                    // a collision or when CHARGE_TIME runs out.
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

            case eState.SHOOTING:
                // Must match the field's initial value. Each volley restarts both timers here
                // because UpdateShooting counts them down to zero.
                m_fShootTime = 6.2f; //in seconds
                m_fShootDelay = 1f;
                m_state = eState.SHOOTING;
                break;

            case eState.STUNNED:

                StopAnims();
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxLanding");
                m_enemy.SetAnim("bStunned", true);

                m_fStunTime = STUN_TIME;
                m_state = eState.STUNNED;
                break;
        }
    }

    /// <summary>
    /// Touching the player stops the boss and starts ATTACKING without dealing damage here. A
    /// collision with anything else stuns it in every state except WALKING, and restarts the
    /// 4-second stun if it is already stunned.
    /// </summary>
    public override void CollisionEnter(Collision collider)
    {
        base.CollisionEnter(collider);

        if (collider.gameObject.GetComponent<PlayerPawn>() != null)
        {
            ImpactStop();

            SetState(eState.ATTACKING);
        }
        else if (m_state != eState.WALKING)
        {
            ImpactStop();
            SetState(eState.STUNNED);
        }
    }

    public void AnimNotify_Shockwave()
    {
        DoShockWave(shockwave);
    }

    /// <summary>
    /// Every PlayerPawn found on a collider within DAMAGE_RADIUS of the boss takes 1 damage.
    /// </summary>
    void DoShockWave(Transform shockwave)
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
        m_enemy.SetAnim("bAttacking", false);
        m_enemy.SetAnim("bCharging", false);
        m_enemy.SetAnim("bRunning", false);
        m_enemy.SetAnim("bStunned", false);
    }

    void SpawnMinion()
    {
    }

    /// <summary>
    /// Walk time follows the health fraction with a floor of 0.6: 90 of 100 health gives 0.9, and
    /// 20 of 100 gives 0.6.
    /// </summary>
    public override void Damage(int amount)
    {
        damageSum += amount;

        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxSantaHit", Random.Range(0.8f, 1.1f));

        ////Easiest implementation possible of faster attacking as we hurt you
        m_fWalkTime = Mathf.Max(0.6f,(float)m_enemy.GetHealth()/m_enemy.GetMaxHealth());

    }

    /// <summary>
    /// Halts both the path follower and any MoveTo in progress, so a charge stops at the point of
    /// impact.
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
