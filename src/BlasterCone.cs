/*
 * Animates a cone-shaped blast from a skinned mesh whose four child bones are moved every frame,
 * so the cone grows in length and width and then shrinks before the object destroys itself. Shoot
 * records the origin, direction, range, angle, delay, lifetime and energy level. 0.05 seconds
 * later it turns on only the matching particle system. Update waits out the delay, reveals the
 * meshes, and then calls UpdateBones every frame until the lifetime ends.
 */
using UnityEngine;

public class BlasterCone : MonoBehaviour
{
    private Transform m_startTransform;
    private Vector3 m_start;
    private Vector3 m_end;
    private Vector3 m_dir;

    private float m_maxDist;
    private float m_angle;
    public float lengthGrowRate = 150;
    public float widthGrowRate = 40;

    private float lifeTime=1.3f;
    private float delay=0.35f;

    public float widthShrinkRate = 15;
    public float lengthShrinkRate = 50;

    public bool particleCone = true;
    public float shrinkTime = 0.25f;
    public ParticleSystem[] particles;

    void Awake()
    {
        SkinnedMeshRenderer[] rends = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].enabled = false;
        }
    }

    int m_energyLevel;
    public void Shoot(Vector3 start, Vector3 dir, float dist, float angle, float beamDelay, float beamLifetime, int energyLevel)
    {
        m_start = start;
        m_end = m_start + dir * dist;
        m_angle = angle;
        m_dir = dir;
        m_maxDist = dist;
        lifeTime = beamLifetime;
        delay = beamDelay;
        m_energyLevel = energyLevel;

        Invoke("TurnOnParticles", 0.05f);
    }

    public void Shoot( Transform start, Vector3 dir, float dist, float angle, float beamDelay, float beamLifetime, int energyLevel)
    {
        m_startTransform = start;
        m_start = start.transform.position;
        m_end = m_start + dir * dist;
        m_angle = angle;
        m_dir = dir;
        m_maxDist = dist;
        lifeTime = beamLifetime;
        delay = beamDelay;
        m_energyLevel = energyLevel;

        Invoke("TurnOnParticles", 0.05f);
    }

    void TurnOnParticles()
    {
        // Activates the particle object whose index equals m_energyLevel and deactivates the rest.
        // An energy level outside the array leaves all of them off, and null slots are skipped.
        for (int i=0; i<particles.Length; i++)
        {
            if( particles[i]!=null )
                particles[i].gameObject.SetActive(i == m_energyLevel);
        }
    }

    /// <summary>
    /// Growth state kept across frames by UpdateBones: how far the start has been pushed forward,
    /// the current length, and the half-width at the end.
    /// </summary>
    float shrink = 0;
    float dist = 0;
    float width = 0;

    void UpdateBones()
    {
        // Length grows at lengthGrowRate per second until it reaches m_maxDist and can overshoot
        // by one frame's step. Once the remaining lifetime drops under shrinkTime, the start is
        // pushed forward at lengthShrinkRate instead.
        if ( dist < m_maxDist && lifeTime>shrinkTime )
        {
            dist += Time.deltaTime * lengthGrowRate;
        }
        else
        {
            if( dist>0 && lifeTime<shrinkTime )
                shrink += Time.deltaTime * lengthShrinkRate;
        }

        Transform StartBone = transform.FindChild("Bone_Start");
        Transform EndBone = transform.FindChild("Bone_Start/Bone_End");
        Transform LeftBone = transform.FindChild("Bone_Start/Bone_End/Bone_Left");
        Transform RightBone = transform.FindChild("Bone_Start/Bone_End/Bone_Right");

        if (m_startTransform != null)
        {
            // A tracking cone takes its direction from the bones' parent each frame, not from the
            // dir given to Shoot. Only this branch applies shrink.
            m_dir = StartBone.transform.parent.forward;
            StartBone.rotation = Quaternion.LookRotation(m_dir);
            StartBone.transform.position = m_startTransform.position + m_dir * shrink;

            m_start = m_startTransform.position;
        }
        else
        {
            StartBone.transform.position = m_start;
        }

        m_end = m_start + m_dir * dist;
        // The end is held at the start bone's height so the cone stays flat.
        m_end.y = StartBone.transform.position.y;
        EndBone.transform.position = m_end;

        Vector3 dir = (m_end-m_start); //overall dir
        float overallDist = dir.magnitude;
        dir.Normalize();

        Vector3 perp = Vector3.Cross(dir, Vector3.up);

        // Half the cone angle sets the allowed half-width at the current length: a 60 degree cone
        // 10 units long allows tan(30°) × 10 ≈ 5.77 to each side.
        float maxWidth = Mathf.Tan(m_angle * 0.5f * Mathf.Deg2Rad ) * overallDist;

        if (width < maxWidth && lifeTime > shrinkTime )
        {
            width += Time.deltaTime * widthGrowRate;
        }
        else
        {
            if( width>0 && lifeTime<shrinkTime )
                width -= Time.deltaTime * widthShrinkRate;
        }

        perp *= width;

        // perp is horizontal and at right angles to the cone, so the side bones sit width units
        // either side of the end, a total span of twice width.
        LeftBone.transform.position = m_end + perp;
        RightBone.transform.position = m_end - perp;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                if (particleCone)
                {
                    SkinnedMeshRenderer[] rends = GetComponentsInChildren<SkinnedMeshRenderer>();
                    for (int i = 0; i < rends.Length; i++)
                    {
                        rends[i].enabled = true;
                    }
                }
                UpdateBones();
            }
        }
        else
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0)
            {
                Destroy(gameObject);
            }

            UpdateBones();
        }
    }
}
