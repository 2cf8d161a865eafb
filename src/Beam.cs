/*
 * Draws a two-point LineRenderer beam that appears after a delay, lasts for a lifetime and then
 * destroys its own GameObject. A Shoot overload stores the endpoints and timings. Update first
 * counts down the delay, then the lifetime. The Transform overload keeps the start pinned to a
 * moving object every frame, and scaleMaterial makes AdjustTextureTiling fit and scroll the
 * texture.
 */
using UnityEngine;

public class Beam : MonoBehaviour 
{
    public bool scaleMaterial = false;
    public float tileScale=1;
    public Vector2 materialOffset=Vector2.zero;

    private Transform m_startTransform;
    private Vector3 m_start;
    private Vector3 m_end;

    private float animDelaySource = 0.05f;
    private float animDelay = 0.05f;

    private float lifeTime=0.3f;
    private float delay=0.35f;
    private LineRenderer m_line;

    // Use this for initialization
    void Awake()
    {
        m_line = GetComponent<LineRenderer>();
        // Stays hidden until the delay in Update runs out, so the line never shows at unset
        // positions.
        m_line.enabled = false;
    }

    public void Shoot(Vector3 start, Vector3 end, float beamDelay, float beamLifetime)
    {
        m_start = start;
        m_end = end;
        lifeTime = beamLifetime;
        delay = beamDelay;
    }

    public void Shoot(Transform start, Vector3 end, float beamDelay, float beamLifetime)
    {
        m_startTransform = start;
        m_start = start.transform.position;
        m_end = end;
        lifeTime = beamLifetime;
        delay = beamDelay;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                m_line.enabled = true;

                if (m_startTransform != null)
                    m_line.SetPosition(0, m_startTransform.position);
                else
                    m_line.SetPosition(0, m_start);

                m_line.SetPosition(1, m_end);

                if (scaleMaterial)
                    AdjustTextureTiling();
            }
        }
        else
        {
            lifeTime -= Time.deltaTime;
            // Destroy takes effect at the end of the frame, so the start position below is still
            // refreshed on the last frame.
            if (lifeTime <= 0)
            {
                Destroy(gameObject);
            }

            if (m_startTransform != null)
            {
                m_line.SetPosition(0, m_startTransform.position);
                if (scaleMaterial)
                    AdjustTextureTiling();
            }
        }
    }

    /// <summary>
    /// Repeats the texture once per tileScale units of length: a 6-unit beam with tileScale 2 gets
    /// an x scale of 3. The offset steps by materialOffset every animDelaySource seconds, and each
    /// axis wraps back into 0 to 1, so 0.95 plus 0.1 becomes 0.05. Update calls this every frame
    /// only for beams tracking a Transform. A fixed-start beam gets one call when it appears, so
    /// only tracking beams keep scrolling.
    /// </summary>
    void AdjustTextureTiling()
    {
        float dist = Vector3.Distance(m_startTransform!=null ? m_startTransform.position:m_start,m_end);
        float tile = dist / tileScale;

        Vector2 scale = m_line.materials[0].mainTextureScale;
        scale.x = tile;
        m_line.materials[0].mainTextureScale = scale;

        if (materialOffset != Vector2.zero)
        {
            animDelay -= Time.deltaTime;
            if (animDelay <= 0)
            {
                animDelay = animDelaySource;
                Vector2 offset = m_line.materials[0].mainTextureOffset + materialOffset;
                if (offset.x > 1)
                    offset.x--;
                if (offset.x < 0)
                    offset.x++;
                if (offset.y > 1)
                    offset.y--;
                if (offset.y < 0)
                    offset.y++;
                m_line.materials[0].mainTextureOffset = offset;
            }
        }
    }
}
