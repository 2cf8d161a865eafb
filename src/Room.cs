using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Drives one room: exits, obstacles, decorations, enemy and boss spawning, timed floor panel
/// drops, and unlocking plus treasure once cleared.
/// </summary>
public class Room : MonoBehaviour
{
	private const float INITIAL_FLOOR_TIMER = 5.0f;
	private const float RECURRING_FLOOR_TIMER = 2.0f;
	
	private List<EnemySpawn> m_spawnPoints;
	private List<FloorPanel> m_floorPanels;
	private List<int> m_badSpots;
	private int m_iTotalSpawned;
	private int m_iTotalActive;
	private bool m_bActivated;
	private bool m_bComplete;
	private int m_iSpawnRequirement;
	private int m_iConcurrentLimit;
	private bool m_bInitialSpawnComplete;
	private float m_fSpawnDelay;
	private bool m_bHasPlayerStart;
	private bool m_bHasPlayerEnd;
	private bool m_bNorthExit;
	private bool m_bSouthExit;
	private bool m_bEastExit;
	private bool m_bWestExit;
	public bool m_bKey;
	public bool m_bDeadEnd;
	private Globals.eDirection m_lockedExit = Globals.eDirection.NONE;
	public int m_depth = -1;
	Navigation navigation;
	private int m_iLevel;
	private int m_iRoomCount;
	private int m_iNextFloor = -1;
	public bool m_bSpawnedBoss;
	public bool m_bMurderComplete;
	public bool m_bForceComplete;
	private float m_fFloorTimer;
	private List<Enemy> m_enemyList;
	
	// Use this for initialization
	void Awake ()
	{
		//Init dynamic objects
		m_floorPanels = new List<FloorPanel>();
		m_spawnPoints = new List<EnemySpawn>();
		m_enemyList = new List<Enemy>();
		m_badSpots = new List<int>();

		Map map = FindObjectOfType<Map>();

		if ( map )
		{
			map.RegisterRoom( gameObject );
		}
	}

	public void ShowExit()
	{
		var  exithole = transform.FindChild( "geo/base/exit_hole" ).gameObject;
		exithole.GetComponent<Animator>().SetTrigger( "open" );
	}

	public int GetRoomCount()
	{
		return m_iRoomCount;
	}

	/// <summary>
	/// Exits must be set before GenerateObstacles runs, because obstacle placement reads the exit
	/// flags to keep doorways clear. The "nav" child is activated first so the Navigation lookup
	/// below finds it.
	/// </summary>
	public void Configure( bool start, bool end, bool north, bool south, bool east, bool west, Globals.eDirection lockedExit, bool key, int depth, bool deadend)
	{
		var navTransform = transform.FindChild( "nav" );
		navTransform.gameObject.SetActive( true );

		navigation = GetComponentInChildren<Navigation>();
		
		m_lockedExit = lockedExit;
		m_bKey = key;
		m_depth = depth;
		m_bDeadEnd = deadend;
		//Config spawn start/end if these are/aren't the start/end rooms
		if ( start )
		{
			// A start room keeps its player start marker; other rooms hide it.
			m_bHasPlayerStart = true;
		}
		else
		{
			var playerStart = transform.FindChild( "geo/playerstart" );
			if ( playerStart != null && playerStart.gameObject )
			{
				playerStart.gameObject.SetActive(false);
			}
		}
		
		if ( end )
		{
			m_bHasPlayerEnd = true;
		}
		else
		{
			var mapExit = transform.FindChild( "geo/mapexit" );
			if ( mapExit != null && mapExit.gameObject ) 
			{
				mapExit.gameObject.SetActive(false);
			}
		}
		
		//Config the exits before we generate obstacles, that way no obstacles spawn on exits.
		if ( north )
		{
			m_bNorthExit = true;
			transform.FindChild( "geo/northwall/northwall_exit" ).gameObject.SetActive( true );
			transform.FindChild( "geo/northwall/northwall_noexit" ).gameObject.SetActive( false );
		}
		else
		{
			transform.FindChild( "geo/northwall/northwall_exit" ).gameObject.SetActive( false );
			transform.FindChild( "geo/northwall/northwall_noexit" ).gameObject.SetActive( true );
		}
		
		if ( south )
		{
			m_bSouthExit = true;
			transform.FindChild( "geo/southwall/southwall_exit" ).gameObject.SetActive( true );
			transform.FindChild( "geo/southwall/southwall_noexit" ).gameObject.SetActive( false );
		}
		else
		{
			transform.FindChild( "geo/southwall/southwall_exit" ).gameObject.SetActive( false );
			transform.FindChild( "geo/southwall/southwall_noexit" ).gameObject.SetActive( true );
		}
		
		if ( east )
		{
			m_bEastExit = true;
			transform.FindChild( "geo/eastwall/eastwall_exit" ).gameObject.SetActive( true );
			transform.FindChild( "geo/eastwall/eastwall_noexit" ).gameObject.SetActive( false );
		}
		else
		{
			transform.FindChild( "geo/eastwall/eastwall_exit" ).gameObject.SetActive( false );
			transform.FindChild( "geo/eastwall/eastwall_noexit" ).gameObject.SetActive( true );
		}
		
		if ( west )
		{
			m_bWestExit = true;
			transform.FindChild( "geo/westwall/westwall_exit" ).gameObject.SetActive( true );
			transform.FindChild( "geo/westwall/westwall_noexit" ).gameObject.SetActive( false );
		}
		else
		{
			transform.FindChild( "geo/westwall/westwall_exit" ).gameObject.SetActive( false );
			transform.FindChild( "geo/westwall/westwall_noexit" ).gameObject.SetActive( true );
		}
		
		// Order matters: obstacles mark nav cells unusable, and spawn points are filtered against
		// those cells just below.
		GenerateObstacles();
		Decorate();

		//Find spawn points
		EnemySpawn[] spawnPts = gameObject.GetComponentsInChildren<EnemySpawn>();
		foreach ( EnemySpawn spawnPt in spawnPts )
		{
			// Spawn points sitting on a cell taken by an obstacle are left out, so enemies never
			// spawn inside one.
			if ( navigation.IsUsable( spawnPt.GetNavIndex() ) )
			{
				m_spawnPoints.Add( spawnPt );
				spawnPt.Configure( this );
			}
		}
	}
	
