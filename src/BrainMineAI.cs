/*
 * Runs a floating mine that chases the player across the room's navigation grid and blows up near
 * them. Each frame Update bobs the geometry and re-plans a path to the player's cell, or to a
 * random usable cell while the player is stealthed. It calls TriggerExplosion once the player is
 * within 3 units. TriggerExplosion stops the mine and starts Blink, which damages the mine's own
 * enemy; that damage arrives in Damage, which runs DoExplosion. m_bTriggered and m_bExploded let
 * the warning and the blast each happen once.
 */
using UnityEngine;
using System.Collections;

public class BrainMineAI : BaseAI
{
   private NavAgent navAgent;
   private int m_iGridIndex;
   private float m_fTimer;
   private Transform trigger;
   private Transform shockwave;
   private Transform geo;
   private bool m_bTriggered;
   private bool m_bExploded;
   private float m_fFloatTimer = 0;

   public override void Awake()
   {
      base.Awake();

      shockwave = transform.FindChild("shockwave");
      geo = transform.FindChild("geo");
      // The trigger child starts hidden; only Blink shows it, as the warning light.
      trigger = transform.FindChild("geo/brainmine_trigger");
      trigger.gameObject.SetActive(false);
   }

   void Start ()
   {
      navAgent = GetComponent<NavAgent>();
      if (navAgent == null)
      {
         navAgent = gameObject.AddComponent<NavAgent>();
      }
   }

   void Update ()
   {
      m_fFloatTimer += Time.deltaTime;
      // Wrapping at 2π keeps the timer from growing, and since sin(6t) repeats every π/3, six
      // whole cycles fit in 2π so the bob has no jump. The geometry stays between 0.8 and 1.2
      // units high.
      if (m_fFloatTimer > Mathf.PI*2)
         m_fFloatTimer -= Mathf.PI*2;
      geo.position = new Vector3(geo.position.x, 1+Mathf.Sin(m_fFloatTimer*6)*.2f, geo.position.z);

      if (m_player.GetHealth() <= 0)
      {
         Disable();
         return;
      }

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

      if (navAgent == null)
      {
         return;
      }

      m_fTimer += Time.deltaTime;

      if ((m_player.transform.position - m_enemy.transform.position).magnitude < 3.0f)
      {
         TriggerExplosion();
      }

      // A path in progress is kept for up to 4 seconds; after that, or once the agent stops being
      // pending, a new target is chosen and the timer restarts.
      if (navAgent.GetStatus() == NavAgent.eStatus.PENDING && m_fTimer < 4.0f)
      {
         return;
      }
      m_fTimer = 0;

      Room room = GameManager.Instance.GetMap().GetCurrentRoom();

      if (!m_player.IsStealth())
         m_iGridIndex = room.GetPlayerNavIndex();
      else
         m_iGridIndex = Random.Range(0, 47);

      // Random.Range with ints excludes the top, so retries pick cells 0 to 46.
      while (!GameManager.Instance.GetMap().navigation.IsUsable(m_iGridIndex))
      {
         m_iGridIndex = Random.Range(0,47);
      }

      //if m_iGridIndex == 0, something failed in the navigation code
      if (m_iGridIndex > 0)
         navAgent.SetDestination(m_iGridIndex, 2.0f + Random.Range(-.25f,.25f));
   }

   void DoExplosion()
   {
      if (m_bExploded)
      {
         return;
      }
      m_bExploded = true;

      //Trigger shockwave graphics.
      if (shockwave)
         shockwave.GetComponent<Shockwave>().Play();

      Collider[] collisions = Physics.OverlapSphere(transform.position, 3.0f); 
      foreach (Collider collider in collisions)
      {
         PlayerPawn pawn = collider.GetComponent<PlayerPawn>();
         if (pawn != null)
         {
            pawn.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
         }
      }
      SoundManager.Instance.Play("Audio/sfxBrainMineExplode");
   }

   void TriggerExplosion()
   {
      if (m_bTriggered)
      {
         return;
      }

      ImpactStop();
      StartCoroutine("Blink");
      m_bTriggered = true;
   }

   IEnumerator Blink()
   {
      // Six passes alternate on and off 0.1 s apart, so the light flashes three times, each with a
      // warning sound, over 0.6 s.
      bool blink = true;
      for (int i = 0; i < 6; i ++)
      {
         trigger.gameObject.SetActive(blink);
         if (blink)
            SoundManager.Instance.Play("Audio/sfxWarningShort");
         blink = !blink;
         yield return new WaitForSeconds(0.1f);
      }

      // Damaging the mine itself after blinking sets off the blast that hurts the player.
      m_enemy.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
   }

   public override void Damage(int amount)
   {
      DoExplosion();
   }

   public override void CollisionEnter(Collision collider)
   {
      base.CollisionEnter(collider);
      if (collider.gameObject.GetComponent<PlayerPawn>() != null)
      {
         collider.gameObject.GetComponent<PlayerPawn>().DoDamage(3, WeaponDamage.eWeaponElement.NONE);
         TriggerExplosion();
      }
   }

   void ImpactStop()
   {
      navAgent.Disable();
      m_enemy.StopMove();
   }
}
