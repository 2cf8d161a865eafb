/*
 * Turns mouse or first-touch input into actions on one PlayerPawn. A press on the pawn starts a
 * drag that steers it, and a press elsewhere shoots at the floor point under the pointer. A touch
 * that starts over HUD or global UI layers is ignored until every touch lifts. Update runs a small
 * mode machine that picks the input source on press, feeds smoothed positions while held, and
 * releases on button-up or when touches end. Init must supply the pawn before Update does
 * anything, and Disable forces a release on the next Update.
 */
using UnityEngine;


public class PlayerInput : NUSingletonMonoBehaviour<PlayerInput> {
    
    /// <summary>
    /// GUIHIT is only entered from touch, and it blocks a new mode until every touch lifts.
    /// </summary>
    enum eMode { TOUCH, MOUSE, GUIHIT, NONE };
    eMode m_iMode;
	PlayerPawn m_player;
    Vector2 m_currentTouch;
    Vector2 m_smoothedTouch;
    Vector2 m_originalTouch;
    bool m_bMovingPlayer;
	bool m_bForcedUnTouch;
	/// <summary>
	/// Catches the change from enabled to disabled, so ForceUnTouch runs once per Disable rather
	/// than every frame.
	/// </summary>
	private bool m_bWasEnabled = true;

    public bool shootOnTouchDown;

	private bool m_bEnabled = true;
	/// <summary>
	/// Seconds left before a press-mode shot fires; zero means no shot is pending.
	/// </summary>
	float m_fDeferredShoot = 0f;
	/// <summary>
	/// Squared screen distances from the press point for the previous frame and the current frame.
	/// </summary>
	private float m_lastMag;
	private float m_mag;

    public void Init(PlayerPawn player)
    {
		m_player = player;
        m_iMode = eMode.NONE;
        m_bMovingPlayer = false;
    }

	public void Disable() {
		m_bEnabled = false;
	}
	
	public void Enable() {
		m_bEnabled = true;
		m_bWasEnabled = true;
	}

	/// <summary>
	/// The flag makes HandleTouchUp end a drag without moving or shooting, so the zero position
	/// passed here is never used as a target.
	/// </summary>
	public void ForceUnTouch() {
		m_bForcedUnTouch = true;
		HandleTouchUp( Vector2.zero );
	}

  	void Update() {
		if( Camera.main == null ) {
			return;
		}
		
        if( m_player == null ) {
			return;
		}

		if( Globals.IsPaused() ) {
			return;
		}
		
		if( m_bWasEnabled && !m_bEnabled ) {
			m_bWasEnabled = false;
			ForceUnTouch();
		}
		
		if( !m_bEnabled ) {
			return;
		}
		if( Input.touches.GetLength( 0 ) > 0 && m_iMode == eMode.NONE && HitGUI( Input.touches[ 0 ].position ) ) {
            m_iMode = eMode.GUIHIT;
        }

        // When a mouse press and a new touch arrive in the same frame, the mouse wins.
        if( Input.GetButtonDown( "Fire1" ) && m_iMode == eMode.NONE &&
            !HitGUI( Input.mousePosition ) ) 
        {
            m_iMode = eMode.MOUSE;
			m_bForcedUnTouch = false;
			HandleTouchDown( Input.mousePosition );
        }
		else if( Input.touches.GetLength( 0 ) > 0 && m_iMode == eMode.NONE && !HitGUI( Input.touches[ 0 ].position ) ) {
			m_bForcedUnTouch = false;
			m_iMode = eMode.TOUCH;
            HandleTouchDown( Input.touches[ 0 ].position );
        }

        if( m_iMode != eMode.NONE && m_iMode != eMode.GUIHIT ) {
            UpdateTouchPosition();
        }

        // Runs after the position update so that the two distances compared belong to this frame.
        CheckDeferredTouch();

		if( Input.GetButtonUp( "Fire1" ) && m_iMode == eMode.MOUSE ) {
			HandleTouchUp( m_currentTouch );
        }
        else if (Input.touches.GetLength(0) == 0 && m_iMode == eMode.TOUCH)
        {
            HandleTouchUp(m_currentTouch);
		}

        if (Input.touches.GetLength(0) == 0 && m_iMode == eMode.GUIHIT) {
			m_iMode = eMode.NONE;
        }
    }

	/// <summary>
	/// The pending time grows while the drag distance grows and shrinks otherwise, so only a
	/// pointer held steady fires. At 60 fps, 0.05 s reaches zero after three still frames. Once the
	/// value is at or below zero it is no longer checked, so it shoots once. Turning the press into
	/// a drag drops the pending shot.
	/// </summary>
	void CheckDeferredTouch() {
		if( m_fDeferredShoot > 0f ) {
			if( m_mag > m_lastMag ) {
				m_fDeferredShoot += Time.deltaTime;
			}
			else {
				m_fDeferredShoot -= Time.deltaTime;
			}
			
			if( m_fDeferredShoot <= 0f ) {
				m_player.Shoot( ScreenToWorld( m_currentTouch ));
			}
			
			if( m_bMovingPlayer ) {
				m_fDeferredShoot = 0;
			}
		}
    }

