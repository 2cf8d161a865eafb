/*
 * Spawns a collectible that flies along an arc from its origin to a nearby floor spot and, after a
 * short delay, applies its effect to the player when a pawn touches it. Start fits a HUD-space
 * screen size to the real screen aspect and launches Spawn, which tries random offsets with
 * HitFloor and then sets bSpawned so Update can play the arc and count down the pickup delay.
 * Collision and trigger callbacks record pawn contact and call DoPickup. DoPickup applies the
 * item, picks a HUD target, disables the collider and hands off to MoveToHUD. MoveToHUD reparents
 * the object under the GUI camera and builds curves that Update follows until the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class Pickup : WorldObject 
{
    private const float SUCKUPTIME = 0.3f;
    /// <summary>
    /// DoPickup casts these values straight to Inventory.eInvItem, Weapon.eWeapon and eWorldObj and
    /// compares them with the weapon's world object type, so each number carries meaning and the
    /// declaration order does not.
    /// </summary>
    public enum ePickupItem
    {
        PICKUP_ITEM_KEY         = 1,
		PICKUP_ITEM_BOMB        = 0,
		PICKUP_ITEM_RAGIFIER    = 6,
		PICKUP_ITEM_ELECTRICBEAM = 7,
        PICKUP_ITEM_ELECTRICSHOOTER = 8,
        PICKUP_ITEM_FIREBLASTER = 9,
        PICKUP_ITEM_FIREMEGAZOOKA = 10,
        PICKUP_ITEM_MEATBALLSHOOTER = 11,
        PICKUP_ITEM_MEGAZOOKA = 12,
        PICKUP_ITEM_PLASMABEAM = 13,
        PICKUP_ITEM_PLASMABLASTER = 14,
        PICKUP_ITEM_WATERBEAM = 15,
        PICKUP_ITEM_WATERBLASTER = 16,
		PICKUP_ITEM_REDBOOK		= 2,
		PICKUP_ITEM_GREENBOOK	= 3,
		PICKUP_ITEM_BLACKBOOK	= 4,
		PICKUP_ITEM_BLUEBOOK	= 5,
		PICKUP_ITEM_HEALTH_SMALL = 69,
        PICKUP_ITEM_HEALTH_LARGE = 70,
        PICKUP_ITEM_HEALTH_CONTAINER = 71,
        PICKUP_ITEM_ENERGY_SMALL = 72,
        PICKUP_ITEM_ENERGY_LARGE = 73,
        PICKUP_ITEM_ENERGY_CONTAINER = 74,
        PICKUP_ITEM_TREASURE        = 75,
        PICKUP_ITEM_NONE	        = 76
    }
	
	/// <summary>
	/// Create casts these values to eWorldObj to spawn the matching object, so the number, not the
	/// declaration order, selects what is spawned.
	/// </summary>
	public enum ePickupType
	{
        PICKUP_KEY                  = 45,
		PICKUP_BOMB     			= 44,
		PICKUP_HEALTH_SMALL    	    = 46,
		PICKUP_HEALTH_LARGE    		= 47,
		PICKUP_HEALTH_CONTAINER		= 48,
		PICKUP_ENERGY_SMALL			= 49,
        PICKUP_ENERGY_LARGE     	= 50,
        PICKUP_ENERGY_CONTAINER     = 51,
		PICKUP_TREASURE				= 52,
		PICKUP_REDBOOK				= 53,
		PICKUP_GREENBOOK			= 54,
		PICKUP_BLACKBOOK			= 55,
		PICKUP_BLUEBOOK				= 56,
		PICKUP_RAGIFER				= 57,
		PICKUP_ELECTRICBEAM			= 58,
		PICKUP_ELECTRICSHOOTER		= 59,
		PICKUP_FIREBLASTER			= 60,
		PICKUP_FIREMEGAZOOKA		= 61,
        PICKUP_PLASMABEAM           = 64,
        PICKUP_PLASMABLASTER        = 65,
		PICKUP_MEATBALLSHOOTER		= 62,
		PICKUP_MEGAZOOKA			= 63,
        PICKUP_WATERBEAM            = 66,
        PICKUP_WATERBLASTER         = 67,
        PICKUP_NONE                 = 76
	}

    /// <summary>
    /// Selects the branch DoPickup runs.
    /// </summary>
    public ePickupItem pickupItem;
    /// <summary>
    /// Sign of the vertical bulge added during the slide to the HUD, set in MoveToHUD.
    /// </summary>
    private float m_dir = 0f;
    /// <summary>
    /// Update does nothing until Spawn has chosen an offset and set this.
    /// </summary>
    private bool bSpawned = false;
    private bool m_bInterping = true;
    /// <summary>
    /// Arc parameter running from 0 to 3.14. It feeds the sine for height and also scales the
    /// horizontal offset.
    /// </summary>
    private float m_time = 0f;
    /// <summary>
    /// The arc advances 4 units of m_time per second, so it takes about 3.14 / 4 ≈ 0.79 s.
    /// </summary>
    private float speed = 4f;
    /// <summary>
    /// Peak rise of the arc. Near m_time ≈ 1.57 the sine is 1, so y ≈ 1 + 4 = 5 during a spawn.
    /// </summary>
    private float height = 4f;
    private float explodeDistMax = 2f;
    private float explodeDistMin = 1f;
    /// <summary>
    /// Counts down in seconds only after the arc ends. Contact cannot collect the pickup until it
    /// reaches zero.
    /// </summary>
    private float m_pickupDelay = 0.6f;
    private Vector3 m_origPos;
    /// <summary>
    /// Horizontal step per unit of m_time. x maps to world x and y maps to world z, so the landing
    /// point is m_origPos + offset × 3.14.
    /// </summary>
    private Vector2 m_offset;
    /// <summary>
    /// Slide target and start point, both in the GUI camera's local space.
    /// </summary>
    private Vector3 m_hudLocation = Vector3.zero;
    private Vector3 m_pickupLocation = Vector3.zero;
    /// <summary>
    /// When false, OnTriggerEnter ignores the pawn, but OnCollisionEnter can still collect.
    /// </summary>
    private bool m_bCanSuckup = true;
    private bool bPlayerInCollision = false;
    private bool bPlayerInTrigger = false;

    /// <summary>
    /// Set once the item is applied, so later calls to DoPickup return at once.
    /// </summary>
    private bool m_bPickedup;

    // Magnet motion
    private float m_slidePercent = 0f;
    /// <summary>
    /// MoveToHUD switches this to SlideToLocation, and Update sets it back to Idle when the slide
    /// completes.
    /// </summary>
    enum AnimationState
    {
        Idle,
        Shrinking,
        SlideToLocation
    }
    AnimationState m_state = AnimationState.Idle;
    /// <summary>
    /// HUD height with the width stretched to the screen's aspect, used to map viewport coordinates
    /// into GUI camera space.
    /// </summary>
    Vector2 screenSize;

    /// <summary>
    /// MoveToHUD replaces these with freshly built curves, so values assigned in the inspector are
    /// overwritten.
    /// </summary>
    public AnimationCurve xSlide, ySlide, zSlide, Scale;

    public static Pickup Create(ePickupType pickup)
    {
        // The object created for the cast id must be a Pickup, or the cast throws.
        return (Pickup)WorldObject.Create((eWorldObj)pickup);
    }

    
    void Start()
    {
        // Example: a 1024x768 HUD has aspect 1.333 and a 1920x1080 screen has aspect 1.778, so
        // scale is 1.333 and screenSize becomes (1365.3, 768).
        float pickupAspect = NUSingletonMonoBehaviour<HUD>.Instance.HUDWidthHeight().x / NUSingletonMonoBehaviour<HUD>.Instance.HUDWidthHeight().y;
        float actualAspect = (float)Screen.width / Screen.height;
        float scale = actualAspect / pickupAspect;
        screenSize = new Vector2(NUSingletonMonoBehaviour<HUD>.Instance.HUDWidthHeight().x * scale, NUSingletonMonoBehaviour<HUD>.Instance.HUDWidthHeight().y);
        StartCoroutine("Spawn");
    }

    /// <summary>
    /// Tries at most 20 candidate offsets, one per end of frame. This delays bSpawned by up to 20
    /// frames.
    /// </summary>
    IEnumerator Spawn() {
        Debug.ClearDeveloperConsole();
        bool hitFloor = false;
        // Launches from a fixed height of 1, whatever the spawn height was.
        m_origPos = new Vector3(transform.position.x, 1f, transform.position.z);
        int count = 0;
        Vector2 inRoom = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().GetPositionInRoom(m_origPos);

        while (!hitFloor && count < 20) {
            float explodeDist = Random.Range(explodeDistMin, explodeDistMax);
            // Random.Range(0,2) on ints gives 0 or 1, so the first term is -1 or +1. Example: +1,
            // inRoom.x = 0.5 and explodeDist = 1.5 give 1 − 0.75 = 0.25.
            m_offset.x = (Random.Range(0,2)*2-1) - inRoom.x * explodeDist;
            m_offset.y = (Random.Range(0,2)*2-1) - inRoom.y * explodeDist; 

            hitFloor = HitFloor();
            ++count;
            yield return new WaitForEndOfFrame();
        }

        // With a zero offset the object just rises and falls in place.
        if (!hitFloor) {
            Debug.Log("Failed to find a good place to spawn for distance: ");
            m_offset = Vector2.zero;
        }
        

        bSpawned = true;
    }

    public void CanSuckUp(bool suck)
    {
        m_bCanSuckup = suck;
    }

    bool HitFloor() {
        // Tests the arc's end point, which matches Update at m_time = 3.14. The cast starts from
        // height 20 and reaches down to y = −5.
        Vector3 origin = new Vector3(m_origPos.x + m_offset.x * 3.14f, 20f, m_origPos.z + (m_offset.y * 3.14f));
        RaycastHit hit;
        LayerMask mask = (1 << Globals.LAYER_OBSTACLE) | (1 << Globals.LAYER_PICKUP);
        float dist = 25f;
        Physics.SphereCast(origin, 1f, Vector3.down, out hit, dist, mask);
        // A wide sphere that meets the obstacle layer rejects the spot even if floor lies below,
        // keeping a margin from it.
        if (hit.collider != null && hit.collider.gameObject.layer == Globals.LAYER_OBSTACLE) {
            return false;
        }
        // Reached only when the sphere hit nothing or hit a non-obstacle collider.
        Physics.Raycast(origin, Vector3.down, out hit, dist, mask);
        // Only a direct hit on the pickup layer counts as floor.
        if (hit.collider != null && hit.collider.gameObject.layer == Globals.LAYER_PICKUP) {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Pawn contact sets a flag so Update can still collect the pickup when the delay ends, because
    /// this callback does not fire again while contact lasts.
    /// </summary>
    void OnCollisionEnter( Collision other )
    {
        if (other.gameObject.GetComponent<Pawn>() != null)
        {
            bPlayerInCollision = true;
            if (m_pickupDelay <= 0f)
            {
                DoPickup();
            }
        }
		else if( m_time > 1.6f && other.gameObject.GetComponent<Pickup>() == null )
		{
			transform.position = other.contacts[0].point + other.contacts[0].normal;
		}
    }

    void OnTriggerEnter(Collider other)
    {
        if (!m_bCanSuckup)
            return;
        if (other.gameObject.GetComponent<Pawn>() != null)
        {
            bPlayerInTrigger = true;
            if (m_pickupDelay <= 0f)
            {
                DoPickup();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Clearing the flag stops Update's delay-end check from collecting after the pawn has
        // left.
        if (other.gameObject.GetComponent<Pawn>() != null)
        {
            bPlayerInTrigger = false;
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.GetComponent<Pawn>() != null)
        {
            bPlayerInCollision = false;
        }
    }

    /// <summary>
    /// Called from the collision and trigger callbacks and from Update. Branches that refuse the
    /// item return before m_bPickedup is set, so a later contact retries.
    /// </summary>
    public void DoPickup()
    {
        if (m_bPickedup)
            return;
        PlayerPawn player = Globals.GetPlayer();
        PlayerWeapon weapon = (PlayerWeapon)player.GetWeapon();
        m_origPos = transform.position;
        switch (pickupItem)
        {
            case (ePickupItem.PICKUP_ITEM_KEY):
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxNewRecord");
                NUSingleton<Inventory>.Instance.AddItem((Inventory.eInvItem)pickupItem);
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.healthLocation;
                NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("KEY");
                break;
            case (ePickupItem.PICKUP_ITEM_BOMB):
                PlaySound();
                NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.BOMB);
                NUSingleton<Inventory>.Instance.AddItem((Inventory.eInvItem)pickupItem);
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.bombLocation;
                break;

            case (ePickupItem.PICKUP_ITEM_REDBOOK):
            case (ePickupItem.PICKUP_ITEM_GREENBOOK):
            case (ePickupItem.PICKUP_ITEM_BLACKBOOK):
            case (ePickupItem.PICKUP_ITEM_BLUEBOOK):
				// A book is refused while the player is using an item.
				if( player.UsingItem() )
				{
                    return;
				}
				PlaySound();
				NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.BOOK);
				// Runs before AddItem, so only books already held are dropped.
				DumpOtherBooks();
				NUSingleton<Inventory>.Instance.AddItem((Inventory.eInvItem)pickupItem);
				m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.bookLocation;
				break;
            case (ePickupItem.PICKUP_ITEM_RAGIFIER):
            case (ePickupItem.PICKUP_ITEM_ELECTRICBEAM):
            case (ePickupItem.PICKUP_ITEM_ELECTRICSHOOTER):
            case (ePickupItem.PICKUP_ITEM_FIREBLASTER):
            case (ePickupItem.PICKUP_ITEM_FIREMEGAZOOKA):
            case (ePickupItem.PICKUP_ITEM_MEATBALLSHOOTER):
            case (ePickupItem.PICKUP_ITEM_MEGAZOOKA):
            case (ePickupItem.PICKUP_ITEM_PLASMABEAM):
            case (ePickupItem.PICKUP_ITEM_PLASMABLASTER):
			case (ePickupItem.PICKUP_ITEM_WATERBEAM):
			case (ePickupItem.PICKUP_ITEM_WATERBLASTER):
                // An owned or currently equipped weapon stays on the ground.
                if (NUSingleton<Inventory>.Instance.HasItem((Inventory.eInvItem)pickupItem) || pickupItem == (ePickupItem)weapon.GetWorldObjectType())
				{
                    return;
				}
				else
				{
	                PlaySound();
	                NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.SWITCHWEAPONS, 2f);
	                NUSingleton<Inventory>.Instance.AddItem((Inventory.eInvItem)pickupItem);
	                player.SetWeapon((Weapon.eWeapon)pickupItem);
	                // The camera focus and new-weapon sound run only for a weapon not yet seen,
	                // and not during a room transition.
	                if (!NUSingletonMonoBehaviour<GameManager>.Instance.WeaponSeen((eWorldObj)pickupItem) && !NUSingletonMonoBehaviour<GameManager>.Instance.IsDoingRoomTransition())
	                {
						NUSingletonMonoBehaviour<GameCamera>.Instance.DoFocusCamera(2f, player.gameObject, 1.5f, 3f);
	                    PlayerWeapon pw = (PlayerWeapon)player.GetWeapon();
	                    if (pw.NewWeaponSound != string.Empty)
	                    {
	                        NUSingletonMonoBehaviour<SoundManager>.Instance.Play(pw.NewWeaponSound);
	                    }
	                }
	                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.energyLocation;
				}
				break;
            case (ePickupItem.PICKUP_ITEM_HEALTH_SMALL):
				// At full health the collider becomes a trigger so the player passes through.
				// Re-entering the trigger later retries, provided m_bCanSuckup is true.
				if( player.GetHealth() == player.GetMaxHealth() ){
					gameObject.GetComponent<Collider>().isTrigger = true;
					return;
				}
				NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("HEART");
                PlaySound();
                player.AddHealth( 1 );
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.healthLocation;
                break;
            case (ePickupItem.PICKUP_ITEM_HEALTH_LARGE):
				if( player.GetHealth() == player.GetMaxHealth() ){
					gameObject.GetComponent<Collider>().isTrigger = true;
					return;
				}
				NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("HEART");
                PlaySound();
                player.AddHealth( 4 );
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.healthLocation;
                break;
            case (ePickupItem.PICKUP_ITEM_HEALTH_CONTAINER):
                NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("HEART");
                PlaySound();
                player.AddMaxHealth( 4 );
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.healthLocation;
                break;
            case (ePickupItem.PICKUP_ITEM_ENERGY_SMALL):
				if( !weapon.CanAddEnergy() ){
					gameObject.GetComponent<Collider>().isTrigger = true;
					return;
				}
                PlaySound();
				weapon.AddEnergy( 25 );
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.energyLocation;
                break;
            case (ePickupItem.PICKUP_ITEM_ENERGY_LARGE):
				if( !weapon.CanAddEnergy() ){
					gameObject.GetComponent<Collider>().isTrigger = true;
					return;
				}
                PlaySound();
				weapon.AddEnergy( 100 );
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.energyLocation;
                break;
            case (ePickupItem.PICKUP_ITEM_ENERGY_CONTAINER):
				if( !weapon.CanAddEnergyLevel() ){
					gameObject.GetComponent<Collider>().isTrigger = true;
					return;
				}
                NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.UPGRADE);
                // The 0.5 s delay lands before Destroy, since the slide lasts about 1 / 1.5 ≈ 0.67
                // s.
                Invoke( "WeaponUpgradeSound", 0.5f );
				weapon.AddMaxEnergy(1);
                m_hudLocation = NUSingletonMonoBehaviour<HUD>.Instance.energyLocation;
                break;
            // m_hudLocation is not set here, so the slide targets whatever it already holds,
            // initially Vector3.zero.
            case (ePickupItem.PICKUP_ITEM_TREASURE):
                Treasure.PickupTreasure();
                PlaySound();
                NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.TREASURE);
                NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("TREASURE");
                break;
        }
        m_bPickedup = true;
        // Disabling the collider stops further collision and trigger callbacks during the slide.
        GetComponent<Collider>().enabled = false;
        MoveToHUD();
    }

	/// <summary>
	/// Black and blue books share one if/else, so at most one of them drops; red and green are
	/// checked on their own. Each drop removes one copy and respawns it here with suck-up disabled,
	/// so its trigger ignores the pawn standing on it.
	/// </summary>
	void DumpOtherBooks()
	{
		if( NUSingleton<Inventory>.Instance.GetCount( Inventory.eInvItem.INV_BLACKBOOK ) > 0 ){
			NUSingleton<Inventory>.Instance.RemoveItem( Inventory.eInvItem.INV_BLACKBOOK );
			Pickup pickup = Pickup.Create( ePickupType.PICKUP_BLACKBOOK );
			pickup.transform.position = transform.position;
			pickup.CanSuckUp(false);
            NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.MAXBOOKS);
        } else if( NUSingleton<Inventory>.Instance.GetCount( Inventory.eInvItem.INV_BLUEBOOK ) > 0 ){
			NUSingleton<Inventory>.Instance.RemoveItem( Inventory.eInvItem.INV_BLUEBOOK );
			Pickup pickup = Pickup.Create( ePickupType.PICKUP_BLUEBOOK );
			pickup.transform.position = transform.position;
			pickup.CanSuckUp(false);
            NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.MAXBOOKS);
        }
		if( NUSingleton<Inventory>.Instance.GetCount( Inventory.eInvItem.INV_REDBOOK ) > 0 ){
			NUSingleton<Inventory>.Instance.RemoveItem( Inventory.eInvItem.INV_REDBOOK );
			Pickup pickup = Pickup.Create( ePickupType.PICKUP_REDBOOK );
			pickup.transform.position = transform.position;
			pickup.CanSuckUp(false);
            NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.MAXBOOKS);
        }
		if( NUSingleton<Inventory>.Instance.GetCount( Inventory.eInvItem.INV_GREENBOOK ) > 0 ){
			NUSingleton<Inventory>.Instance.RemoveItem( Inventory.eInvItem.INV_GREENBOOK );
			Pickup pickup = Pickup.Create( ePickupType.PICKUP_GREENBOOK );
			pickup.transform.position = transform.position;
			pickup.CanSuckUp(false);
            NUSingletonMonoBehaviour<TutorialManager>.Instance.AddTutorial(TutorialManager.eTut.MAXBOOKS);
        }
	}

    void MoveToHUD() 
    {
        // Viewport coordinates run 0 to 1. Subtracting 0.5 centres them before scaling, so
        // viewport (0.75, 0.5) with screenSize (1365, 768) gives local (341, 0, 0).
        Vector2 viewLocation = Camera.main.WorldToViewportPoint(transform.position);
        transform.parent = NUSingletonMonoBehaviour<HUD>.Instance.guiCamera.transform;
        transform.localPosition = new Vector3((viewLocation.x - .5f) * screenSize.x, (viewLocation.y - .5f) * screenSize.y, 0f);
        transform.localScale = new Vector3(40f, 40f, 40f);
        m_pickupLocation = transform.localPosition;
        // Moving to the HUD layer lets the GUI camera render it.
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("HUD"));
            m_slidePercent = 0f;
            m_state = AnimationState.SlideToLocation;

            xSlide = new AnimationCurve();
            ySlide = new AnimationCurve();
            zSlide = new AnimationCurve();
            Scale = new AnimationCurve();
            
            // If the start is below the target, m_dir is −1 and the path sags below the straight
            // line mid-slide; otherwise it bows above it.
            m_dir = m_pickupLocation.y < m_hudLocation.y ? -1f : 1f;
            xSlide.AddKey(0f, m_pickupLocation.x);
            xSlide.AddKey(1f, m_hudLocation.x);
            ySlide.AddKey(0f, m_pickupLocation.y);
            ySlide.AddKey(1f, m_hudLocation.y);
            zSlide.AddKey(0f, m_pickupLocation.z);
            zSlide.AddKey(1f, m_hudLocation.z);
            // Scale shrinks from 40 to 20 over the first 80% of the slide, then to 0.
            Scale.AddKey(0f, 40f);
            Scale.AddKey(.8f, 20f);
            Scale.AddKey(1f, 0f);

            // Needs a child named "Mesh Container". Parenting the particles and trail to it makes
            // them move, scale and get destroyed with the pickup.
            Transform container = transform.FindChild("Mesh Container");
            GameObject particles = Instantiate(Resources.Load("Prefabs/Pickups/Pickup Particles")) as GameObject;
            particles.transform.parent = container;
            particles.transform.localPosition = Vector3.zero;

            GameObject trail = Instantiate(Resources.Load("Prefabs/Pickups/Item Trail")) as GameObject;
            trail.transform.parent = container;
            trail.transform.localPosition = new Vector3(0f, 0f, .1f);
            TrailRenderer tr = trail.GetComponent<TrailRenderer>();
            // Puts the trail in the same sorting layer as the HUD-layer object.
            tr.sortingLayerName = "HUD";
    }

    void WeaponUpgradeSound()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWeaponUpgrade");
    }

	/// <summary>
	/// Static, so every pickup shares it. Several pickups collected within 100 ms produce one
	/// sound.
	/// </summary>
	private static System.DateTime m_lastTime = System.DateTime.Now;
    
    void PlaySound() {
		if( System.DateTime.Now.Subtract( m_lastTime ).TotalMilliseconds > 100 ){
        	NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxPickup");
			m_lastTime = System.DateTime.Now;
		}
    }

    void Cleanup()
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// The arc plays first, then the delay counts down, and the slide branch runs independently
    /// once MoveToHUD has started it.
    /// </summary>
    void Update() 
    {
        if( !bSpawned ){
            return;
        }
        if( m_time < 3.14f && m_bInterping ){
            m_time += Time.deltaTime * speed;
            // The clamp makes the arc end exactly at the tested floor spot, with y = 1 + sin(3.14)
            // × 4 ≈ 1.006 for a spawn.
            m_time = Mathf.Min( m_time, 3.14f );

            gameObject.GetComponent<Rigidbody>().MovePosition(new Vector3(m_origPos.x + m_offset.x * m_time, m_origPos.y + (Mathf.Sin(m_time) * height), m_origPos.z + m_offset.y * m_time));
        }else
        if( m_pickupDelay > 0f ){
            m_bInterping = false;
            m_pickupDelay -= Time.deltaTime;
            if (m_pickupDelay <= 0f)
            {
                // Handles a pawn that touched the pickup during the delay, since its enter
                // callback has already fired.
                if (bPlayerInCollision || bPlayerInTrigger)
                {
                    DoPickup();
                }
            }
        }
        if (m_state == AnimationState.SlideToLocation)
        {
            // Advances 1.5 per second, so the slide takes about 0.67 s. Clamp01 makes the value
            // reach exactly 1, which the equality test below relies on.
            m_slidePercent = Mathf.Clamp01(m_slidePercent + Time.deltaTime * 1.5f);

            transform.localPosition = new Vector3(xSlide.Evaluate(m_slidePercent), ySlide.Evaluate(m_slidePercent), zSlide.Evaluate(m_slidePercent));
            float sine = Mathf.Sin(m_slidePercent * Mathf.PI) * m_dir;
            // Adds a bulge of up to 50 units at the midpoint, where sin(π/2) = 1.
            transform.localPosition = transform.localPosition + new Vector3(0f, sine * 50f, 0f);
            transform.localScale = Vector3.one * Scale.Evaluate(m_slidePercent);
            if (m_slidePercent == 1f)
            {
                m_state = AnimationState.Idle;
                Cleanup();
            }
        }
        else if (m_state == AnimationState.Shrinking)
        {
        }
    }
}
