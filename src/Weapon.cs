/*
 * A weapon item that holds the firing owner, an energy charge and energy levels, and passes all
 * firing behaviour to a WeaponDamage component on the same object. Configure must be called before
 * Shoot, since Shoot does nothing without an owner, and Configure also finds the optional "Muzzle"
 * child. Energy fills up to 100 and carries over into levels up to m_maxEnergyLevel. The current
 * level is passed into every shot and scales its sound and damage.
 */
using UnityEngine;

public class Weapon : Item
{

    public enum eWeapon
    {
        WEAPON_RAGIFIER = 6,
        WEAPON_ELECTRICBEAM,
        WEAPON_ELECTRICSHOOTER,
        WEAPON_FIREBLASTER,
        WEAPON_FIREMEGAZOOKA,
        WEAPON_MEATBALL,
        WEAPON_MEGAZOOKA,
        WEAPON_PLASMABEAM,
        WEAPON_PLASMABLASTER,
        WEAPON_WATERBEAM,
        WEAPON_WATERBLASTER

    }

    public enum eWeaponAnimType
    {
        Default,
        Megazooka
    }

    public string shootSound;
    public eWeaponAnimType weaponAnimType = eWeaponAnimType.Default;

    protected Transform m_muzzle;
    protected Pawn m_owner = null;
    protected float m_currentEnergy = 100f;
    protected int m_energyLevel = 0;
    protected int m_maxEnergyLevel = 0;
    protected WeaponDamage m_weaponDamage;

    /// <summary>
    /// Without a WeaponDamage component, every call passed to m_weaponDamage (CanShoot, Shoot,
    /// StopShoot and so on) would throw NullReferenceException.
    /// </summary>
    protected virtual void Awake()
    {
        m_weaponDamage = GetComponent<WeaponDamage>();
        if (m_weaponDamage == null)
        {
            Debug.LogError("Weapons MUST have a weapon damage component.  " + gameObject.name);
        }
    }

    public Pawn GetOwner()
    {
        return m_owner;
    }

    public virtual void AddEnergy(int energy)
    {
        // Only one level is gained per call, and the overflow carries over. For example, with
        // energy 90, level 0 and max 1, adding 30 gives energy 20 and level 1. At the top level,
        // energy is capped at 100 instead.
        if(m_currentEnergy + energy >= 100 && m_energyLevel < m_maxEnergyLevel)
        {
            m_currentEnergy = (m_currentEnergy + energy) - 100;
            m_energyLevel++;
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxEnergyLevelUp");
        }
        else
        {
            m_currentEnergy = Mathf.Min(100, m_currentEnergy + energy);
        }
    }

    /// <summary>
    /// Raising the maximum also refills the weapon completely, to the new top level with full
    /// energy. It logs a CHARGE_LEVEL_ event with the new maximum and updates the HUD.
    /// </summary>
    public virtual void AddMaxEnergy(int level)
    {
        m_maxEnergyLevel += level;
        m_energyLevel = m_maxEnergyLevel;
        m_currentEnergy = 100;
        NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("CHARGE_LEVEL_" + m_maxEnergyLevel);
        NUSingletonMonoBehaviour<HUD>.Instance.SetWeaponMaxEnergy(m_maxEnergyLevel, true);
    }

    public int GetEnergyLevel()
    {
        return m_energyLevel;
    }
    public int GetMaxEnergyLevel()
    {
        return m_maxEnergyLevel;
    }

    public float GetEnergy()
    {
        return m_currentEnergy;
    }

    public bool CanAddEnergy()
    {
        // False only when energy is full and the weapon is already at its top level.
        return m_currentEnergy < 100 || m_energyLevel < m_maxEnergyLevel;
    }

    public bool CanAddEnergyLevel()
    {
        // Callers use this to keep the maximum level below 3.
        return m_maxEnergyLevel < 2;
    }

    public virtual void Configure(Pawn owner)
    {
        m_owner = owner;
        m_muzzle = transform.FindChild("Muzzle");
    }

    public bool CanShoot()
    {
        return m_weaponDamage.CanShoot();
    }

    public bool IsAiming()
    {
        return m_weaponDamage.IsAiming();
    }

    public bool IsShooting()
    {
        return m_weaponDamage.IsShooting();
    }

    public virtual void Shoot(Vector3 shootPos)
    {
        // Shots are ignored until Configure has set an owner.
        if (m_owner == null) return;

        if (shootSound != string.Empty)
        {
            // The second argument is 0.7 to 0.8 plus 0.2 per energy level, so level 2 gives 1.1 to
            // 1.2.
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play(shootSound, Random.Range(0f, 0.1f) + 0.7f + (m_energyLevel * 0.2f));
        }

        // The vector points from shootPos back toward the owner. The damage components negate it
        // to fire toward shootPos.
        Vector3 shootVector = m_owner.gameObject.transform.position - shootPos;
        shootVector.Normalize();
        Vector3 startPos = m_owner.transform.position;
        Vector3 muzzlePos = startPos;
        // Without a Muzzle child, the muzzle position falls back to the owner's position.
        if (m_muzzle != null)
        {
            muzzlePos = m_muzzle.position;
        }
        m_weaponDamage.Shoot(shootVector, startPos, muzzlePos, m_energyLevel);
    }



    public void StopShoot()
    {
        m_weaponDamage.StopShoot();
    }

    public float RotOverride()
    {
        return m_weaponDamage.RotOverride();
    }

    public float SpeedOverride()
    {
        return m_weaponDamage.SpeedOverride();
    }

    void OnDestroy()
    {
        // The damage component is a separate component, so it is destroyed explicitly along with
        // the weapon.
        Destroy(m_weaponDamage);
    }
}
