/*
 * A dropped bomb plays a sound on spawn and counts down its fuse. It warns near the end, then
 * explodes, damaging every Enemy found on colliders within damageRadius, and removes itself
 * shortly after.
 */
using UnityEngine;

public class Bomb : Item
{
    public float fuseTime = 2f;
    public float warningTime = 0.5f;
    public float damageRadius = 3f;
    public int damageAmount = 2;
    public Material blinkingLight;
    public Animator blinkAnim;

    private Transform m_explosion;
    private Transform m_shockwave;
    private float m_fLifeTime;
    private bool m_bDidWarning;

    void Awake()
    {
        TutorialManager.BombUsed();

        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBombDrop");

        m_explosion = transform.FindChild("emitter");
        m_shockwave = transform.FindChild("shockwave");
        m_fLifeTime = fuseTime;
    }

	// Update is called once per frame
	void Update ()
    {
        // The countdown runs only while time remains, so Blowup fires exactly once, on the frame
        // the fuse crosses zero.
        if (m_fLifeTime > 0)
        {
            m_fLifeTime-=Time.deltaTime;
            if (m_fLifeTime <= 0)
            {
                Blowup();
            }
        }

        // With the defaults of 2 and 0.5 seconds, the warning starts 1.5 seconds after the drop.
        // The flag keeps it from repeating, including after the explosion.
        if (m_fLifeTime<warningTime && !m_bDidWarning)
        {
            m_bDidWarning = true;
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWarning");
            blinkAnim.SetTrigger("Warning");
       }
	}

    void Blowup()
    {
        if (m_explosion)
        {
            m_explosion.GetComponent<ParticleSystem>().Play();
        }

        if (m_shockwave)
        {
            m_shockwave.GetComponent<Shockwave>().Play();
        }
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Weapons/sfxExplosion");

        Collider[] colliders = Physics.OverlapSphere(transform.position, damageRadius);
        foreach( var c in colliders )
        {
            Enemy e = c.GetComponent<Enemy>();
            if (e != null)
            {
                e.DoDamage(damageAmount, WeaponDamage.eWeaponElement.NONE);
            }
        }

        // Only the meshes are hidden, because destroying the object now would also remove the
        // explosion and shockwave children while they play. Cleanup destroys it 0.6 seconds later.
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (var m in meshes)
        {
            m.enabled = false;
        }

        Invoke("Cleanup", 0.6f);
    }

    private void Cleanup()
    {
        Destroy(gameObject);
    }  
}
