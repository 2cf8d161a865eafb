/*
 * A hitscan weapon that casts a single ray when it fires, damages the first suitable object hit
 * and shows a beam and hit effect for a short time. Shoot does all damage at once, picks a beam
 * prefab by energy level and places the hit emitter where the beam ends. Update counts the delay
 * and then the lifetime down, and removes the emitter when the lifetime runs out. The beam and
 * emitter from the previous shot are destroyed when a new shot starts.
 */
using UnityEngine;

public class WeaponDamageInstant : WeaponDamage
{
    public int playerDamage = 0;

    public Beam beam = null;
    public Beam beamLv2 = null;
    public Beam beamLv3 = null;

    public string WeaponHitSound;
    public ParticleSystem HitEmitter = null;
    public eWeaponElement element = eWeaponElement.NONE;


    private Beam beamInstance = null;
    private ParticleSystem HitEmitterInstance = null;
    private float delay = 0;
    private float lifetime = 0;

    public float maxDist = 30;
    public int enemyDamage = 1;
    public float beamDelay = 0.1f;
    public float beamLifetime = 0.2f;

    public float upgradeDamageMultiplier = 1f;

    public override bool IsAiming()
    {
        // Aiming covers both the delay and the visible lifetime of the beam.
        return delay > 0 || lifetime > 0;
    }

    public override bool CanShoot()
    {
        return delay <= 0;
    }

    public override void Shoot(Vector3 shootVector, Vector3 startPos, Vector3 muzzlePos, int energyLevel)
    {
        // Destroying the previous beam and emitter keeps only one of each per weapon.
        if (beamInstance != null)
        {
            GameObject.Destroy(beamInstance.gameObject);
        }
        if (HitEmitterInstance != null)
        {
            GameObject.Destroy(HitEmitterInstance.gameObject);
        }

        startPos.y = 1;
        base.Shoot(shootVector, startPos, muzzlePos, energyLevel);
        delay = beamDelay;
        lifetime = beamLifetime;

        // The flash stays on for the beam's lifetime, 0.2 s by default.
        ShowMuzzleFlash(lifetime);

        RaycastHit hit;
        // Chests and obstacles are always hit; enemies are added when enemies can be damaged, the
        // player when the player can.
        LayerMask layerMask = (1 << Globals.LAYER_CHEST) | (1 << Globals.LAYER_OBSTACLE);

        if (enemyDamage > 0)
        {
            layerMask = layerMask | (1 << Globals.LAYER_ENEMY);
        }

        if (playerDamage > 0)
        {
            layerMask = layerMask | (1 << Globals.LAYER_PLAYER);
        }


        // The ray starts at height 1 and uses the base maxDist, which energy level does not
        // extend. When nothing is hit, hit.collider stays null.
        Physics.Raycast(startPos, -shootVector, out hit, maxDist, layerMask);

        Pawn pawn = null;
        // Only objects with a Damagable component take damage. Walls on the obstacle layer still
        // stop the ray.
        if (hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject.GetComponent<Damagable>())
        {
            pawn = hit.collider.gameObject.GetComponent<Pawn>();

            if (pawn != null && pawn.IsEnemy())
            {
                if (WeaponHitSound != string.Empty)
                {
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play(WeaponHitSound);
                }
                // Damage is the multiplied base damage truncated, plus the truncated level bonus.
                // For example, 1 × 1.5 gives 1, and level 2 with upgrade 1 adds 2, for 3 in total.
                pawn.DoDamage((int)(enemyDamage * playerDamageMultiplier) + (int)(energyLevel * upgradeDamageMultiplier), element);
            }
            else if (pawn != null && pawn.IsPlayer())
            {
                if (WeaponHitSound != string.Empty)
                {
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play(WeaponHitSound);
                }
                // Pawns that are neither enemy nor player fall through to the plain Damagable
                // branch below.
                pawn.DoDamage((int)(playerDamage * playerDamageMultiplier) + (int)(energyLevel * upgradeDamageMultiplier), element);
            }
            else
            {
                if (WeaponHitSound != string.Empty)
                {
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play(WeaponHitSound);
                }
                Damagable victim = hit.collider.gameObject.GetComponent<Damagable>();
                victim.DoDamage((int)(enemyDamage * playerDamageMultiplier) + (int)(energyLevel * upgradeDamageMultiplier), element);
            }
        }

        // The highest prefab that is set and allowed by the level is used. For example, level 2
        // with no beamLv3 but a beamLv2 uses beamLv2, and level 0 always uses beam.
        if (beamLv3 != null && energyLevel >= 2)
        {
            beamInstance = (Beam)Instantiate(beamLv3);
        }
        else if (beamLv2 != null && energyLevel >= 1)
        {
            beamInstance = (Beam)Instantiate(beamLv2);
        }
        else
        {
            beamInstance = (Beam)Instantiate(beam);
        }
        beamInstance.transform.parent = transform;

        Vector3 endPos;
        if (hit.collider && hit.collider.gameObject)
        {
            // The distance is measured to the hit object's position, not to the hit point, and is
            // then laid along the shot direction.
            float distance = (startPos - hit.collider.gameObject.transform.position).magnitude;
            endPos = startPos - shootVector * distance;
        }
        else
        {
            // On a miss, the beam runs the full maxDist.
            endPos = startPos - (shootVector * maxDist);
        }
        endPos.y = startPos.y;

        //add instant particle system
        if (HitEmitter != null)
        {
            HitEmitterInstance = (ParticleSystem)Instantiate(HitEmitter);
            HitEmitterInstance.transform.position = endPos;
            HitEmitterInstance.Play();
        }

        Transform Muzzle = transform.FindChild("Muzzle");
        if (Muzzle)
        {
            beamInstance.Shoot(Muzzle, endPos, beamDelay, beamLifetime);
        }
        else
        {
            beamInstance.transform.parent = transform;
            beamInstance.Shoot(muzzlePos, endPos, beamDelay, beamLifetime);
        }
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
        else if (lifetime > 0)
        {
            lifetime -= Time.deltaTime;
            if (lifetime <= 0)
            {
                // When the lifetime ends, the beam reference is cleared and only the hit emitter
                // is destroyed here.
                beamInstance = null;
                if (HitEmitterInstance != null)
                {
                    GameObject.Destroy(HitEmitterInstance.gameObject);
                }
                HitEmitterInstance = null;
            }
        }
    }
}
