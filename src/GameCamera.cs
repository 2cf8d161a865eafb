/*
 * Positions and aims the scene object named "PlayerCamera" each LateUpdate, picking a target
 * position and focal point from three modes in priority order: a timed boss intro, a timed focus
 * on a given object, or the player's own camera points. Each mode's timer counts down by
 * Time.deltaTime. EnteredRoom (in the final room) and the B key arm the boss timer, and
 * DoFocusCamera arms the focus timer. The real camera state eases toward the targets while they
 * are far apart or a timer runs, then snaps to them; DoCameraCut snaps at once.
 */
using UnityEngine;

public class GameCamera : NUSingletonMonoBehaviour<GameCamera>{

	GameObject m_playerCamera;
	PlayerPawn m_player;

	Vector3 m_targetCameraPos;
	Vector3 m_targetFocalPoint;
	Vector3	m_cameraPos;
	Vector3 m_cameraFocalPoint;
	/// <summary>
	/// Distance gap at which easing starts. It drops to 0.2 while easing, so once easing begins it
	/// continues until both gaps are under 0.2, then returns to 2.0.
	/// </summary>
	float m_threshold = 2.0f;
	float m_FocusDistance = 2.0f;
	float m_FocusHeight = 1.0f;
	float m_BossCamera;
	bool m_bBossCamera;
	float m_FocusCamera;
	
	GameObject m_FocusObject = null;

	/// <summary>
	/// Only arms a 3-second boss intro; LateUpdate finds the Boss and plays it.
	/// </summary>
	public void EnteredRoom( ){
		if( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().IsFinalRoom( ) ){
			m_BossCamera = 3.0f;
		}
	}
#region Focus Camera
	/// <summary>
	/// Stores the settings LateUpdate uses for the next `time` seconds and returns the camera
	/// position it will aim for. `distance` becomes the camera's height in CalcFocusPos, while
	/// `heightOffset` raises the focal point above the object.
	/// </summary>
	public Vector3 DoFocusCamera( float time, GameObject obj, float heightOffset, float distance ){
		m_FocusObject = obj;
		m_FocusCamera = time;
		m_FocusDistance = distance;
		m_FocusHeight = heightOffset;
		return CalcFocusPos( obj );
	}
	Vector3 CalcFocusPos( GameObject obj ){
		Vector2 pos = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap( ).GetPositionInRoom( obj.transform.position ) * 2.0f;		
		// The camera sits 3 units out on the side opposite the object's horizontal room offset, is
		// raised by m_FocusDistance, and is pulled back only when the object is in the positive-y
		// half of the room. An object on the centre line is framed from the left.
		Vector3 offset = new Vector3( pos.x < 0 ? 3.0f : -3.0f, m_FocusDistance, -Mathf.Max(pos.y, 0) );
		// With a scaled room position of (-1, 1.6) and m_FocusDistance 2, the offset is (3, 2,
		// -1.6).
		return obj.transform.position + offset;
	}
#endregion
	/// <summary>
	/// Uses the targets from the most recent LateUpdate and skips easing entirely.
	/// </summary>
	public void DoCameraCut( ){
		m_cameraPos = m_targetCameraPos;
		m_cameraFocalPoint = m_targetFocalPoint;
		
		if( m_playerCamera ){
			m_playerCamera.transform.position = m_cameraPos;
			m_playerCamera.transform.LookAt(m_cameraFocalPoint);
		}
	}

	void LateUpdate ()
	{
		// Both references are looked up lazily on every frame until found.
		if( m_player == null ){
			m_player = Globals.GetPlayer();
		}
		if( m_playerCamera == null){
			m_playerCamera = GameObject.Find("PlayerCamera");
		}
		
		if( Input.GetKeyUp(KeyCode.B) ){
			m_BossCamera = 3.0f;
		}
		
		Enemy boss = null;
		// FindObjectOfType is only paid for while the boss timer is running.
		if( m_BossCamera > 0 ){
			boss = FindObjectOfType<Boss>();
		}
		
		if( m_BossCamera > 0 && boss ){
			// m_bBossCamera makes IntroStart and the audio toggle run once per countdown. Each
			// AudioSource on the camera has its enabled flag inverted.
			if( !m_bBossCamera ){
				m_bBossCamera = true;
				boss.IntroStart();
				
				AudioSource[] audios = m_playerCamera.GetComponents<AudioSource>();
				foreach( AudioSource source in audios ){
					source.enabled = !source.enabled;
				}
			}
		
			//Focusing on boss!
			NUSingletonMonoBehaviour<PlayerInput>.Instance.Disable();
			
			// Unlike CalcFocusPos, the room position is scaled by 4 and the camera height is fixed
			// at 7.
			Vector2 pos = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap( ).GetPositionInRoom( boss.transform.position ) * 4.0f;		

			Vector3 offset = new Vector3( pos.x < 0 ? 3.0f : -3.0f, 7, -Mathf.Max(pos.y, 0) );
			m_targetFocalPoint = boss.transform.position;
			m_targetCameraPos = boss.transform.position + offset;
			
			// The timer only counts down while a Boss exists. On expiry the flag reset lets a
			// later arming start a fresh intro.
			m_BossCamera -= Time.deltaTime;
			if( m_BossCamera <= 0 ){
				m_bBossCamera = false;
				boss.IntroEnd();
				
				NUSingletonMonoBehaviour<PlayerInput>.Instance.Enable();
			}
		} else	if( m_FocusCamera > 0 && m_FocusObject ){
			NUSingletonMonoBehaviour<PlayerInput>.Instance.Disable();
			
			m_player.StopMove();
			
			m_targetFocalPoint = m_FocusObject.transform.position + new Vector3( 0, m_FocusHeight, 0);
			m_targetCameraPos = CalcFocusPos( m_FocusObject );
			
			m_FocusCamera -= Time.deltaTime;
			
			// Turns the player toward the camera's position on the ground plane.
			m_player.RotateTo(new Vector3(m_targetCameraPos.x,0,m_targetCameraPos.z));
			
			// Input comes back on the frame the focus timer runs out.
			if( m_FocusCamera <= 0 ){
				NUSingletonMonoBehaviour<PlayerInput>.Instance.Enable();
			}
		}else if( m_player != null ){
			m_targetCameraPos = m_player.GetCameraPosition();
			m_targetFocalPoint = m_player.GetCameraFocalPoint();
		}

		// While easing, each frame closes 9% (0.06*1.5) of the remaining gap. For example, a
		// 10-unit gap becomes 9.1 after one frame. Easing is forced while either timer is running.
		if( (m_targetFocalPoint - m_cameraFocalPoint).magnitude > m_threshold ||
			(m_targetCameraPos - m_cameraPos).magnitude > m_threshold ||
			m_BossCamera > 0 || m_FocusCamera > 0){
			m_cameraFocalPoint += (m_targetFocalPoint - m_cameraFocalPoint)*(0.06f*1.5f);
			m_cameraPos += (m_targetCameraPos - m_cameraPos)*(0.06f*1.5f);
			m_threshold = 0.2f;
		}else{
			m_threshold = 2.0f;		
			m_cameraFocalPoint = m_targetFocalPoint;
			m_cameraPos = m_targetCameraPos;
		}		

		// Writes nothing until both the camera object and the player are found.
		if( m_playerCamera != null && m_player != null){
			m_playerCamera.transform.position = m_cameraPos;
			m_playerCamera.transform.LookAt(m_cameraFocalPoint);
		}

	}
}