	public bool HasPlayerEnd()
	{
		return m_bHasPlayerEnd;
	}
	
	private void Decorate()
	{
		Transform[] potentialMountPoints = GetComponentsInChildren<Transform>();
		foreach ( Transform point in potentialMountPoints )
		{
			if ( point.name == "mount_point" )
			{
                // Each mount point gets a decorator with a two in three chance, since Range(0, 3)
                // returns 0, 1 or 2.
                if (Random.Range(0, 3) > 0)
                {
				GameObject decorator = Theme.Instance.GetDecorator();
    
				if ( decorator )
				{
					decorator.transform.position = point.transform.position;
					decorator.transform.rotation = point.transform.rotation;
					decorator.transform.parent = point.transform;
				}
                }
			}
		}
	}
	
	//Get the nav grid for this room. Used for grid to world conversions.
	public Navigation GetNavigation()
	{
		return navigation;
	}
	
	//Generate the obstacles that are populated in each room.
	private void GenerateObstacles()
	{
		// Nav indices in m_badSpots are kept free of obstacles. Floor panels also add their own
		// cells here so that panels don't overlap each other or obstacles.
		int requiredObstacles = Theme.Instance.GetNumberOfRequiredObstacles();
		int iObstaclesGenerated = 0;

		// Block start/end entrances
		if ( m_bHasPlayerStart || m_bHasPlayerEnd )
		{
			m_badSpots.Add( 19 );
			m_badSpots.Add( 20 );
			m_badSpots.Add( 27 );
			m_badSpots.Add( 28 );
		}

		//Block exits
		if ( m_bNorthExit )
		{
			m_badSpots.Add( 3 );
			m_badSpots.Add( 4 );
			m_badSpots.Add( 11 );
			m_badSpots.Add( 12 );
		}
		
		if ( m_bSouthExit )
		{
			m_badSpots.Add( 35 );
			m_badSpots.Add( 36 );
			m_badSpots.Add( 43 );
			m_badSpots.Add( 44 );
		}
		
		if ( m_bEastExit )
		{
			m_badSpots.Add( 22 );
			m_badSpots.Add( 23 );
			m_badSpots.Add( 30 );
			m_badSpots.Add( 31 );
		}
		
		if ( m_bWestExit )
		{
			m_badSpots.Add( 16 );
			m_badSpots.Add( 17 );
			m_badSpots.Add( 24 );
			m_badSpots.Add( 25 );
		}
		
		//Find floor panels in the room, make sure none of them overlap with eachother or with other things
		if ( !m_bHasPlayerEnd )
		{
			FloorPanel[] floorPanels = GetComponentsInChildren<FloorPanel>();
			foreach ( FloorPanel panel in floorPanels )
			{
				//See if any of the indices we're going to use are blocked
				bool bIsViable = true;

				foreach ( int usedIndex in panel.usedNavIndices )
				{
					if ( m_badSpots.Contains( usedIndex ) )
					{
						bIsViable = false;
						break;
					}
				}
				
				if ( bIsViable )
				{
					//Panel is viable
					m_floorPanels.Add( panel );
					// The drop countdown only starts if at least one panel is viable. With no
					// panels the timer stays zero and UpdateFloorPanels does nothing.
					m_fFloorTimer = INITIAL_FLOOR_TIMER;
					
					//Block bad spots for panels
					foreach ( int panelNavIndex in panel.usedNavIndices )
					{
				    	int i = panelNavIndex;
						if ( !m_badSpots.Exists(  (int x) => {return x == i;}  ) )
						{ 
							m_badSpots.Add( panelNavIndex );
						}
					}
				}
			}
		}
		
		// Caps the placement loop: every pick, placed or rejected, uses up one try.
		int tries = 40;
		//Generate obstacles
		while ( iObstaclesGenerated < requiredObstacles && tries > 0 )
		{
			Vector2 randomPoint = new Vector2();
			
			// Int Range excludes the max, so x is 1 to 5 and y is 1 to 3, which keeps the outer
			// ring of the grid clear.
			randomPoint.x = Random.Range( 1, 6 );
			randomPoint.y = Random.Range( 1, 4 );
			
			if ( navigation == null )
			{
				Debug.LogError( "Unhide your nav grid in the rooms." );
			}
			
			int iRandomIndex = navigation.GridToIndex( randomPoint );
			if ( !navigation.IsUsable( iRandomIndex ) )
			{
				--tries;
				continue;
			}
			
			if ( m_badSpots.Exists(   (int x) => {return x == iRandomIndex;}   ) )
			{
				--tries;
				continue;
			}
			
			Vector3 newPosition = navigation.GridToWorld( randomPoint );
			Obstacle ob = Theme.Instance.GetObstacle();
			ob.transform.position = newPosition;
			ob.transform.parent = gameObject.transform;
			ob.transform.Rotate( Vector3.up, Random.Range( 0, 360 ) );
			ob.Configure( randomPoint );

			// Marks the cell unusable so later placement, spawn and treasure checks skip it.
			navigation.SetUsable( randomPoint, false );
			if ( !m_badSpots.Exists(  (int x) => {return x == iRandomIndex;}  ) )
			{
				m_badSpots.Add( iRandomIndex );
			}
			
			++iObstaclesGenerated;
			--tries;
		}
		
		// tries also reaches zero when the last obstacle is placed on the 40th try, so this warning
		// can fire even on success.
		if ( tries <= 0 )
		{
			Debug.LogWarning( "Couldn't place all the required objects in this room" );
		}
	}
	
