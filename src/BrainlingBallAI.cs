/*
 * Runs a rolling boss that chases the player and, after taking enough hits, shakes, jumps and
 * lands with a shockwave. SetState does the entry work for each state (invincibility, navigation,
 * the rolling sound loop), and Update dispatches to one per-state update each frame. Contact while
 * rolling hurts the player and stops the ball for 2 s. Every six points of damage start 2.5 s of
 * shaking and then a 0.8 s jump; the landing damages players within 8 units and spawns up to three
 * minions. ImpactStop records the spot that the shake and jump are anchored to.
 */
using UnityEngine;

public class BrainlingBallAI : BaseAI
{
   protected enum eState {ROLLING, SHAKING, JUMPING, STOPPED, NONE };
   public int damage = 1;
   private const float BALL_RADIUS = 2.0f;
   private const float HIT_DELAY = 1;

   private float RotRate = 150.0f;
   private const float SHAKE_TIME = 2.5f;
   private const float STOP_TIME = 2.0f;

   private NavAgent navAgent;
   private int m_iGridIndex;
   private float m_fScreamDelay;

   /// <summary>
   /// Starting at 999, above every limit, means a state's timer reads as finished until SetState
   /// resets it.
   /// </summary>
   private float m_fBump = 999;
   private float m_fShake = 999;
   private float m_fStopTime = 999;
   private const float JUMP_HEIGHT = 2.0f;
   private const float JUMP_TIME = 0.8f;

   private int damageSum = 0;

   /// <summary>
   /// Passed to SetDestination for each new path; Damage lowers it with the boss's health ratio.
   /// </summary>
   private float m_fWalkTime = 1;
   private Vector3 m_OrigBumpLoc;

   private Transform shockwave;
   private const float DAMAGE_RADIUS = 8.0f;

   protected eState m_state;

   public override void Awake()
   {
      base.Awake();
      shockwave = transform.FindChild("shockwave");

      navAgent = GetComponent<NavAgent>();
      if (navAgent == null)
      {
         navAgent = gameObject.AddComponent<NavAgent>();
      }

      // Set before SetState so the anchor exists; navAgent must also be in place, since entering
      // ROLLING enables it.
      m_OrigBumpLoc = m_enemy.transform.position;

      SetState(eState.ROLLING);
   }

   public override void Disable()
   {
      base.Disable();
      navAgent.Disable();
   }

   public override void IntroStart ()
   {
      base.IntroStart ();
      m_fScreamDelay = 1.4f;
   }

   void Update ()
   {
      if (!m_bEnabled)
      {
         return;
      }

      if (GameManager.Instance.GetMap() == null)
      {
         return;
      }

      if (GameManager.Instance.GetMap().navigation == null)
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

      // The scream countdown runs ahead of the intro check, so the scream set by IntroStart plays
      // 1.4 s in even while the intro is still going.
      if (m_fScreamDelay > 0.0f)
      {
         m_fScreamDelay -= Time.deltaTime;
         if (m_fScreamDelay <= 0.0f)
            SoundManager.Instance.Play("Audio/sfxBossScream");
      }

      if (navAgent == null)
      {
         return;
      }

      if (m_bDoingIntro)
      {
         return;
      }

      //assume ground is 0;
      if (m_enemy.transform.position.y < 0)
         m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, 0, m_enemy.transform.position.z);

