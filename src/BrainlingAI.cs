/*
 * Runs a shooting enemy as a loop of IDLE, WALK, AIM and ATTACK. IDLE picks a nearby nav cell and
 * walks there, and WALK waits until the path is done. AIM turns toward the player for a
 * level-based delay and then fires forward. ATTACK holds 2 seconds before returning to IDLE. While
 * the player is stealthed it aims at a jittered point instead of at the player.
 */
using UnityEngine;

public class BrainlingAI : BaseAI
{
   public EnemyWeapon weaponTemplate;
   public enum eState{ATTACK, WALK, AIM, IDLE};

   private eState m_attackState;
   private float m_stateDelay;
   private float m_aimDelay;
   private bool m_bCanAim = true;

   private NavAgent navAgent;
   private int m_iGridIndex;
   private Vector3 m_missAimVect;
   private float m_missCalcDelay;

   public string WeaponBone = "Character1_RightHandMount";

   public override void Awake()
   {
      base.Awake();

      navAgent = GetComponent<NavAgent>();
      if (navAgent == null)
      {
         navAgent = gameObject.AddComponent<NavAgent>();
      }

      if (weaponTemplate != null)
      {
         m_enemy.AttachWeapon((Weapon)Instantiate(weaponTemplate), WeaponBone);
      }

      m_attackState = eState.IDLE;
   }

   public override void Disable()
   {
      base.Disable();
      navAgent.Disable();
   }

   /// <summary>
   /// Re-issues the walk to the same cell when the grid changes mid-walk, so the path follows the
   /// new layout.
   /// </summary>
   public override void NavigationChanged()
   {
      base.NavigationChanged();
      if (m_attackState == eState.WALK)
      {
         navAgent.SetDestination(m_iGridIndex, 1.0f);
      }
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

      if (m_bDoingIntro)
      {
         return;
      }

      if (navAgent == null)
      {
         return;
      }

      // m_stateDelay holds the whole machine for 2 s after a shot; on the frame it runs out,
      // processing carries on.
      if (m_stateDelay > 0.0f)
      {
         m_stateDelay -= Time.deltaTime;
         if (m_stateDelay > 0.0f)
         {
            return;
         }
      }

      if (m_aimDelay > 0.0f)
      {
         m_aimDelay -= Time.deltaTime;
      }

      // This runs before the state branches, so each frame of stealth clears the flag that IDLE
      // and WALK set, pushing AIM into its miss branch.
      if (m_player.IsStealth())
      {
         m_bCanAim = false;
      }

      if (m_attackState == eState.ATTACK)
      {
         m_attackState = eState.IDLE;
      }

      if (m_attackState == eState.WALK && navAgent.GetStatus() == NavAgent.eStatus.PENDING)
      {
         return;
      }

      if (m_attackState == eState.IDLE)
      {
         m_missCalcDelay = 0;
         m_bCanAim = true;

         int range = 2;
         int currentUsableIndex = GameManager.Instance.GetMap().navigation.WorldToIndex(GetComponent<Rigidbody>().position);
         // The search widens from radius 2 up to 5; a negative result means no cell was found at
         // that radius.
         m_iGridIndex = FindNearNavIndex(currentUsableIndex, range);
         while (m_iGridIndex < 0 && range < 5)
         {
            range++;
            m_iGridIndex = FindNearNavIndex(currentUsableIndex, range);
         }

         // With no cell found no path is set, yet the state still moves to WALK.
         if (m_iGridIndex >= 0)
         {		   
            navAgent.SetDestination(m_iGridIndex, 1.0f);
         }
         m_attackState = eState.WALK;
      }
      else if (m_attackState == eState.WALK)
      {
         m_bCanAim = true;
         m_attackState = eState.AIM;
         m_aimDelay = Challenge.ShootDelay(GameManager.Instance.GetLevel());
      }
      else if (m_attackState == eState.AIM)
      {
         m_missCalcDelay -= Time.deltaTime;
         if (m_aimDelay > 0.0f && m_bCanAim)
         {
            m_enemy.RotateTo(m_player.transform.position);
         }
         else if (m_aimDelay > 0.0f && m_missCalcDelay <= 0.0f)
         {
            // The miss point is recomputed every 0.5 s. The value from GetPositionInRoom, times 3,
            // is subtracted from the enemy's own x and z, then integer noise of -2 to 1 is added
            // on each axis.
            m_missCalcDelay = 0.5f;

            Map map = GameManager.Instance.GetMap();
            Vector2 roomPosition = map.GetPositionInRoom(transform.position)*3.0f;
            m_missAimVect = new Vector3(m_enemy.transform.position.x - roomPosition.x, m_enemy.transform.position.y, m_enemy.transform.position.z - roomPosition.y);
            m_missAimVect += new Vector3(Random.Range(-2,2),0, Random.Range(-2,2));
            m_enemy.RotateTo(m_missAimVect);
         }

         if (m_aimDelay <= 0.0f)
         {
            m_attackState = eState.ATTACK;
            // Shooting at position plus forward fires wherever the aim left the enemy facing.
            m_enemy.Shoot(m_enemy.transform.position + m_enemy.transform.forward);
            m_stateDelay = 2.0f;
         }
      }
   }

   /// <summary>
   /// Empty, so a hit neither calls the base Damage nor changes the state machine.
   /// </summary>
   public override void Damage(int amount)
   {
   }
}