	//For solo play, configure the room as a start room with all exits open
	public void SoloPlay()
	{
		Configure( true, false, true, true, true, true, Globals.eDirection.NONE, false, 0, false );
	}
	
	/// <summary>
	/// Doors close behind the player. Only the first door plays the close sound so it isn't
	/// repeated. Doors stay untriggerable until the room is cleared, unless it was already
	/// complete.
	/// </summary>
	public void ActivateRoom( int level, int roomsCompleted )
	{
		m_iLevel = level;
		m_iRoomCount = roomsCompleted;
		bool bIsFirst = false;
		foreach( Door currentDoor in GetComponentsInChildren<Door>() )
		{
			if ( !bIsFirst )
			{
				currentDoor.PlayCloseSound();
				bIsFirst = true;
			}
			currentDoor.Activate( this );
			if ( !m_bComplete )
			{
				currentDoor.SetTriggerable( false );
			}
		}
		
		if ( m_bComplete )
		{
			return;
		}
		
		//If this room has a locked exit, lock that door.
		foreach ( Door currentDoor in GetComponentsInChildren<Door>() )
		{
			if ( currentDoor.exitType == m_lockedExit )
			{
				currentDoor.SetLocked( true );
			}
		}
		
		Invoke( "PlayLockSound", 1.4f );
		
		//Figure out how many enemies this room will spawn.
		m_iSpawnRequirement = Challenge.GetNumberOfEnemies( level, m_iRoomCount );
		
		//Snap on All the Obstacles so they don't pop in
		foreach( Obstacle ob in GetComponentsInChildren<Obstacle>() )
		{
			ob.Activate();
		}
		
		//Turn on pew valve steam sound effects
		foreach ( SewersPipeSteam pSteam in GetComponentsInChildren<SewersPipeSteam>() )
		{
			pSteam.enabled = true;
		}
		
		//Figure out how many can be around at any one time, and how fast they will spawn
		m_iConcurrentLimit = Challenge.GetConcurrentEnemies( level, m_iRoomCount );

		// First spawn waits 1.8s after activation, unless the empty-room rule in Update zeroes the
		// delay.
		m_fSpawnDelay = 1.8f;

		m_bActivated = true;
	}
	
