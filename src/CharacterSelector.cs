/*
 * Drives a direction indicator made of three children that Awake finds by name: a highlight, a
 * stretchable segment and a head. PointTo turns the object toward a location and moves the head
 * there. In MOMENTUM style it also stretches the segment and its texture tiling to match the
 * distance. SetActive fades the parts out or turns them on, and shows the head only in SEGMENT
 * style. Awake must run before any other call, because it fills the child references.
 */
using UnityEngine;

public class CharacterSelector : MonoBehaviour
{
	private const float VISUAL_MOMENTUM_SCALE = 3.0f;
	
	private bool m_bActive;
	
	private GameObject m_VectorSegment;
	private GameObject m_CharacterHighlight;
	private GameObject m_VectorHead;
	private PlayerPawn.eMoveStyle m_MovementStyle = PlayerPawn.eMoveStyle.MOMENTUM;
	
	private bool m_bMoving;
	
	void Awake()
	{
		Transform vectorSegment = transform.FindChild("VectorSegment");
		m_VectorSegment = vectorSegment.gameObject;
		
		Transform vectorHead = transform.FindChild("VectorHead");
		m_VectorHead = vectorHead.gameObject;
		
		Transform characterHighlight = transform.FindChild("CharacterHighlight");
		m_CharacterHighlight = characterHighlight.gameObject;
	}
	
	
	public void Disable()
	{
		SetActive( false );
	}
	
	public bool IsActive()
	{
		return m_bActive;
	}
	
	public void Enable()
	{
		SetActive( true );
	}
	
	
	public void Moving( bool moving )
	{
		m_bMoving = moving;
	}
	
	
	public void PointTo (Vector3 loc)
	{
		// Find up vector for the Highlight object.
		Vector3 dir = transform.position - loc;
		float mag = dir.magnitude;
		// Worked through for MOMENTUM: a distance of 10 gives 5, times 3 is 15, and the cap lowers
		// it to 12.
		float colliderHeight = mag*0.5f;
		transform.LookAt( loc );
		
		if( m_MovementStyle == PlayerPawn.eMoveStyle.MOMENTUM )
		{
			Vector3 newScale = m_VectorSegment.transform.localScale;
			colliderHeight *= VISUAL_MOMENTUM_SCALE;
			colliderHeight = Mathf.Min( 12.0f, colliderHeight );
			
			// Stop the visual bit when the character stops moving.
			if( !m_bMoving )
			{
				newScale.z = 0.0f;
			}
			else
			{
				newScale.z = colliderHeight;
			}
		
			m_VectorSegment.transform.localScale = newScale;
			AdjustSegmentTextureCoords( newScale );
		}
		// Move the Head to the touch location
		m_VectorHead.transform.position = loc;
	}
	
	void AdjustSegmentTextureCoords( Vector3 scale )
	{
		Vector2 texScale = m_VectorSegment.renderer.material.mainTextureScale;
		// The texture's vertical tiling follows the segment length, so the texture repeats along
		// the segment instead of stretching.
		texScale.y = scale.z;
		m_VectorSegment.renderer.material.mainTextureScale = texScale;
	}
	
	public void SetMovementStyle (PlayerPawn.eMoveStyle style)
	{
		m_MovementStyle = style;
	}

	
	public void SetActive( bool active )
	{
		m_bActive = active;
		if( !active )
		{
			// On deactivation, only parts that are currently active get a FadeOut call. Activation
			// switches them on directly.
			if( m_CharacterHighlight.activeSelf )
			{
				m_CharacterHighlight.GetComponent< CharacterHighlight >().FadeOut();
			}
			if( m_VectorSegment.activeSelf )
			{
			m_VectorSegment.GetComponent< VectorSegment >().FadeOut();
			}
		}
		else
		{
			m_CharacterHighlight.SetActive( active );
			m_VectorSegment.SetActive( active );
		}
		
		// The head is shown only in SEGMENT style and is always hidden in MOMENTUM. Any other
		// style leaves its state unchanged.
		if( m_MovementStyle == PlayerPawn.eMoveStyle.SEGMENT )
		{
			m_VectorHead.SetActive(active);
		}
		else if( m_MovementStyle == PlayerPawn.eMoveStyle.MOMENTUM )
		{
			m_VectorHead.SetActive(false);
		}
	}
	
	void Update ()
	{
		
	}
}
