/*
 * Controls the player's pawn. Touch input becomes momentum moves, turning and a target selector. A
 * trailing camera offset and focal point are eased toward targets that depend on where the pawn
 * stands in the room and on room transitions. Timed book power-ups (double damage, speed, healing,
 * stealth) count down in Update and report their last seconds to book listeners. The equipped
 * weapon is kept out of the inventory. Configure must run before the camera updates, ExitingRoom
 * records the exit direction, and EnteredRoom starts the camera's new-room hold. Health is written
 * to PlayerPrefs on every change and read back in Awake.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Signature for book listeners: the active book's time left, 0 when it ends.
/// </summary>
public delegate void OnBookChanged(float timer);

/// <summary>
/// Signature for weapon listeners: the weapon being equipped, sent before it is attached.
/// </summary>
public delegate void OnWeaponChanged(Weapon.eWeapon weapon);

public class PlayerPawn : Pawn
{
	private const eMoveAngle m_MovementAngle = eMoveAngle.FREE;
	private const float CLOSE_ENOUGH = 1.0f;
	/// <summary>
	/// Bone name that SetWeapon passes to AttachWeapon.
	/// </summary>
	private const string WeaponBone = "RightHand";
	private const float DECELERATE_TIME = 0.5f;
	/// <summary>
	/// MoveToward clamps walk time to 1..4 seconds. A target 20 units away gives 20 * 0.5 = 10,
	/// clamped to 4; one 1.5 units away gives 0.75, raised to 1.
	/// </summary>
	public const float MAX_MOVE_TIME = 4.0f;
	public const float MIN_MOVE_TIME = 1.0f;
	public const float MAGNITUDE_SCALE = 0.5f;
	/// <summary>
	/// Seconds EnteredRoom loads into m_fNewRoomHold. CalculateCamera multiplies the hold, capped
	/// at NEWROOM_DECAY_TIME, by 0.5, so the extra camera pull factor peaks at 1 and stays there
	/// until the hold falls below 2.
	/// </summary>
	private const float NEWROOM_HOLD_TIME = 3.0f;
	private const float NEWROOM_DECAY_TIME = 2.0f;

	/// <summary>
	/// Set by Configure; until then Update skips CalculateCamera.
	/// </summary>
	private bool bConfigured = false;
	/// <summary>
	/// Current offsets ease 9% per frame toward the target fields below them, and the getters add
	/// them to the pawn's position.
	/// </summary>
	private Vector3 m_cameraOffset;
	private Vector3 m_targetCameraOffset;
	private Vector3 m_cameraFocalPoint;
	private Vector3 m_cameraFocalTarget;
	private CharacterSelector m_selector;
	/// <summary>
	/// World point the selector is aimed at every Update, set in UpdateTouch.
	/// </summary>
	private Vector3 m_selectorVect;
	/// <summary>
	/// Only MOMENTUM makes MoveToward set m_moveVec and m_fWalkTime.
	/// </summary>
	private eMoveStyle m_MovementStyle = eMoveStyle.MOMENTUM;
	/// <summary>
	/// Previous frame's position, used by UpdateAnimations for displacement. Configure resets it so
	/// the first frame shows no jump.
	/// </summary>
	private Vector3 m_lastFramePos;

	private float m_forward = 0;
	private float m_side = 0;
	
	/// <summary>
	/// m_bNewRoom is cleared in Update once the hold reaches 0. m_bExiting runs from ExitingRoom
	/// until EnteredRoom, and m_exitDir outlives the transition so the next room's camera pull can
	/// use it.
	/// </summary>
	private bool m_bNewRoom = false;
	private float m_fNewRoomHold = 0;
	private bool m_bExiting = false;
	private Globals.eDirection m_exitDir;

	/// <summary>
	/// Default camera offset: 15 up and 8 behind the pawn.
	/// </summary>
	private static Vector3 CAMERA_OFFSET = new Vector3(0, 15, -8);

	protected Hearts m_healthBar;
	/// <summary>
	/// Countdown between book-expire beeps, shared by all four book timers; UseItem zeroes it so
	/// the first warning beeps at once.
	/// </summary>
	protected float m_fBookExpireDelay = 0.0f;

	protected float m_speedTimer = 0;
	protected float m_healTimer = 0;
	protected int m_healPoints = 0;
	protected bool m_bStealth = false;
	protected float m_stealthTimer = 0;
	protected bool m_bPlayedStealthOff = false;
	protected bool m_bDoublePower = false;
	protected float m_doublePowerTimer = 0;

	public enum eMoveAngle
	{
		CARDINAL,
		ORDINAL,
		FREE
	}

	public enum eMoveStyle
	{
		SEGMENT,
		MOMENTUM
	}

	private OnWeaponChanged OnWeaponChangedCallback = null;
	private OnBookChanged OnBookChangedCallback = null;

	/// <summary>
	/// The new listener is called right away with the current weapon, so a weapon must already be
	/// equipped here.
	/// </summary>
	public void AddOnWeaponChangedCallback(OnWeaponChanged callback)
	{
		//immediately update UI with current weapon
		callback((Weapon.eWeapon)m_weapon.GetWorldObjectType());
		OnWeaponChangedCallback += callback;
	}

	public void AddOnBookChangedCallback(OnBookChanged callback)
	{
		// Unlike weapon listeners, a book listener hears nothing until a timer ticks or ends.
		OnBookChangedCallback += callback;
	}

	public void RemoveOnBookChangedCallback(OnBookChanged callback)
	{
		OnBookChangedCallback -= callback;
	}

	public static PlayerPawn Create(string assetPath)
	{
		// Awake runs during Instantiate, before the caller gets the pawn.
		return Instantiate(Resources.Load<PlayerPawn>(assetPath));
	}

	protected override void Awake()
	{
		base.Awake();//important, sets up important stuff

		// Removed again in OnDestroy.
		NUSingleton<Inventory>.Instance.AddOnChangedCallback(OnInventoryChanged);

		bPlayer = true;
		bEnemy = false;

		// The selector starts hidden and is parented to the pawn so it follows it.
		m_selector = Instantiate(Resources.Load<CharacterSelector>("Prefabs/General/CharacterSelector"));
		m_selector.Disable();
		m_selector.SetMovementStyle(m_MovementStyle);

		m_selector.transform.position = transform.position;
		m_selector.transform.parent = transform;

		// GetInt returns 0 for a missing key, so a stored 0 or no save keeps the prefab's values.
		int health = PlayerPrefs.GetInt( "health" );
		if( health != 0 )
		{
			m_iHealth = health;
		}

		int maxHealth = PlayerPrefs.GetInt( "maxhealth" );
		if( maxHealth != 0 )
		{
			m_iMaxHealth = maxHealth;
		}
	}

	private void OnInventoryChanged()
	{
		// More than three weapons in the inventory drops the equipped one as a pickup and removes
		// it from the inventory, so the count goes back under the limit. Only while SetWeapon has
		// put the equipped one back is it there to be removed.
		if(NUSingleton<Inventory>.Instance.GetCount(Inventory.eInvType.TYPE_WEAPON) > 3 && NUSingleton<Inventory>.Instance.HasItem((Inventory.eInvItem)m_weapon.GetWorldObjectType()))
		{
			PlayerWeapon weaponToDrop = (PlayerWeapon)m_weapon;
			weaponToDrop.DropPickup();
			NUSingleton<Inventory>.Instance.ClearItem((Inventory.eInvItem)m_weapon.GetWorldObjectType());

			Destroy(m_weapon.gameObject);

			//we have to many weapons, tell the player they need to upgrade
			//or sell some in the store
			NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.MAXWEAPONS, 2.0f);
		}
	}

	public void Configure(Vector3 loc)
	{
		NUSingletonMonoBehaviour<HUD>.Instance.maxHealth = m_iMaxHealth;
		NUSingletonMonoBehaviour<HUD>.Instance.health = m_iHealth;

		// The camera offset is snapped rather than eased, so the first frame starts at the default
		// view.
		gameObject.transform.position = loc;
		m_lastFramePos = transform.position;
		m_moveVec = Vector3.zero;
		m_cameraOffset = CAMERA_OFFSET;
		m_targetCameraOffset = CAMERA_OFFSET;
		bConfigured = true;
	}

	public void SetWeapon(Weapon.eWeapon weapon)
	{
		// Listeners hear the new weapon before the swap, even if it then turns out to be missing
		// from the inventory.
		if(OnWeaponChangedCallback != null)
		{
			OnWeaponChangedCallback(weapon);
		}

		if(m_weapon)
		{
			// The outgoing weapon goes back into the inventory. The next Update's CleanInventory
			// removes any entry matching the newly equipped weapon.
			NUSingleton<Inventory>.Instance.AddItem((Inventory.eInvItem)m_weapon.GetWorldObjectType());

			Destroy(m_weapon.gameObject);
		}

		//play weapon equip sound
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/sfxEquipWeapon", Random.Range( 0.9f, 1.0f ) );

		// If the item is missing, a log line is written and nothing is attached; the outgoing
		// weapon is already back in the inventory.
		PlayerWeapon newWeapon = (PlayerWeapon)NUSingleton<Inventory>.Instance.GetItem((Inventory.eInvItem)weapon);
		if(newWeapon == null)
		{
			Debug.Log("Could not find : " + weapon + " in the inventory");
			return;
		}

		AttachWeapon(newWeapon, WeaponBone);

		// Weapon enums are cast to inventory items throughout, so their numeric values must match.
		m_anim.SetFloat("WeaponType", (float)newWeapon.weaponAnimType);
	}

	/// <summary>
	/// Offsets are relative to a focal target CalculateCamera has just zeroed. Example with roomPos
	/// (0.5, -0.5): offset y 15+1=16, z -8+4=-4, x -2.5; focal x -2.5, z +2.5. The z clamp stops
	/// the camera passing above or ahead of the pawn once roomPos.y is -1 or lower.
	/// </summary>
	private void SetPlayerCameraTarget(Vector2 roomPos)
	{
		m_targetCameraOffset = CAMERA_OFFSET;

		//always move just a little bit when moving left-right
		if(roomPos.y < 0)
		{
			m_targetCameraOffset.y -= roomPos.y * 2;
			m_targetCameraOffset.z -= roomPos.y * 8;
			m_targetCameraOffset.z = Mathf.Min(m_targetCameraOffset.z, 0);
		}

		m_targetCameraOffset.x -= roomPos.x * 5;

		m_cameraFocalTarget.x -= roomPos.x * 5;
		m_cameraFocalTarget.z -= roomPos.y * 5;
	}

	/// <summary>
	/// Three modes: normal room tracking, fixed close views while moving absolutely, and tracking
	/// plus a decaying pull after entering a room. While exiting with no hold, no branch runs; the
	/// offset target keeps its last value and the focal target, already zeroed, draws the focal
	/// point back to the pawn.
	/// </summary>
	private void CalculateCamera()
	{
		m_cameraFocalTarget = Vector3.zero;

		Map map = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap();

		Vector2 roomPos = Vector2.zero;

		if(map)
		{
			roomPos = map.GetPositionInRoom(transform.position);
		}

		if(map && !m_bAbsoluteMove && !m_bExiting && !m_bNewRoom)
		{
			SetPlayerCameraTarget(roomPos);
		}
		else if(m_bAbsoluteMove)
		{
			//trying to move directly, so quickly spin around into move mode
			m_fNewRoomHold = 0;//cancel new room tracking

			// East and west use a nearer view (z -2) than north and south (z -5).
			if(m_exitDir == Globals.eDirection.EAST)
			{
				m_targetCameraOffset = new Vector3(0, 8, -2);
			}
			else if(m_exitDir == Globals.eDirection.SOUTH)
			{
				m_targetCameraOffset = new Vector3(0, 8, -5);
			}
			else if(m_exitDir == Globals.eDirection.NORTH)
			{
				m_targetCameraOffset = new Vector3(0, 8, -5);
			}
			else if(m_exitDir == Globals.eDirection.WEST)
			{
				m_targetCameraOffset = new Vector3(0, 8, -2);
			}

		}
		else if(m_bNewRoom && m_fNewRoomHold >= 0)
		{
			SetPlayerCameraTarget(roomPos);

			// Example for WEST with roomPos.x 0.4 and a hold of 3: the factor is min(2,3)*0.5 = 1,
			// so offset x drops a further 1.6 on top of SetPlayerCameraTarget's -2.
			if(m_exitDir == Globals.eDirection.WEST)
			{
				m_targetCameraOffset.x -= roomPos.x * 4 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_targetCameraOffset.z -= roomPos.y * 6 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.x -= roomPos.x * 6 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.z -= roomPos.y * 3 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
			}
			else if(m_exitDir == Globals.eDirection.EAST)
			{
				m_targetCameraOffset.x -= roomPos.x * 4 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_targetCameraOffset.z -= roomPos.y * 6 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.x -= roomPos.x * 6 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.z -= roomPos.y * 3 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
			}
			else if(m_exitDir == Globals.eDirection.SOUTH)
			{
				m_targetCameraOffset.z -= roomPos.y * 25 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.z -= roomPos.y * 17 * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
			}
			else
			{
				m_targetCameraOffset.y -= Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f * 4f;
				m_targetCameraOffset.z += roomPos.y * 4f * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
				m_cameraFocalTarget.z -= roomPos.y * 4f * Mathf.Min(NEWROOM_DECAY_TIME, m_fNewRoomHold) * 0.5f;
			}
			
			// Hold falls 1 per second, so the pull lasts 3 s, flat for the first second. When
			// walking, it falls 2.5 per second and lasts 1.2 s.
			float decayTime = 1;
			
			if(m_fWalkTime > 0)
			{
				//walking as soon as we start a new room, speed up the decay so player doesn't misjudge
				decayTime = 2.5f;
			}
			
			m_fNewRoomHold -= Time.deltaTime * decayTime;

		}

		// Eases 9% of the remaining gap per call: offset z at -8 with target -4 becomes -7.64
		// after one frame.
		m_cameraOffset = m_cameraOffset + (m_targetCameraOffset - m_cameraOffset) * 0.09f;
		m_cameraFocalPoint = m_cameraFocalPoint + (m_cameraFocalTarget - m_cameraFocalPoint) * 0.09f;
	}

	public Vector3 GetCameraPosition()
	{
		return gameObject.transform.position + m_cameraOffset;
	}

	public Vector3 GetCameraFocalPoint()
	{
		return gameObject.transform.position + m_cameraFocalPoint;
	}

	public override void AddHealth( int health )
	{
		base.AddHealth( health );
		NUSingletonMonoBehaviour<HUD>.Instance.health = m_iHealth;
		// Saved so Awake restores it on the next pawn.
		PlayerPrefs.SetInt( "health", m_iHealth );
	}

	public override void AddMaxHealth( int health )
	{
		base.AddMaxHealth( health );
		NUSingletonMonoBehaviour<HUD>.Instance.maxHealth = m_iMaxHealth;
		NUSingletonMonoBehaviour<HUD>.Instance.health = m_iHealth;
		PlayerPrefs.SetInt( "health", m_iHealth );
		PlayerPrefs.SetInt( "maxhealth", m_iMaxHealth );
	}

	/// <summary>
	/// Runs every frame. The else branch is reached only when count is 0 or 1, so the equipped
	/// weapon's entry is removed only when exactly one is present.
	/// </summary>
	private void CleanInventory()
	{
		//get rid of dupe weapons, if you win a new weapon in a minigame and you already have
		//that weapon, you'll have 2 instances of it in the inventory

		//skip this if were not running because the inventory stuff is only kept track of during the game
		if(!NUSingletonMonoBehaviour<GameManager>.Instance.GetRunning())
		{
			return;
		}

		Weapon.eWeapon[] items = (Weapon.eWeapon[])System.Enum.GetValues(typeof(Weapon.eWeapon));

		for(int i = 0; i < items.Length; ++i)
		{
			int count = NUSingleton<Inventory>.Instance.GetCount((Inventory.eInvItem)items[i]);

			if(count > 1)
			{
				//something is wrong, remove all dupes, 
				NUSingleton<Inventory>.Instance.RemoveItem((Inventory.eInvItem)items[i]);
			}
			else if(m_weapon != null && (int)m_weapon.GetWorldObjectType() == (int)items[i] && count > 0)
			{
				//we have the weapon, we shouldn't have it inventory so remove it
				NUSingleton<Inventory>.Instance.RemoveItem((Inventory.eInvItem)items[i]);
			}
		}
		
	}

	protected override void Update()
	{
		base.Update();

		// Runs before the camera and timers so the inventory already excludes the equipped weapon
		// this frame.
		CleanInventory();

		if(!m_bFalling && bConfigured)
		{
			CalculateCamera();
		}

		if(m_bFalling)
		{
			// Shrinks 1% per frame; from scale 1 it falls below 0.1 after about 230 frames, then
			// snaps to zero.
			if(transform.localScale.x > 0.1)
			{
				transform.localScale *= 0.99f;
			}
			else
			{
				transform.localScale = Vector3.zero;
			}
		}

		UpdateAnimations();

		// Checked after CalculateCamera has decremented the hold.
		if(m_fNewRoomHold <= 0)
		{
			m_bNewRoom = false;
		}

		m_selector.PointTo(m_selectorVect);

		if(m_doublePowerTimer > 0)
		{
			m_doublePowerTimer -= Time.deltaTime;

			// At expiry, listeners get 0. In the final 3 s they get the time left, and a beep
			// sounds every 0.7 s.
			if(m_doublePowerTimer <= 0)
			{
				m_bDoublePower = false;
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxShieldPowerdown", 1.0f, 10);

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(0);
				}
			}
			else if(m_doublePowerTimer <= 3f)
			{
				m_fBookExpireDelay -= Time.deltaTime;
				if(m_fBookExpireDelay <= 0)
				{
					m_fBookExpireDelay = 0.7f;
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBookExpire", 1.0f, 10);
				}

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(m_doublePowerTimer);
				}
			}
		}

		if(m_speedTimer > 0)
		{
			m_speedTimer -= Time.deltaTime;

			if(m_speedTimer <= 0)
			{
				// Restores the base speed from player data, dropping the +3 set by UseItem.
				m_fWalkSpeed = NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.WalkSpeed;
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxPocketProtectorOff", 1.0f, 10);

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(0);
				}
			}
			else if(m_speedTimer <= 3f)
			{
				m_fBookExpireDelay -= Time.deltaTime;
				if(m_fBookExpireDelay <= 0)
				{
					m_fBookExpireDelay = 0.7f;
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBookExpire", 1.0f, 10);
				}

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(m_speedTimer);
				}
			}
		}

		if(m_healTimer > 0)
		{
			m_healTimer -= Time.deltaTime;

			// The blue book heals 1 point after 1 s, then every 3 s, six points in all, at 1, 4,
			// 7, 10, 13 and 16 s.
			if(m_healTimer < 0)
			{
				m_healPoints++;
				NUSingletonMonoBehaviour<HUD>.Instance.HealthPulse();
				AddHealth(1);

				if(m_healPoints < 6)
				{
					m_healTimer = 3f;
				}
				else
				{
					m_healTimer = 0;
					if(OnBookChangedCallback != null)
					{
						OnBookChangedCallback(0);
					}
				}
			}
			else if(m_healTimer <= 3f && m_healPoints == 5)
			{
				m_fBookExpireDelay -= Time.deltaTime;
				if(m_fBookExpireDelay <= 0)
				{
					m_fBookExpireDelay = 0.7f;
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBookExpire", 1.0f, 10);
				}

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(m_healTimer);
				}
			}
		}

		if(m_stealthTimer > 0)
		{
			m_stealthTimer -= Time.deltaTime;

			if(m_stealthTimer <= 0)
			{
				m_bStealth = false;
				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(0);
				}
			}
			else if(m_stealthTimer < 3f)
			{
				// The outro plays once per stealth use; UseItem re-arms the flag.
				if(!m_bPlayedStealthOff && m_stealthTimer < 1.4f)
				{
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxSlomoOutro", 1.0f, 10);
					m_bPlayedStealthOff = true;
				}

				m_fBookExpireDelay -= Time.deltaTime;
				if(m_fBookExpireDelay <= 0)
				{
					m_fBookExpireDelay = 0.7f;
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBookExpire", 1.0f, 10);
				}

				if(OnBookChangedCallback != null)
				{
					OnBookChangedCallback(m_stealthTimer);
				}
			}
		}

	}


	public void EnteredRoom()
	{
		m_bNewRoom = true;
		m_bExiting = false;
		m_fNewRoomHold = NEWROOM_HOLD_TIME;

		// StopCoroutine by name only stops coroutines started by name, and FadeWeaponLayer is
		// started with an IEnumerator; it is the pawn's only coroutine, so all are stopped.
		StopAllCoroutines();
		// Fades animator layer 1 up to full weight at speed 3, about a third of a second.
		StartCoroutine( FadeWeaponLayer( 3.0f, 1.0f ) );
	}

	public void ExitRoom()
	{
		// Cancels any fade in progress so two fades do not fight over the layer weight.
		StopAllCoroutines();
		StartCoroutine( FadeWeaponLayer( 5.0f, 0.0f ) );

		if( m_weapon )
		{
			m_weapon.StopShoot();
		}
	}

	/// <summary>
	/// Starts from the current weight, so an interrupted fade continues smoothly. Percent advances
	/// deltaTime*speed per frame, so speed 5 takes about 0.2 s, and the final set lands exactly on
	/// toValue.
	/// </summary>
	IEnumerator FadeWeaponLayer( float speed, float toValue )
	{
		float percent = 0.0f;
		float startWeight = m_anim.GetLayerWeight( 1 );
		while( percent < 1.0f )
		{
			float value = Mathf.Lerp( startWeight, toValue, percent );
			m_anim.SetLayerWeight( 1, value );

			percent = Mathf.Clamp01( percent + ( Time.deltaTime * speed ) );
			yield return null;
		}
		m_anim.SetLayerWeight( 1, toValue );
	}

	/// <summary>
	/// Forward and Side are cosines between this frame's displacement and the pawn's forward and
	/// left axes, so they range from -1 to 1 and a positive Side means moving left.
	/// </summary>
	private void UpdateAnimations()
	{
		float forwardsSpeed = 55;
		float sidewaysSpeed = 55;

		Vector3 travelDirection = transform.position - m_lastFramePos;

		Vector3 vForward = transform.rotation * Vector3.forward;
		Vector3 vSideway = transform.rotation * Vector3.left;

		Vector3 vForwardVel = Vector3.Project( travelDirection, vForward );
		Vector3 vSidewayVel = Vector3.Project( travelDirection, vSideway );

		float forwardVel = Vector3.Dot( travelDirection.normalized, vForward );
		float sidewaysVel = Vector3.Dot( travelDirection.normalized, vSideway );

		float forward = forwardVel;
		// Displacement under 0.1 units along an axis counts as standing still on that axis.
		if( vForwardVel.magnitude < 0.1f )
		{
			forward = 0;
		}
		// Lerp clamps its factor to 1, so at frame times of 1/55 s or longer the value snaps to
		// the target.
		m_forward = Mathf.Lerp( m_forward, forward, Time.deltaTime * forwardsSpeed );

		float side = sidewaysVel;
		if( vSidewayVel.magnitude < 0.1f )
		{
			side = 0;
		}
		m_side = Mathf.Lerp( m_side, side, Time.deltaTime * sidewaysSpeed );

		m_anim.SetFloat( "Forward", m_forward );
		m_anim.SetFloat( "Side", m_side );

		m_lastFramePos = transform.position;
	}

	public void DeactivateSelector()
	{
		m_selector.Disable();
	}

	protected override void DoFall()
	{
		base.DoFall();

		// Input is shut off before the fall animation so the player cannot steer while falling.
		NUSingletonMonoBehaviour<PlayerInput>.Instance.Disable();

		//switch all of the player's materials on his model to not be transparent and non-blackandwhite
		foreach(SkinnedMeshRenderer r in GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			// Reading r.material gives each renderer its own material instance, so only this
			// pawn's renderers change.
			r.material.shader = Shader.Find("Mobile/Diffuse");
		}

		m_anim.SetTrigger( "Fall" );
		m_anim.SetLayerWeight( 1, 0 );
		m_selector.Disable();
	}

	public override void DoDamage(int amount, WeaponDamage.eWeaponElement element)
	{
		// The Hit trigger is set before the base applies damage.
		m_anim.SetTrigger( "Hit" );

		base.DoDamage( amount, element );

		// Saved and pushed to the HUD after the base has changed m_iHealth.
		PlayerPrefs.SetInt( "health", m_iHealth );
		NUSingletonMonoBehaviour<HUD>.Instance.health = m_iHealth;

		BookEffects bookEffects = GetComponent<BookEffects>();
		// Requires a BookEffects component on the same object.
		bookEffects.Damaged();
	}

	public void ExitingRoom(Globals.eDirection dir)
	{
		m_exitDir = dir;
		m_bExiting = true;
	}

	public float GetDamageMultiplier()
	{
		if(m_bDoublePower)
		{
			return 2.0f;
		}

		return 1.0f;
	}

	public bool IsStealth()
	{
		return m_bStealth;
	}

	public void UseItem(Inventory.eInvItem item)
	{
		// Zeroed so the first expire beep sounds on the first frame under 3 s.
		m_fBookExpireDelay = 0;
		BookEffects bookEffects = GetComponent<BookEffects>();

		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxBookUse");
		TutorialManager.BookUsed();
		NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("BOOK");

		// Items other than the four books still play the use sound and log the award event.
		if(item == Inventory.eInvItem.INV_REDBOOK)
		{
			m_doublePowerTimer = 20.0f;
			m_bDoublePower = true;
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxShieldPowerup", 1.0f, 10);

			bookEffects.Power();
		}
		else if(item == Inventory.eInvItem.INV_GREENBOOK)
		{
			// UpdateTouch keeps this +3 while m_speedTimer runs, unless the weapon overrides
			// speed.
			m_fWalkSpeed = NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.WalkSpeed + 3;
			m_speedTimer = 20.0f;
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxPocketProtectorOn", 1.0f, 10);

			bookEffects.Speed();
		}
		else if(item == Inventory.eInvItem.INV_BLUEBOOK)
		{
			m_healTimer = 1.0f;
			m_healPoints = 0;

			bookEffects.Heal();
		}
		else if(item == Inventory.eInvItem.INV_BLACKBOOK)
		{
			m_bStealth = true;
			m_bPlayedStealthOff = false;
			m_stealthTimer = 20.0f;
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxSlomoIntro", 1.0f, 10);

			bookEffects.Stealth();
		}
	}

	public bool UsingItem()
	{
		// The heal timer counts only until its sixth point, when it is set to 0.
		return (m_stealthTimer > 0 || m_healTimer > 0 || m_speedTimer > 0 || m_doublePowerTimer > 0);
	}

	public bool MoveToward(Vector3 worldPos)
	{
		TutorialManager.MoveOccurred();

		// Distance times 0.5 gives seconds: 6 units means a 3-second walk.
		float moveTime = (gameObject.transform.position - WorldToMoveLoc(worldPos)).magnitude * MAGNITUDE_SCALE;

		// Targets under 0.1 units away stop momentum and report no move.
		if(moveTime < 0.05)
		{
			m_moveVec = Vector3.zero;
			return false;
		}

		// The pawn turns toward the target unless aiming. This still happens while shooting, so a
		// shooting pawn turns but does not walk.
		if(m_weapon != null && !m_weapon.IsAiming())
		{
			m_rotTime = 0.0f;
			m_rotFrom = gameObject.transform.rotation;
			Vector3 fwd = WorldToMoveLoc(worldPos) - gameObject.transform.position;
			fwd.y = 0.0f; // remove pitch to keep ground level
			m_rotTo.SetLookRotation( fwd );
		}

		if(m_weapon != null && m_weapon.IsShooting())
		{
			return false;
		}

		if(m_MovementStyle == eMoveStyle.MOMENTUM)
		{
			// The stored vector runs from the target to the pawn and is normalized.
			m_moveVec = gameObject.transform.position - WorldToMoveLoc(worldPos);
			m_bAbsoluteMove = false;
			m_moveVec.Normalize();
			m_fWalkTime = Mathf.Max( MIN_MOVE_TIME, Mathf.Min( moveTime, MAX_MOVE_TIME ) );
		}

		return true;
	}

	Vector3 WorldToMoveLoc(Vector3 worldPos)
	{
		// Returns the point unchanged; every move and selector target passes through here.
		return worldPos;
	}

	void OnCollisionEnter(Collision other)
	{
		// Collisions are ignored during absolute moves.
		if(m_bAbsoluteMove)
		{
			return;
		}

		// While the speed book runs, touching an enemy deals it 1 damage.
		if(m_speedTimer > 0 && other.gameObject.GetComponent<Enemy>() != null)
		{
			other.gameObject.GetComponent<Enemy>().DoDamage(1, WeaponDamage.eWeaponElement.NONE);
		}

		// Objects without CollisionTypes, or whose CollisionTypes has bPlayer set, stop the pawn's
		// momentum and rigidbody velocity.
		if(other.gameObject.GetComponent<CollisionTypes>() == null || other.gameObject.GetComponent<CollisionTypes>().bPlayer)
		{
			m_moveVec = Vector3.zero;
			GetComponent<Rigidbody>().velocity = m_moveVec;
		}
	}

	public void Shoot( Vector3 shootPos )
	{
		if( m_weapon != null && m_weapon.CanShoot() )
		{
			m_weapon.Shoot( shootPos );
			m_anim.SetTrigger( "Shoot" );
			m_rotTime = 0.0f;
			m_rotFrom = gameObject.transform.rotation;
			// Unlike MoveToward, pitch is kept, so a target above or below tilts the pawn.
			m_rotTo.SetLookRotation( shootPos - gameObject.transform.position );
		}
	}

	public void UnShoot()
	{
		if(m_weapon && m_weapon.IsShooting())
		{
			m_weapon.StopShoot();
		}
	}

	//player touched the screen
	public void NotifyTouched(Vector3 loc)
	{
		m_selector.PointTo(loc);
		// The selector is shown only when not shooting.
		if(m_weapon && !m_weapon.IsShooting() )
		{
			m_selector.Enable();
		}
	}

	public void UpdateTouch(Vector3 loc)
	{
		// Moves only while the selector is shown or the weapon is shooting.
		if(m_selector.IsActive() || (m_weapon && m_weapon.IsShooting() ) )
		{
			if(MoveToward(loc))
			{
				m_selector.Moving(true);
				Vector3 point = WorldToMoveLoc( loc ) - gameObject.transform.position;
				point.Normalize();
				// The selector point sits one unit beyond the touch, away from the pawn: pawn at
				// origin, touch (3,0,4) gives (3.6,0,4.8).
				m_selectorVect = loc + point;
			}
			else
			{
				m_selector.Moving(false);
			}

			if(m_weapon && m_weapon.IsShooting() )
			{
				m_selector.Disable();
			}
		}

		//tell weapons we are moving around or aiming
		if(m_weapon)
		{
			//if your a walking weapon and sniper you walk slow
			float result = m_weapon.RotOverride();
			// A positive override sets the turn rate. Otherwise the default rate is used and the
			// selector is re-aimed.
			if(result > 0)
			{
				m_fRotRate = result;
			}
			else
			{
				m_fRotRate = ROT_RATE;
				Vector3 point = WorldToMoveLoc( loc ) - gameObject.transform.position;
				point.Normalize();
				m_selectorVect = loc + point;
			}

			// Walk speed is the weapon's override if positive. Otherwise it is the base, plus 3
			// while the speed book runs.
			result = m_weapon.SpeedOverride();
			if(result > 0)
			{
				m_fWalkSpeed = result;
			}
			else if( m_speedTimer <= 0)
			{
				m_fWalkSpeed = NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.WalkSpeed;
			}
			else
			{
				m_fWalkSpeed = NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.WalkSpeed + 3f;
			}
		}
	}
	
	public void NotifyUnTouched()
	{
		m_selector.Disable();

		if( m_weapon && m_weapon.IsShooting() )
		{
			m_weapon.StopShoot();
		}
	}

	protected override void Died()
	{
		base.Died();

		// Input and selector are shut off and the weapon layer is zeroed so only the death
		// animation plays.
		NUSingletonMonoBehaviour<PlayerInput>.Instance.Disable();

		m_selector.Disable();
		m_anim.SetTrigger( "Die" );
		m_anim.SetLayerWeight( 1, 0 );
		NUSingletonMonoBehaviour<HUD>.Instance.health = 0;
	}

	void OnDestroy()
	{
		// Listeners are told 0 so their display clears before they are dropped.
		if(OnBookChangedCallback != null)
		{
			OnBookChangedCallback(0);
			OnBookChangedCallback = null;
		}

		// Instance is read only if the singleton still exists.
		if(!NUSingleton<Inventory>.isInstanceNull)
		{
			NUSingleton<Inventory>.Instance.RemoveOnChangedCallback(OnInventoryChanged);
		}
	}
}