	public int RemainingEnemyCapacity()
	{
		return m_iConcurrentLimit - m_iTotalActive;
	}
	
	private void PlayLockSound()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/SFXDoorLock" );
	}
	
	void Update()
	{		
		// && binds tighter than ||, so m_bForceComplete alone triggers completion, even in the end
		// room. The end room otherwise never completes through this path.
		if ( m_bActivated 
		    && m_iTotalActive <= 0 
		    && m_iTotalSpawned >= m_iSpawnRequirement 
		    && !m_bComplete
		    && !m_bHasPlayerEnd
		    || m_bForceComplete)
		{
			RoomComplete();
		}
		
		if ( m_bComplete || m_bForceComplete || m_bMurderComplete )
		{
			return;
		}

		//Do enemy spawn timers and checks before spawning
		if ( m_fSpawnDelay > 0.0f )
		{
			m_fSpawnDelay -= Time.deltaTime;
		}
		
		//If the room is empty, and the requirement means a spawn instantly
		if ( ( m_iTotalActive == 0 ) && ( m_iTotalSpawned < m_iSpawnRequirement ) )
		{
			m_fSpawnDelay = 0.0f;
		}

		if ( m_fSpawnDelay <= 0.0f )
		{
			bool boss = m_bHasPlayerEnd && !m_bSpawnedBoss;
			//Keep spawning enemies until you've spawned your requirement subject to the limit
			if ( m_iTotalSpawned < m_iSpawnRequirement && m_iTotalActive < m_iConcurrentLimit )
			{
				SpawnEnemy();
				
				// After the boss (the first spawn in the end room), 4s passes before the next
				// spawn. The opening wave uses 1.8s gaps, later spawns use the level's delay.
				if ( boss )
				{
					m_fSpawnDelay = 4.0f;
				}
				else if ( !m_bInitialSpawnComplete )
				{ 
					m_fSpawnDelay = 1.8f;
				}
				else
				{
					m_fSpawnDelay = Challenge.GetSpawnDelay( m_iLevel );
				}
				
				// The initial wave is done once the count reaches the concurrent limit, for
				// example 3 of 3, after which the slower level delay applies.
				if ( m_iTotalSpawned == m_iConcurrentLimit && m_iConcurrentLimit > 0 )
				{
					m_bInitialSpawnComplete = true;
				}
			}
			else
			{
				// The end room keeps spawning adds every 4s for as long as there is capacity, even
				// past the requirement, since it only ends by other means.
				if ( m_iTotalSpawned >= m_iSpawnRequirement
				     && m_iTotalActive < m_iConcurrentLimit
				     && m_bHasPlayerEnd )
				{
					SpawnEnemy();
					m_fSpawnDelay = 4.0f;
				}
			}
		}
		
		UpdateFloorPanels();
	}
	
	/// <summary>
	/// Cycle: each countdown rattles panel 0 and waits 4s (2 x 2s), then drops it and waits 2s
	/// before rattling the next. The first rattle comes 5s after activation.
	/// </summary>
	private void UpdateFloorPanels()
	{
		//If we have floor panels to drop, see if we should count down and drop the next one
		if ( m_fFloorTimer > 0 && m_bActivated && !m_bComplete )
		{
			m_fFloorTimer -= Time.deltaTime;
			
			if ( m_fFloorTimer <= 0 )
			{
				//If we don't have any panels dropping, this is the first round of panel drops
				if ( m_iNextFloor == -1 )
				{
					m_iNextFloor = 0;
					m_fFloorTimer = RECURRING_FLOOR_TIMER * 2;
					
					//Do a rattle before dropping the panel
					FloorPanel panel = m_floorPanels[ m_iNextFloor ];
					
					if ( panel )
					{
						panel.Rattle();
					}
						
				}
				else//Otherwise a panel has finished rattling, we need to drop it and queue up another
				{
					FloorPanel panel = m_floorPanels[ m_iNextFloor ];
				
					if ( panel )
					{
						panel.Drop();
						
						//Block out the nav grid blocks, and remove any spawn points that are there.
						foreach ( int iNavIndex in panel.usedNavIndices )
						{
							navigation.SetUsable( iNavIndex, false );
							// Dropped cells become unusable and are blocked for spawn points, then
							// AI is told to repath.
							m_badSpots.Add( iNavIndex );
							
							//Remove spawn points there
							foreach ( EnemySpawn spawn in m_spawnPoints )
							{
								if ( spawn.GetNavIndex() == iNavIndex )
								{
									// break right after Remove avoids modifying the list while it
									// is still being enumerated.
									m_spawnPoints.Remove( spawn );
									break;
								}
							}
						}
					}
					

					
					m_floorPanels.RemoveAt( m_iNextFloor );
					// When the last panel is gone the timer stays at or below zero, which ends the
					// cycle.
					if ( m_floorPanels.Count > 0 )
					{
						//Start a counter for this floor drop and prepare for next
						m_fFloorTimer = RECURRING_FLOOR_TIMER;
					}
					
					m_iNextFloor = -1;	
					NotifyAIOfPathChange();
				}
			}
		}
	}
	
	private void NotifyAIOfPathChange()
	{
		Object[] allAIs = FindObjectsOfType(typeof(BaseAI));
		foreach ( BaseAI ai in allAIs )
		{
			ai.NavigationChanged();
		}
	}
	
	public void DeactivateRoom( bool finalRoom )
	{
		foreach( Door currentDoor in GetComponentsInChildren<Door>() )
		{
			currentDoor.Deactivate( !finalRoom );
		}
		
		foreach ( Projectile pr in GetComponentsInChildren<Projectile>() )
		{
			Destroy( pr.gameObject );
		}
		
		foreach ( SewersPipeSteam pSteam in GetComponentsInChildren<SewersPipeSteam>() )
		{
			pSteam.enabled = false;
		}
	}
	
	/// <summary>
	/// The treasure chest appears at 1s and the doors unlock at 2.5s. Both return early in the end
	/// room.
	/// </summary>
	public void RoomComplete()
	{
		m_enemyList.Clear();
		//Summon the treasure chest
		Invoke( "SpawnTreasure", 1.0f );
		Invoke( "UnlockRoom", 2.5f );
		NUSingletonMonoBehaviour<GameManager>.Instance.RoomComplete();
		m_bComplete = true;
		m_bForceComplete = false;
		foreach ( FloorPanel panel in m_floorPanels )
		{
			panel.RoomComplete();
		}
	}
	
	public void UnlockRoom()
	{
		SetDoorsTriggerable();
	}
	
	public void SpawnTreasure()
	{
		if( m_bHasPlayerEnd ) 
		{
			return;
		}
		
		//Pick a random spot that's not blocked
		bool bFoundPlace = false;
		Vector2 vSpawn = new Vector2();
		
		// Retries random interior cells until a usable one is found. If no interior cell is
		// usable, this never ends.
		while ( !bFoundPlace )
		{
			vSpawn.x = Random.Range( 1, 6 );
			vSpawn.y = Random.Range( 1, 4 );
			int iRandomIndex = navigation.GridToIndex( vSpawn );
			if (navigation.IsUsable(iRandomIndex))
			{
				bFoundPlace = true;
			}
		}
		
		
		TreasureChest chest = (TreasureChest)WorldObject.Create( WorldObject.eWorldObj.OBJ_TREASURE_CHEST );

		
		Vector3 position = navigation.GridToWorld( vSpawn );
		chest.transform.position = position;
		chest.transform.parent = gameObject.transform;
		
		if( m_bKey )
		{
			chest.AddPickup( Pickup.ePickupType.PICKUP_KEY);
		}
	}
	
	public void SetDoorsTriggerable()
	{
		if( m_bHasPlayerEnd ) 
		{
			return;
		}

		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/SFXDoorUnlock");

		foreach( Door currentDoor in GetComponentsInChildren<Door>() )
		{
			currentDoor.SetTriggerable( true );
		}
	}
	
	public void DoorTriggered( Door door )
	{
		door.PlayOpenSound();
		NUSingletonMonoBehaviour<GameManager>.Instance.RoomDoorTriggered( door );
	}
	
	/// <summary>
	/// Checks whether index2 lies in the square from pos-dist to pos+dist-1 around index1. The
	/// upper bound is exclusive, so with dist 2 and x=3 the columns are 1 to 4. Grid coordinates
	/// come from the map's navigation.
	/// </summary>
	public bool IsWithin( int index1, int index2, int dist )
	{	
		if ( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap() == null )
		{
			return false;
		}
		
		if ( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation == null )
		{
			return false;
		}
		
		if ( index1 < 0 || index2 < 0 )
		{
			return false;
		}

		Vector2 vRoomGrid = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.GetDimensions();
		Vector2 vPosition = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IndexToGrid( index1 );
		
		for ( int i = (int)(vPosition.x - dist); i < ( vPosition.x + dist ); ++i )
		{
			for ( int j = (int)(vPosition.y - dist); j < ( vPosition.y + dist ); ++j )
			{
				if ( i >= 0 && j >=0 && i < vRoomGrid.x && j < vRoomGrid.y )
				{
					int currentIndex = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.GridToIndex( new Vector2( i, j ) );
					
					if ( currentIndex == index2) 
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	public int GetPlayerNavIndex()
	{
		if ( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap() == null )
		{
			return -1;
		}
		
		if ( NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation == null )
		{
			return -1;
		}
		
		PlayerPawn player = Globals.GetPlayer();
		return NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.WorldToIndex( player.transform.position );
	}
	
	public void AddEnemy( Enemy enemy )
	{
		m_iTotalActive++;
		enemy.Configure( this );
		m_enemyList.Add( enemy );
	}
	
	/// <summary>
	/// Tries as many random picks as there are spawn points (repeats are possible). A pick is
	/// rejected if it is near the player or its cell is unusable. Returns false if no pick
	/// succeeds.
	/// </summary>
	private bool SpawnEnemy()
	{
		int iRandomSpawnIndex = -1;
		int counter = m_spawnPoints.Count;
		
		if( m_bComplete || m_bForceComplete )
		{
			return false;
		}
		
		//Pick a random spawn point, at most once per spawn point. If none are free don't spawn anything. Also want to avoid spawning right next to player.

		while( iRandomSpawnIndex == -1 && counter > 0 )
		{
			iRandomSpawnIndex = Random.Range( 0, m_spawnPoints.Count );
			if( IsWithin( m_spawnPoints[ iRandomSpawnIndex ].GetNavIndex(), GetPlayerNavIndex(), 2 ) )
			{
				iRandomSpawnIndex = -1;
			}
			else if ( !NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.IsUsable( m_spawnPoints[ iRandomSpawnIndex ].GetNavIndex() ) )
			{
				iRandomSpawnIndex = -1;
			}
					
			--counter;
		}

		if ( iRandomSpawnIndex >= 0 )
		{
			if ( m_bHasPlayerEnd && !m_bSpawnedBoss )
			{
				m_bSpawnedBoss = true;
				//Summon the boss!
				if ( m_spawnPoints[ iRandomSpawnIndex ].SpawnBoss() )
				{
					m_iTotalActive++;
					m_iTotalSpawned++;
					return true;
				}
			}
			else
			{
				Enemy enemy = m_spawnPoints[ iRandomSpawnIndex ].SpawnEnemy();
				
				if ( enemy != null )
				{
					enemy.SetFixedNav( m_spawnPoints[ iRandomSpawnIndex ].navIndex );
					m_enemyList.Add( enemy );
					m_iTotalActive++;
					m_iTotalSpawned++;
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Enemies not tracked by this room, such as adds from a boss, are ignored, so the counts are
	/// unaffected.
	/// </summary>
	public void EnemyKilled( Enemy enemy )
	{
		// Double check that the enemy is actually in the room. Could have been spawned in boss fight.
		if ( m_enemyList.Contains( enemy ) )
		{
			int index = enemy.FixedNav();
			if (index >= 0)
			{
				NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation.SetUsable( index, true );
			}
			m_iTotalActive--;
			m_enemyList.Remove( enemy );
		}
	}
	
	public void MurderEveryone()
	{
		m_bMurderComplete = true;
		//Have to make a copy because enemyList will change when enemies get killed.
		List<Enemy> enemyList = new List<Enemy>( m_enemyList );
		foreach( Enemy currentEnemy in enemyList )
		{
			currentEnemy.DoDamage( 100, WeaponDamage.eWeaponElement.NONE );
		}
	}
	
	public void ForceComplete()
	{
		m_bForceComplete = true;
	}
}