    void UpdateTouchPosition() {
        if (m_player == null) {
            return;
        }
		if (m_iMode == eMode.MOUSE)
        {
			m_currentTouch = Input.mousePosition;
            // Closes 40% of the gap each frame. A 100 px gap becomes 60, then 36.
            m_smoothedTouch += ( m_currentTouch - m_smoothedTouch ) * 0.4f;
			m_player.UpdateTouch( ScreenToWorld( m_smoothedTouch ));
        }
        else if( m_iMode == eMode.TOUCH && Input.touches.GetLength( 0 ) > 0) {
            m_currentTouch = Input.touches[0].position;
			m_smoothedTouch += ( m_currentTouch - m_smoothedTouch ) * 0.4f;
			m_player.UpdateTouch( ScreenToWorld( m_smoothedTouch ));
        }
		
        m_lastMag = m_mag;
        m_mag = (m_currentTouch - m_originalTouch).sqrMagnitude;
        float dist = (ScreenToWorld(m_originalTouch) - m_player.transform.position).magnitude;
        // The squared pixel drag must exceed 1500 plus 100 per world unit between the press point
        // and the pawn. A press 5 units away needs more than 2000, about 45 px. In tap mode any
        // such drag moves the pawn; in press mode it does so only while a shot is still pending.
        if ((m_mag > 1500 + dist * 100 &&
			!shootOnTouchDown  ) ||
				( m_fDeferredShoot > 0 && m_mag > 1500 + dist * 100 ) )
        {
            m_player.NotifyTouched(ScreenToWorld(m_currentTouch));
            m_bMovingPlayer = true;
        }
    }

    
    private void HandleTouchDown(Vector2 screenPos)
    {
		if( Camera.main == null ) {
			return;
		}
		
		if( m_player == null ) {
			return;
		}
			
		if( Globals.IsPaused() ) {
			return;
		}
		
        m_originalTouch = screenPos;
		// Smoothing starts at the pawn's screen position, so the steering point glides from the
		// pawn toward the pointer.
		m_smoothedTouch = Camera.main.WorldToScreenPoint( m_player.transform.position );
        m_mag = 0;
        m_lastMag = 0;
        if (HitPlayer(screenPos))
        {
            m_player.UnShoot();
			m_fDeferredShoot = 0;
            m_player.NotifyTouched(ScreenToWorld(screenPos));
            m_bMovingPlayer = true;
        }
        else if (shootOnTouchDown)
        {
			m_fDeferredShoot = 0.05f;
        }
    }
         
    private void HandleTouchUp(Vector2 screenPos)
    {
		// The mode is cleared before the guards, so a release ends the press even when paused or
		// without a camera.
		m_iMode = eMode.NONE;
		
        if( m_player == null ) {
            return;
        }
		
		if( Camera.main == null ) {
			return;
		}
		
		if( Globals.IsPaused() ) {
			return;
		}
		
        // A finished drag moves the pawn toward the release point, unless the release was forced.
        if ( m_bMovingPlayer )
        {
            m_player.NotifyUnTouched();
            m_bMovingPlayer = false;
			
			if( m_bForcedUnTouch ) {
				return;
			}
			
			Vector3 dest = ScreenToWorld( screenPos );
			m_player.MoveToward( dest );
        }
		else if( !m_bForcedUnTouch && !shootOnTouchDown ) {
			m_player.Shoot( ScreenToWorld( screenPos ));
		}
        // In press mode a release that was not a drag stops shooting and clears the drag
        // distances and any deferred shot.
        if (shootOnTouchDown && !m_bMovingPlayer)
        {
			m_mag = 0;
			m_lastMag = 0;
			m_fDeferredShoot = 0;
            m_player.UnShoot();
        }
    }

    private Vector3 ScreenToWorld(Vector2 screenPos)
    {
        int blockMask = 1 << Globals.LAYER_FLOOR;

        RaycastHit blockHit;
        Ray blockRay = Camera.main.ScreenPointToRay(screenPos);
        // Floor surfaces take the target point when hit; otherwise the point is placed 16 units
        // past the near clip plane and flattened to the pawn's height.
        Physics.Raycast(blockRay, out blockHit, 100f, blockMask);
        if (blockHit.collider != null)
        {
            return blockHit.point;
        }
        else
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Camera.main.nearClipPlane + 16f));
            pos.y = m_player.gameObject.transform.position.y;
            return pos;
        }
    }

    /// <summary>
    /// Walks up from the hit collider through its parents until one carries any PlayerPawn, not
    /// necessarily the one given to Init.
    /// </summary>
    private bool HitPlayer(Vector2 screenPos)
    {
        int mask = 1 << Globals.LAYER_PLAYER;

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        Physics.Raycast(ray, out hit, 100f, mask);
        if (hit.collider != null)
        {
            GameObject go = hit.collider.gameObject;
            while (go)
            {
                PlayerPawn pawn = go.GetComponent<PlayerPawn>();
                if (pawn)
                {
                    return true;
                }
                if (go.transform.parent != null)
                {
                    go = go.transform.parent.gameObject;
                }
                else
                {
                    go = null;
                }
            }
        }
        return false;
    }

    private bool HitGUI(Vector2 screenPos)
    {
        int nLayerMaskGui2D = 1 << Globals.LAYER_HUD;
        int nLayerMaskGui3D = 1 << Globals.LAYER_GLOBALUI;
        int nCombinedMask = nLayerMaskGui2D | nLayerMaskGui3D;
        RaycastHit hit;

        bool bRetVal = false;
        // Tries every camera in turn, with a 100-unit ray, and stops at the first UI hit.
        foreach (Camera cam in Camera.allCameras)
        {
            Ray ray = cam.ScreenPointToRay(screenPos);
            Physics.Raycast(ray, out hit, 100f, nCombinedMask);
            if (hit.collider != null)
            {
                bRetVal = true;
                break;
            }
        }
        return bRetVal;
    }

}
