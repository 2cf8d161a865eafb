/*
 * Runs a shooting enemy through the same IDLE, WALK, AIM and ATTACK loop as BrainlingAI. It walks
 * to a nearby nav cell, turns toward the player for a level-based delay, fires along its facing,
 * then holds 2 s. Unlike BrainlingAI it attaches its weapon without a null check and keeps the
 * base Damage behavior.
 */
using UnityEngine;

public class BrainmandoAI : BaseAI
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
      // weaponTemplate must be assigned, since Instantiate is called on it directly.
      m_enemy.AttachWeapon((Weapon)Instantiate(weaponTemplate), WeaponBone);
      m_attackState = eState.IDLE;
   }

   public override void Disable()
   {
      base.Disable();
      navAgent.Disable();
   }

   /// <summary>
   /// Called when the grid changes; a walk in progress is re-sent to the same cell under the new
   /// layout.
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

      // After a shot, nothing below runs until the 2 s hold has elapsed.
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

      // Checked before the state branches, so stealth overrides the aim flag that IDLE and WALK
      // set, sending AIM to its miss branch.
      if (m_player.IsStealth())
      {
         m_bCanAim = false;
      }

      if (m_attackState == eState.ATTACK)
      {
         m_attackState = eState.IDLE;
      }

      // WALK ends as soon as the agent stops being pending, including when IDLE found no cell and
      // set no path.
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
         m_iGridIndex = FindNearNavIndex(currentUsableIndex, range);
         // Radius grows 2, 3, 4, 5; FindNearNavIndex reports failure with a negative index.
         while (m_iGridIndex < 0 && range < 5)
         {
            range++;
            m_iGridIndex = FindNearNavIndex(currentUsableIndex, range);
         }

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
            m_missCalcDelay = 0.5f;

            Map map = GameManager.Instance.GetMap();
				// Every 0.5 s the aim point becomes the enemy position minus three times its room
				// position on x and z, plus integer noise from -2 to 1.
				Vector2 roomPosition = map.GetPositionInRoom(transform.position)*3.0f;
            m_missAimVect = new Vector3(m_enemy.transform.position.x - roomPosition.x, m_enemy.transform.position.y, m_enemy.transform.position.z - roomPosition.y);
            m_missAimVect += new Vector3(Random.Range(-2,2),0, Random.Range(-2,2));
            m_enemy.RotateTo(m_missAimVect);
         }

         if (m_aimDelay <= 0.0f)
         {
            m_attackState = eState.ATTACK;
            m_enemy.Shoot(m_enemy.transform.position + m_enemy.transform.forward);
            m_stateDelay = 2.0f;
         }
      }
   }
}
