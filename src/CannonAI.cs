/*
 * Runs a stationary turret that tracks the player and fires on a fixed cycle, hiding its meshes
 * and projectors when its health reaches zero.
 */
using UnityEngine;

public class CannonAI : BaseAI
{
	public Weapon weaponTemplate;

	public string WeaponBone = "Character1_RightHandMount";
	private float m_fInitialDelay = 1.5f;
	private float m_fDelay = 0;
	private float m_fShootDelay = 1.0f;
	private bool m_bShoot;

	public override void Awake()
   {
      base.Awake();
   	m_enemy.AttachWeapon((Weapon)Instantiate(weaponTemplate), WeaponBone);
	}

	public void SetDelay(float d)
	{
		m_fDelay = d;
	}

   void Update ()
   {
      if (!m_bEnabled)
      {
         return;
      }

      if (m_bDoingIntro)
      {
         return;
      }

		if (m_player.GetHealth() <= 0)
		{
			Disable();
			return;
		}
		if (m_fInitialDelay > 0)
		{
			m_fInitialDelay -= Time.deltaTime;
		}
		// m_fDelay freezes everything below, so the shot countdown pauses too; SetDelay lets other
		// code add such a freeze.
		if (m_fDelay > 0)
		{
			m_fDelay -= Time.deltaTime;
			return;
		}
		m_fShootDelay -= Time.deltaTime;
		// Cycle: when the countdown ends the turret freezes 1 s, fires on its next active frame
		// and freezes 1 s more. It then tracks the player until 4 s of unfrozen countdown elapse.
		if (m_fShootDelay <= 0)
		{
			m_bShoot = true;
			m_fDelay = 1;
			m_fShootDelay = 4.0f;
		}
		else
		{
			if (m_bShoot)
			{
				m_enemy.Shoot(m_enemy.transform.position + m_enemy.transform.forward);
				m_fDelay = 1;
				m_bShoot = false;
			}
			else
			{
				m_enemy.RotateTo(m_player.transform.position);
			}
		}
	}

   override public void Damage(int amount)
   {
      if (m_enemy.GetHealth() <= 0)
      {
         foreach (MeshRenderer r in m_enemy.gameObject.GetComponentsInChildren<MeshRenderer>())
            r.enabled = false;
         foreach (Projector p in m_enemy.gameObject.GetComponentsInChildren<Projector>())
            p.enabled = false;
      }
   }
}
