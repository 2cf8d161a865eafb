/*
 * The base firing behaviour used by Weapon. It has no-op defaults that subclasses override, and it
 * records per-shot state in Shoot. Subclasses call base.Shoot to capture the energy level and the
 * player's damage multiplier before they use them. It also provides muzzle flash helpers that hide
 * the flash again through a delayed StopMuzzleFlash call.
 */
using UnityEngine;

public class WeaponDamage : MonoBehaviour
{
    public enum eWeaponElement
    {
        NONE,
        WATER,
        ELECTRICITY,
        FIRE
    }

    public GameObject muzzleFlash;

    protected float playerDamageMultiplier = 1f;
    protected int m_energyLevel = 0;

    /// <summary>
    /// Stores the level and reads the player's current multiplier on each shot, so a later change
    /// in the multiplier affects later shots only.
    /// </summary>
    public virtual void Shoot(Vector3 shootVector, Vector3 startPos, Vector3 muzzlePos, int energyLevel)
    {
        m_energyLevel = energyLevel;
        playerDamageMultiplier = Globals.GetPlayer().GetDamageMultiplier();
    }
    public virtual void StopShoot()
    {

    }
    public virtual bool ShootOnTouchDown()
    {
        return false;
    }

    /// <summary>
    /// The base returns -1 for both overrides, and the cone subclass returns positive values.
    /// </summary>
    public virtual float SpeedOverride()
    {
        return -1f;
    }

    public virtual float RotOverride()
    {
        return -1f;
    }

    public virtual bool CanShoot()
    {
        return true;
    }

    public virtual bool IsShooting()
    {
        return false;
    }

    public virtual bool IsAiming()
    {
        return false;
    }

    /// <summary>
    /// Routes teardown through the subclass's StopShoot.
    /// </summary>
    void OnDestroy()
    {
        StopShoot();
    }

    /// <summary>
    /// Requires a Weapon on the same game object, otherwise GetComponent returns null and the call
    /// throws.
    /// </summary>
    protected Pawn GetOwner()
    {
        return gameObject.GetComponent<Weapon>().GetOwner();
    }

    public void ShowMuzzleFlash(bool state)
    {
        if (muzzleFlash != null)
        {
            muzzleFlash.SetActive(state);
            // The stop is scheduled even when state is false, and earlier scheduled stops are not
            // cancelled.
            Invoke("StopMuzzleFlash", 0.5f);
        }
    }

    public void ShowMuzzleFlash(float lifetime)
    {
        if (muzzleFlash != null)
        {
            // Cancelling first keeps a stop scheduled by an earlier shot from hiding this flash
            // early. The muzzle flash must also carry an Animator, whose "Shoot" state is
            // restarted from frame 0.
            CancelInvoke("StopMuzzleFlash");
            muzzleFlash.SetActive(true);
            Animator anim = muzzleFlash.GetComponent<Animator>();
            anim.Play("Shoot", 0, 0f);
            Invoke("StopMuzzleFlash", lifetime);
        }
    }

    void StopMuzzleFlash()
    {
        if (muzzleFlash != null)
        {
            muzzleFlash.SetActive(false);
        }
    }
}
