/*
 * Keeps a player weapon's energy state (maximum, level, current charge) in PlayerPrefs under keys
 * built from GetName(), and mirrors it to the HUD. Configure runs first: it reads the saved values
 * over those set by the base class, pushes them to the HUD and input, and logs the weapon to the
 * award tracker. Shoot, AddEnergy and AddMaxEnergy each run the base behaviour, then write the
 * changed values back and refresh the HUD. All three rely on Configure having set up the base
 * state first.
 */
using UnityEngine;

public class PlayerWeapon : Weapon 
{
	
	public Pickup.ePickupType WeaponPickup;
	public string NewWeaponSound;
	
	public int energyPerShot1 = 1;
	public int energyPerShot2 = 1;
	
	
	public override void Configure(Pawn owner)
	{
		base.Configure(owner);
		
		int iMaxEnergy = PlayerPrefs.GetInt(GetName()+"_max");
		if(iMaxEnergy != 0) m_maxEnergyLevel = iMaxEnergy;
			
		int iEnergyLevel = PlayerPrefs.GetInt(GetName()+"_level");
		if(iEnergyLevel != 0) m_energyLevel = iEnergyLevel;
		
		int iCurrentEnergy = PlayerPrefs.GetInt(GetName()+"_energy");
		if(iCurrentEnergy != 0) m_currentEnergy = iCurrentEnergy;
		
		NUSingletonMonoBehaviour<HUD>.Instance.ConvertAndSetEnergy(m_energyLevel, m_currentEnergy);
		NUSingletonMonoBehaviour<HUD>.Instance.SetWeaponMaxEnergy(m_maxEnergyLevel, false);
		
		// Whether a shot fires on touch down comes from the weapon's damage profile, so the input
		// setting follows the equipped weapon.
		NUSingletonMonoBehaviour<PlayerInput>.Instance.shootOnTouchDown = m_weaponDamage.ShootOnTouchDown();
		
		NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent(GetName().ToUpper());
	}
	
	public override void Shoot (Vector3 shootPos)
	{
		base.Shoot (shootPos);		
		
		TutorialManager.ShootOccurred();
			
		// Level 0 drains nothing and saves nothing. Levels above 2 match neither branch, so their
		// shots cost no energy. Example: level 2, energy 3, energyPerShot2 = 5 gives -2, so the
		// level drops to 1 and energy refills to 100.
		if(m_energyLevel > 0){
			if(m_energyLevel == 1) { m_currentEnergy -= energyPerShot1; }
			if(m_energyLevel == 2) { m_currentEnergy -= energyPerShot2; }

			if(m_currentEnergy <= 0f){
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxEnergyLevelDown");
				m_energyLevel = Mathf.Max(m_energyLevel-1,0);
				m_currentEnergy = 100f;
				PlayerPrefs.SetInt(GetName()+"_level",m_energyLevel);
			}
			
			// The value is truncated to int when stored, so a fractional charge is lost on reload.
			PlayerPrefs.SetInt(GetName()+"_energy",(int)m_currentEnergy);
		}
		
		NUSingletonMonoBehaviour<HUD>.Instance.ConvertAndSetEnergy(m_energyLevel, m_currentEnergy);
	}
	
	public override void AddEnergy(int energy)
	{
		base.AddEnergy (energy);

		NUSingletonMonoBehaviour<HUD>.Instance.ConvertAndSetEnergy(m_energyLevel, m_currentEnergy);
		
		PlayerPrefs.SetInt(GetName()+"_energy",(int)m_currentEnergy);
		PlayerPrefs.SetInt(GetName()+"_level",m_energyLevel);
	}
	
	public override void AddMaxEnergy(int level)
	{
		base.AddMaxEnergy (level);
		
		PlayerPrefs.SetInt(GetName()+"_level",m_energyLevel);
		PlayerPrefs.SetInt(GetName()+"_max",m_maxEnergyLevel);
		PlayerPrefs.SetInt(GetName()+"_energy",(int)m_currentEnergy);
		
		NUSingletonMonoBehaviour<HUD>.Instance.ConvertAndSetEnergy(m_energyLevel, m_currentEnergy);		
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxEnergyLevelUp");
	}

	public void DropPickup()
	{
		// The pickup is placed at the weapon and has CanSuckUp(false) set, so it is not drawn
		// straight back to the player.
		Pickup pickup = Pickup.Create(WeaponPickup);
		
		if(pickup) {
			pickup.transform.position = transform.position;
			pickup.CanSuckUp(false);
		}
	}
}
