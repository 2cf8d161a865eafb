/*
 * A destructible blocker that stands on one navigation cell and reacts only to the weapon element
 * matching its own: electricity for ROBOT, fire for SEWER, water for FIRE. Configure records the
 * cell, and Activate lets IsDamagable report true. A matching DoDamage calls Explode, which
 * reopens the cell for pathing and hides the object in place.
 */
using UnityEngine;

public class Obstacle : WorldObject {

    #region Member

    public Pawn.ePawnElement m_element;

    /// <summary>
    /// Defaults to (0, 0), so Configure must run before the obstacle can explode; otherwise cell 0
    /// is the one marked usable.
    /// </summary>
    Vector2 m_grid;
    public ParticleSystem explosionEmitter;
    bool m_bExploded;
    bool m_bActive;

    #endregion

    #region Methods

    public void Configure( Vector2 grid ) {
        m_grid = grid;
    }

    public void Activate()
    {
        m_bActive = true;
    }
    
    /// <summary>
    /// The damage amount is ignored and m_bActive is not checked here, so any matching element
    /// explodes the obstacle.
    /// </summary>
    public override void DoDamage(int amount, WeaponDamage.eWeaponElement element) {
        if( element == WeaponDamage.eWeaponElement.ELECTRICITY && m_element == Pawn.ePawnElement.ROBOT ) {
            Explode();
        } else if( element == WeaponDamage.eWeaponElement.FIRE && m_element == Pawn.ePawnElement.SEWER ) {
        Explode();
    } else if( element == WeaponDamage.eWeaponElement.WATER && m_element == Pawn.ePawnElement.FIRE ) {
        Explode();
    }
    }
    
    public override bool IsDamagable (WeaponDamage.eWeaponElement element)
    {
        if( ! m_bActive )
        return false;

        if( element == WeaponDamage.eWeaponElement.ELECTRICITY && m_element == Pawn.ePawnElement.ROBOT ) {
            return true;
        } else if( element == WeaponDamage.eWeaponElement.FIRE && m_element == Pawn.ePawnElement.SEWER ) {
            return true;
        } else if( element == WeaponDamage.eWeaponElement.WATER && m_element == Pawn.ePawnElement.FIRE ) {
            return true;
        }
            return false;
    }
    
    void Explode() {
        // Hits after the first explosion do nothing.
        if( m_bExploded )
            return;

        m_bExploded = true;
        // Unblock the grid for pathing
        NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.SetUsable( m_grid, true );

        if( GetComponent<Collider>() ) {
            GetComponent<Collider>().enabled = false;
        }

        foreach( ParticleSystem particle in GetComponentsInChildren<ParticleSystem>() ) {
            particle.Stop();
            particle.gameObject.SetActive(false);   // This will kill any in flight particles immediately
        }

        foreach( MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>() ) {
            renderer.enabled = false;
        }

        // The explosion sound plays only when an emitter is assigned. The obstacle's own object
        // stays in the scene with its collider and meshes off.
        if( explosionEmitter ) {
            ParticleSystem newEmitter = Instantiate( explosionEmitter ) as ParticleSystem;
            newEmitter.transform.position = gameObject.transform.position;
            newEmitter.Play();

            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxObstacleExplosion", 1.0f);
        }
    }
    #endregion

}