      switch (m_state)
      {
      case eState.ROLLING:
         UpdateRolling();
         break;

      case eState.SHAKING:
         UpdateShaking();
         break;

      case eState.JUMPING:
         UpdateJumping();
         break;

      case eState.STOPPED:
         UpdateStopped();
         break;
      }
   }

   void UpdateRolling()
   {
      if (navAgent.GetStatus() == NavAgent.eStatus.PENDING)
      {
         //Animate the ball rotation.
         Boss boss = (Boss)m_enemy;
         // Rotate takes degrees, so the geometry spins 150 degrees per second about the boss's
         // right axis while a path is being followed.
         boss.GetGeo().Rotate(m_enemy.transform.right*RotRate*Time.deltaTime, Space.World);
      }
      else
      {
         //choose the new path
         Room room = GameManager.Instance.GetMap().GetCurrentRoom();

         if (!m_player.IsStealth())
            m_iGridIndex = room.GetPlayerNavIndex();
         else
            m_iGridIndex = Random.Range(0,47);

         // Random.Range with ints excludes the top, so retries pick cells 0 to 46 until one is
         // usable.
         while (!GameManager.Instance.GetMap().navigation.IsUsable(m_iGridIndex))
         {
            m_iGridIndex = Random.Range(0,47);
         }

         if (m_iGridIndex > 0)
         {
            navAgent.SetDestination(m_iGridIndex, m_fWalkTime);
         }
      }
   }

   void UpdateStopped()
   {
      if (m_fStopTime < STOP_TIME)
      {
         m_fStopTime += Time.deltaTime;
      }
      else
      {
         SetState(eState.ROLLING);
      }
   }

   /// <summary>
   /// Only ROLLING turns invincibility off and re-enables the agent; STOPPED leaves invincibility
   /// as it was, while JUMPING and SHAKING zero their own timers.
   /// </summary>
   void SetState(eState newState)
   {
      switch (newState)
      {
      case eState.ROLLING:
         m_enemy.SetInvincible(false);
         navAgent.Enable();
         SoundManager.Instance.StartLoop("Audio/sfxBrainlingBallLoop");
         m_state = eState.ROLLING;
         break;

      case eState.JUMPING:
         //start the jump
         m_fBump = 0;
         m_enemy.SetInvincible(true);
         SoundManager.Instance.StopLoop("Audio/sfxBrainlingBallLoop");
         m_state = eState.JUMPING;
         break;

      case eState.SHAKING:
         m_fShake = 0;
         m_enemy.SetInvincible(true);
         SoundManager.Instance.StopLoop("Audio/sfxBrainlingBallLoop");
         SoundManager.Instance.Play("Audio/sfxBrainlingBallChargeUp", 1, 45);
         m_state = eState.SHAKING;
         break;

      case eState.STOPPED:
         m_fStopTime = 0.0f;
         SoundManager.Instance.StopLoop("Audio/sfxBrainlingBallLoop");
         m_state = eState.STOPPED;
         break;
      }
   }

   void UpdateShaking()
   {
      if (m_fShake < SHAKE_TIME)
      {
         m_fShake += Time.deltaTime;
         // Each frame jitters the ball up to 0.15 units on x and z around the anchor, so it
         // trembles in place instead of drifting.
         m_enemy.transform.position = m_OrigBumpLoc + new Vector3(Random.Range(-0.15f,0.15f), 0, Random.Range(-0.15f,0.15f));
      }
      else
      {
         SetState(eState.JUMPING);
      }
   }

   void UpdateJumping()
   {
      if (m_fBump < Mathf.PI)
      {
         // m_fBump advances π per JUMP_TIME, so the arc sin(m_fBump)*2 peaks at 2 units after 0.4
         // s and is back at 0 at 0.8 s; clamping to π makes that last frame land exactly.
         m_fBump += Time.deltaTime*Mathf.PI/JUMP_TIME;
         m_fBump = Mathf.Min(Mathf.PI, m_fBump);
         m_enemy.transform.position = m_OrigBumpLoc+new Vector3(0,Mathf.Sin(m_fBump)*JUMP_HEIGHT,0);
      }
      else
      {
         SoundManager.Instance.Play("Audio/sfxLanding");

         //Trigger shockwave graphics.
         if (shockwave)
            shockwave.GetComponent<Shockwave>().Play();

         Collider[] collisions = Physics.OverlapSphere(transform.position, DAMAGE_RADIUS); 
         foreach (Collider collider in collisions)
         {
            PlayerPawn pawn = collider.GetComponent<PlayerPawn>();
            if (pawn != null)
            {
               pawn.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
            }
         }
         SpawnMinion();
         SpawnMinion();
         SpawnMinion();

         SetState(eState.ROLLING);
      }

      if (m_enemy.transform.position.y < 0)
         m_enemy.transform.position = new Vector3(m_enemy.transform.position.x, 0, m_enemy.transform.position.z);
   }

   public override void CollisionEnter(Collision collider)
   {
      base.CollisionEnter(collider);
      // Only a rolling ball deals contact damage; while shaking, jumping or stopped, touches do
      // nothing here beyond the base handler.
      if (collider.gameObject.GetComponent<PlayerPawn>() != null && m_state == eState.ROLLING)
      {
         collider.gameObject.GetComponent<PlayerPawn>().DoDamage(damage, WeaponDamage.eWeaponElement.NONE);
         ImpactStop();
         SetState(eState.STOPPED);
      }
   }

   void SpawnMinion()
   {
      Room room = GameManager.Instance.GetMap().GetCurrentRoom();

      // Room capacity is checked per minion, so a nearly full room may get fewer than three.
      if (room.RemainingEnemyCapacity() <= 0)
      {
         return;
      }

		Enemy enemy = (Enemy)WorldObject.Create(WorldObject.eWorldObj.OBJ_JARLESS_BRAINLING);

      // A random direction on the floor, so the minions spread around the ball, 2.2 units away.
      Vector3 spawnLocation = new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f));
      spawnLocation.Normalize();
      spawnLocation *= BALL_RADIUS + 0.2f;

      enemy.transform.position = transform.position + spawnLocation;
      room.AddEnemy(enemy);
      enemy.GetComponent<JarlessAI>().SetDelay(HIT_DELAY);
   }

   public override void Damage(int amount)
   {
      damageSum += amount;
      // The walk value tracks health but never drops below 0.6: at 45 of 60 health it is 0.75, and
      // at 30 of 60 the 0.5 ratio is raised to 0.6.
      m_fWalkTime = Mathf.Max(0.6f, (float)m_enemy.GetHealth()/m_enemy.GetMaxHealth());
      // The counter goes above 5 at six points of total damage and then resets; hits in between
      // only scream, and only while rolling.
      if (damageSum > 5)
      {
         SoundManager.Instance.Play("Audio/sfxBossScream");
         damageSum = 0;
         ImpactStop();
         SetState(eState.SHAKING);
      }
      else
      {
         if (m_state == eState.ROLLING)
            SoundManager.Instance.Play("Audio/sfxBossScreamShort");
      }
   }

   void ImpactStop()
   {
      navAgent.Disable();
      m_enemy.StopMove();
      // Recording the stop position gives shaking and jumping their anchor, so the jump lands
      // where the ball stopped.
      m_OrigBumpLoc = m_enemy.transform.position;
   }

   void OnDestroy() 
   {
      if (!SoundManager.isInstanceNull)	
      {	    
         SoundManager.Instance.StopLoop("Audio/sfxBrainlingBallLoop");
      }
   }
}
