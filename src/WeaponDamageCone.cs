/*
 * Fires a cone-shaped beam that damages everything inside the cone repeatedly for a set time.
 * Shoot spawns a BlasterCone and starts a wind-up delay. When Update sees the delay end, it calls
 * BlastStart and the first DoDamage. DoDamage then reschedules itself every checkInterval until
 * lifeTime runs low, and BlastEnd tears everything down. m_victims holds a per-target cooldown so
 * that one target is not hit on every tick unless the interval allows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponDamageCone : WeaponDamage
{
    public int playerDamage = 0;
    public string WeaponShootSound;
    public string WeaponLoopSound;
    public BlasterCone beamCone = null;
    public eWeaponElement element = eWeaponElement.NONE;

    private Vector3 m_shootVector;
    private Vector3 m_startPos;
    private float lifeTime = 0;
    private float delay = 0;
    private BlasterCone blaster = null;

    private Pawn m_player;
    private Dictionary<Damagable, float> m_victims;
    public float maxDist = 30;
    public int enemyDamage = 1;
    public float coneAngle = 10;
    public float beamLifeTime = 1.3f;
    public float beamDelay = 0.35f;
    private float checkInterval = 0.1f;
    public float beamDamageInterval = 0.1f;

    public int upgradeConeAngle = 10;
    public float upgradeBeamLifeTime = 0.3f;
    public float upgradeMaxDist = 1f;
    public float upgradeDamageMultiplier = 1f;

    /// <summary>
    /// StopShoot is ignored until 0.25 s after each Shoot, so a very short tap still produces a
    /// visible blast.
    /// </summary>
    float m_fMinBlastTime = 0.25f;


    void Awake()
    {
        m_victims = new Dictionary<Damagable, float>();
    }

    public override bool IsShooting()
    {
        // True during both the wind-up and the active beam.
        return delay > 0 || lifeTime > 0;
    }

    public override float RotOverride()
    {
        if (lifeTime > 0)
            return 8f;
        else
            return 10f;
    }

    public override bool ShootOnTouchDown()
    {
        return false;
    }

    public override float SpeedOverride()
    {
        return 4f;
    }

    public override bool CanShoot()
    {
        // The beam can be fired again while it is active, once the wind-up is over, and doing so
        // restarts it.
        return delay <= 0;
    }

    public override void StopShoot()
    {
        // A stop request inside the minimum blast time is discarded, not deferred.
        if (m_fMinBlastTime > 0f)
        {
            return;
        }

        if (blaster != null)
        {
            GameObject.Destroy(blaster.gameObject);
        }
        BlastEnd();
    }

    public override void Shoot(Vector3 shootVector, Vector3 startPos, Vector3 muzzlePos, int energyLevel)
    {
        m_fMinBlastTime = 0.25f;

        // An active beam is torn down first, which also cancels its damage ticks and loop sound.
        if (blaster != null)
        {
            GameObject.Destroy(blaster.gameObject);
            BlastEnd();
        }
        m_player = GetOwner();
        m_shootVector = shootVector;
        m_startPos = muzzlePos;

        delay = beamDelay;
        // Lifetime grows per level, e.g. 1.3 s plus 2 levels times 0.3 gives 1.9 s.
        lifeTime = beamLifeTime + (energyLevel * upgradeBeamLifeTime);
        startPos.y = 1;
        // base.Shoot has to run before the beam setup below, because it sets m_energyLevel, which
        // scales range and angle.
        base.Shoot(shootVector, startPos, muzzlePos, energyLevel);

        BlasterCone beam = (BlasterCone)Instantiate(beamCone);
        beam.transform.parent = transform;
        beam.gameObject.name = "Cone Beam";

        Transform Muzzle = transform.FindChild("Muzzle");
        if (Muzzle)
        {
            // With the defaults at level 2, range is 30 + 2 × 1 = 32 and cone angle is 10 + 2 × 10
            // = 30 degrees.
            beam.Shoot(Muzzle, -shootVector, maxDist + (m_energyLevel * upgradeMaxDist), coneAngle + (m_energyLevel * upgradeConeAngle), beamDelay, lifeTime, energyLevel);
        }
        else
        {
            beam.transform.parent = transform;
            beam.Shoot(muzzlePos, -shootVector, maxDist + (m_energyLevel * upgradeMaxDist), coneAngle + (m_energyLevel * upgradeConeAngle), beamDelay, lifeTime, energyLevel);
        }

        blaster = beam;

    }

    void Update()
    {
        // lifeTime starts counting down only after the wind-up has ended.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                // The first damage tick happens on the frame the wind-up ends, and DoDamage
                // schedules the rest.
                BlastStart();
                DoDamage();
            }
        }
        else
        {
            lifeTime -= Time.deltaTime;
        }

        if (m_fMinBlastTime > 0f)
        {
            m_fMinBlastTime -= Time.deltaTime;
        }
    }

    void BlastStart()
    {
        // Clearing the victims map gives every target a fresh cooldown for this blast, and
        // cancelling DoDamage drops any leftover tick.
        m_victims.Clear();
        CancelInvoke("DoDamage");
        blaster.transform.rotation = transform.rotation;

        if (WeaponShootSound != string.Empty)
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play(WeaponShootSound, 0.8f + (m_energyLevel * 0.2f));
            if (m_energyLevel > 0)
            {
                // The extra level sound only plays when a shoot sound is set.
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxEnergyLevelShoot", 0.8f + (m_energyLevel * 0.15f));
            }
        }

        if (WeaponLoopSound != string.Empty)
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop(WeaponLoopSound);
        }
    }

    void BlastEnd()
    {
        CancelInvoke("DoDamage");
        if (WeaponLoopSound != string.Empty)
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop(WeaponLoopSound);
        }

        if(blaster != null)
        {
            GameObject.Destroy(blaster.gameObject);
        }
        // Zeroing both timers makes IsShooting false and CanShoot true again.
        lifeTime = 0;
        delay = 0;
        blaster = null;
    }

    void DoDamage()
    {
        Vector3 pos = m_startPos;
        Transform Muzzle = transform.FindChild("Muzzle");
        if(Muzzle)
        {
            pos = Muzzle.transform.position;
            // Origin and direction are read again on each tick, so the cone follows the owner's
            // current rotation. Without a Muzzle child, the direction stays as it was at Shoot
            // time.
            m_shootVector = -m_player.GetRotation();
        }
        else
        {
            pos = m_startPos;
        }

        Damagable[] enemies = FindObjectsOfType<Damagable>();

        foreach (Damagable enemy in enemies)
        {
            // Skips targets whose cooldown from an earlier tick has not reached zero yet.
            if (m_victims.ContainsKey(enemy) && m_victims[enemy] > 0)
            {
                continue;
            }

            Vector3 pos2 = enemy.transform.position;
            // Flattening to the origin's height makes the range and angle tests horizontal.
            pos2.y = pos.y;
            Vector3 dir = pos2 - pos;
            float dist = dir.magnitude;
            if (dist > maxDist + (m_energyLevel * upgradeMaxDist))
                continue;
            dir.Normalize();
            // With the default 10 degree cone the half angle is 5 degrees, so lookDot must exceed
            // about 0.996.
            float cosHalfAngle = Mathf.Cos(Mathf.Deg2Rad * (coneAngle + (m_energyLevel * upgradeConeAngle)) * 0.5f);
            float lookDot = Vector3.Dot(-m_shootVector, dir);
            if (lookDot > 0)
            {
                // Targets in front of the beam and closer than 1 unit are hit whatever the angle.
                if (lookDot > cosHalfAngle || dist < 1)
                {
                    Enemy myEnemy = enemy.GetComponent<Enemy>();
                    PlayerPawn playerPawn = enemy.GetComponent<PlayerPawn>();

                    // Enemy is checked first, then PlayerPawn, then any other Damagable. The
                    // player's damage uses playerDamage and ignores playerDamageMultiplier. For
                    // example, enemyDamage 1 with multiplier 1.5 truncates to 1, and level 2 adds
                    // 2, for 3 in total.
                    if (myEnemy != null)
                    {
                        if (m_victims.ContainsKey(enemy))
                        {
                            m_victims[enemy] = beamDamageInterval;
                        }
                        else
                        {
                            m_victims.Add(enemy, beamDamageInterval);
                        }
                        myEnemy.DoDamage((int)(enemyDamage * playerDamageMultiplier) + (int)(m_energyLevel * upgradeDamageMultiplier), element);
                    }
                    else if (playerPawn != null)
                    {
                        if (m_victims.ContainsKey(enemy))
                        {
                            m_victims[enemy] = beamDamageInterval;
                        }
                        else
                        {
                            m_victims.Add(enemy, beamDamageInterval);
                        }
                        playerPawn.DoDamage(playerDamage + (int)(m_energyLevel * upgradeDamageMultiplier), element);
                    }
                    else
                    {
                        if (m_victims.ContainsKey(enemy))
                        {
                            m_victims[enemy] = beamDamageInterval;
                        }
                        else
                        {
                            m_victims.Add(enemy, beamDamageInterval);
                        }
                        enemy.DoDamage((int)(enemyDamage * playerDamageMultiplier) + (int)(m_energyLevel * upgradeDamageMultiplier), element);
                    }
                }
            }
        }

        // Ticks continue only while more than one interval of lifetime remains. Otherwise the beam
        // ends on this tick.
        if (lifeTime > checkInterval)
        {
            Invoke("DoDamage", checkInterval);
        }
        else
        {
            BlastEnd();
        }

        // The cooldowns drop after hits are recorded, so a beamDamageInterval of 0.1 with a 0.1
        // check lets a target be hit every tick, while 0.3 gives every third tick. Copying the
        // keys lets the loop write values without breaking the enumeration, and destroyed targets
        // compare equal to null and are skipped.
        List<Damagable> victims = new List<Damagable>(m_victims.Keys);
        foreach (Damagable enemy in victims)
        {
            if (enemy != null)
            {
                m_victims[enemy] -= checkInterval;
            }
        }
    }
}
