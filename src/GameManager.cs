/*
 * Runs one play session as a singleton. The loaded scene calls LevelLoaded, which starts the
 * LevelStart coroutine to set up stats, player, map, camera and input. Live stats (health, max
 * health, current weapon, each weapon's level/max/energy) sit in PlayerPrefs. SaveStats copies
 * them, plus item counts and the random seed, to "_"-prefixed snapshot keys, and RestoreStats
 * copies them back on restart. Door triggers run RoomTransition, and finishing the final room runs
 * LevelComplete, which wins at level 4 or reloads "GamePlay". Scene loads go through the "Loading"
 * scene and a LoadScreen callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ChartboostSDK;

public class GameManager : NUSingletonMonoBehaviour<GameManager>{
	
	/// <summary>
	/// LevelStart treats m_level equal to this value as the start of a new run.
	/// </summary>
	int 						m_debugStartLevel = 0;
	List<WorldObject.eWorldObj>	m_seenWeapons;
	
	//People's settings!
	public PlayerData m_playerData;
	/// <summary>
	/// OBJ_NONE means no character has been chosen; GameStart then picks OBJ_JUMBO.
	/// </summary>
	WorldObject.eWorldObj m_playerName = WorldObject.eWorldObj.OBJ_NONE; //default
	
	/// <summary>
	/// LevelLoaded(false) switches this to false; no code in this class sets it back to true.
	/// </summary>
	bool m_bSingleMode = true; //default
	
	bool m_bRunning; //	default false;

	Map		m_Map;
	PlayerPawn m_Player;

	bool m_bDoingRoomTransition;
	Globals.eDirection	m_nextRoomDir;
	
	/// <summary>
	/// Advanced by each multi-room LevelStart and reset to 0 by GameOver.
	/// </summary>
	int m_level = 0;
	/// <summary>
	/// Set by LevelRestart and consumed and cleared by the next LevelStart.
	/// </summary>
	bool m_bRestart = false;
	
	/// <summary>
	/// Scene waiting to be loaded; empty means no load is pending.
	/// </summary>
	string levelToLoad = string.Empty;
	
	public bool GetRunning( ){
		return m_bRunning;
	}

	public override void Awake() {
		base.Awake();
		m_level = m_debugStartLevel;
		m_seenWeapons = new List<WorldObject.eWorldObj>();
		
		NUSingleton<Flurry>.Instance.Initialize("YOUR_FLURRY_API_KEY");
	}
	
	/// <summary>
	/// Creates one instance of each of twelve pickup types and destroys it straight away; Unity's
	/// Destroy removes them at the end of the frame.
	/// </summary>
	private void Cache()
	{
		var bombPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_BOMB );
		Destroy(bombPickup.gameObject);
		
		var keyPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_KEY );
		Destroy(keyPickup.gameObject);
		
		var bluebookPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_BLUEBOOK );
		Destroy(bluebookPickup.gameObject);
		
		var blackbookPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_BLACKBOOK );
		Destroy(blackbookPickup.gameObject);
		
		var redbookPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_REDBOOK );
		Destroy(redbookPickup.gameObject);
		
		var greenbookPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_GREENBOOK );
		Destroy(greenbookPickup.gameObject);
		
		var energyContainerPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_ENERGY_CONTAINER );
		Destroy(energyContainerPickup.gameObject);
		
		var energyLargePickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_ENERGY_LARGE );
		Destroy(energyLargePickup.gameObject);
		
		var energyPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_ENERGY_SMALL );
		Destroy(energyPickup.gameObject);
		
		var healthContainerPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_HEALTH_CONTAINER );
		Destroy(healthContainerPickup.gameObject);
		
		var healthLargePickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_HEALTH_LARGE );
		Destroy(healthLargePickup.gameObject);
		
		var healthPickup = (Pickup)WorldObject.Create( WorldObject.eWorldObj.OBJ_PICKUP_HEALTH_SMALL );
		Destroy(healthPickup.gameObject);
	}
	
	//Keep track of random drops while game is in play
	public bool WeaponSeen( WorldObject.eWorldObj weapon ){
		// Every call appends, so the list can hold duplicates. The first call for a weapon returns
		// false and any later call returns true, until GameStart clears the list.
		if(m_seenWeapons.Contains(weapon)){
			m_seenWeapons.Add(weapon);
			return true;
		}
		m_seenWeapons.Add(weapon);
		return false;
	}

	/// <summary>
	/// The check on m_bRunning keeps repeated calls during a running level from starting a second
	/// setup. The return value is the mode after any switch to multi-room.
	/// </summary>
	public bool LevelLoaded( bool singleRoom ){
		Globals.MuteMusic(Globals.g_muteMusic);
		NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
		
		if( !singleRoom ){ //multi
			m_bSingleMode = false;
		}
		
		if( !m_bRunning ){
			StartCoroutine( LevelStart() );
		}
		
		return m_bSingleMode;
	}
	
	/// <summary>
	/// The restart flag makes the next LevelStart restore the snapshot and rebuild the map from the
	/// saved "_seed".
	/// </summary>
	public void LevelRestart(){
		m_bRunning = false;
		
		m_bRestart = true;
		PlayerPrefs.SetInt("restart", 1);
		
		NUSingleton<Inventory>.Instance.ClearItem( Inventory.eInvItem.INV_KEY);
		
		NUSingletonMonoBehaviour<SoundManager>.Instance.StopAllLooping();
		NUSingletonMonoBehaviour<HUD>.Instance.Restart();
		
		LoadLevel("GamePlay");
	}
	
	/// <summary>
	/// Fresh-run reset: deletes live and snapshot keys, then grants the character's default weapon
	/// and 5 bombs, and sets health and max health to HealthLowerBound.
	/// </summary>
	private void GameStart(){
		//Set the character specific things!
		if( m_playerName == WorldObject.eWorldObj.OBJ_NONE ){
			SetPlayer( WorldObject.eWorldObj.OBJ_JUMBO );
		}
		NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "LEVELSTART" );
		
		//Set basic player infomation
		PlayerPrefs.DeleteKey("health");
		PlayerPrefs.DeleteKey("maxhealth");
		
		//If restarting remove recovery keys as well.
		PlayerPrefs.DeleteKey("_health");
		PlayerPrefs.DeleteKey("_maxhealth");
		
		//Clear the weapon levels!
		Weapon.eWeapon[] weaponValues = (Weapon.eWeapon[]) Enum.GetValues(typeof(Weapon.eWeapon));
		foreach( Weapon.eWeapon value in weaponValues ){
			// Weapon values are named through eWorldObj, so a weapon's keys use the eWorldObj
			// member with the same numeric value, as in "NAME_level".
			string name = Enum.GetName(typeof(WorldObject.eWorldObj), value);
			PlayerPrefs.DeleteKey(name+"_level");
			PlayerPrefs.DeleteKey(name+"_max");
			PlayerPrefs.DeleteKey(name+"_energy");
			PlayerPrefs.DeleteKey("_"+name+"_level");
			PlayerPrefs.DeleteKey("_"+name+"_max");
			PlayerPrefs.DeleteKey("_"+name+"_energy");
		}
		PlayerPrefs.DeleteKey("_weapon");
		
		Inventory.eInvItem[] itemValues = (Inventory.eInvItem[]) Enum.GetValues(typeof(Inventory.eInvItem));
		foreach( Inventory.eInvItem value in itemValues ){
			// Item keys use eInvItem names, for example "_INV_BOMB_count".
			PlayerPrefs.DeleteKey("_"+value+"_count");
		}
		

		//Set the player specific start gear
		NUSingleton<Inventory>.Instance.AddItem( m_playerData.defaultWeapon);
		PlayerPrefs.SetInt("weapon", (int)m_playerData.defaultWeapon);
		
		NUSingleton<Inventory>.Instance.AddItem(Inventory.eInvItem.INV_BOMB, 5);
		
		PlayerPrefs.SetInt("maxhealth", m_playerData.HealthLowerBound);
		PlayerPrefs.SetInt("health", m_playerData.HealthLowerBound);
		
		m_seenWeapons.Clear();
	}
	
	/// <summary>
	/// Storing UnityEngine.Random.seed lets LevelStart regenerate a map with the same seed.
	/// </summary>
	private void SaveStats(){
		PlayerPrefs.SetInt("_seed", UnityEngine.Random.seed);
		PlayerPrefs.SetInt("_health", PlayerPrefs.GetInt("health"));
		PlayerPrefs.SetInt("_maxhealth", PlayerPrefs.GetInt("maxhealth"));
		
		Weapon.eWeapon[] weaponValues = (Weapon.eWeapon[]) Enum.GetValues(typeof(Weapon.eWeapon));
		foreach( Weapon.eWeapon value in weaponValues ){
			string name = Enum.GetName(typeof(WorldObject.eWorldObj), value);
			PlayerPrefs.SetInt("_"+name+"_level", PlayerPrefs.GetInt(name+"_level"));
			PlayerPrefs.SetInt("_"+name+"_max", PlayerPrefs.GetInt(name+"_max"));
			PlayerPrefs.SetInt("_"+name+"_energy", PlayerPrefs.GetInt(name+"_energy"));
		}
		PlayerPrefs.SetInt("_weapon", PlayerPrefs.GetInt("weapon"));
		
		Inventory.eInvItem[] itemValues = (Inventory.eInvItem[]) Enum.GetValues(typeof(Inventory.eInvItem));
		foreach( Inventory.eInvItem value in itemValues ){
			PlayerPrefs.SetInt("_"+value+"_count", NUSingleton<Inventory>.Instance.GetCount(value));
		}
	}
	/// <summary>
	/// Current health is set to the saved maximum health.
	/// </summary>
	private void RestoreStats(){
		PlayerPrefs.SetInt("maxhealth", PlayerPrefs.GetInt("_maxhealth"));
		PlayerPrefs.SetInt("health", PlayerPrefs.GetInt("_maxhealth"));
		
		Weapon.eWeapon[] weaponValues = (Weapon.eWeapon[]) Enum.GetValues(typeof(Weapon.eWeapon));
		foreach( Weapon.eWeapon value in weaponValues ){
			string name = Enum.GetName(typeof(WorldObject.eWorldObj), value);
			PlayerPrefs.SetInt(name+"_level", PlayerPrefs.GetInt("_"+name+"_level"));
			PlayerPrefs.SetInt(name+"_max", PlayerPrefs.GetInt("_"+name+"_max"));
			PlayerPrefs.SetInt(name+"_energy", PlayerPrefs.GetInt("_"+name+"_energy"));
		}
		PlayerPrefs.SetInt("weapon", PlayerPrefs.GetInt("_weapon"));
		
		NUSingleton<Inventory>.Instance.ClearItems();
		Inventory.eInvItem[] itemValues = (Inventory.eInvItem[]) Enum.GetValues(typeof(Inventory.eInvItem));
		foreach( Inventory.eInvItem value in itemValues ){
			// Inventory is cleared first so the stored counts replace the current ones rather than
			// add to them.
			NUSingleton<Inventory>.Instance.AddItem(value, PlayerPrefs.GetInt("_"+value+"_count"));
		}
	}

	/// <summary>
	/// Only the three listed characters get stats. Any other type only updates playerType.
	/// </summary>
	public void SetPlayer( WorldObject.eWorldObj playerType ){
		m_playerData.playerType = playerType;
		
		switch( playerType ){
			case WorldObject.eWorldObj.OBJ_JUMBO:
				m_playerName = WorldObject.eWorldObj.OBJ_JUMBO;
				m_playerData.HealthLowerBound = 16;
				m_playerData.HealthUpperBound = 28;
				m_playerData.defaultWeapon = Inventory.eInvItem.INV_PLASMABEAM;
				m_playerData.WalkSpeed = 3.0f;
				NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "JUMBO" );
				break;
			case WorldObject.eWorldObj.OBJ_LILY:
				m_playerName = WorldObject.eWorldObj.OBJ_LILY;
				m_playerData.HealthLowerBound = 12;
				m_playerData.HealthUpperBound = 20;
				m_playerData.defaultWeapon = Inventory.eInvItem.INV_MEGAZOOKA;
				m_playerData.WalkSpeed = 4.0f;
				NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "LILY" );
				break;
			case WorldObject.eWorldObj.OBJ_NATE:
				m_playerName = WorldObject.eWorldObj.OBJ_NATE;
				m_playerData.HealthLowerBound = 12;
				m_playerData.HealthUpperBound = 24;
				m_playerData.defaultWeapon = Inventory.eInvItem.INV_MEATBALLSHOOTER;
				m_playerData.WalkSpeed = 3.5f;
				NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "NATE" );
				break;
		}
	}
	
	private IEnumerator LevelStart(){
		Cache();
		
		//Set the vars for the player if you're starting a new game
		if( m_level == m_debugStartLevel ){
			// With m_debugStartLevel at 0, GameOver's reset of m_level to 0 makes the next start a
			// new run.
			GameStart();
		}else{
			//Set the first weapon to be seen as a four!
			TreasureChest.tilWeaponSpawn = 0;
		}
		
		// RestoreStats runs after GameStart and before the player is created.
		if( m_bRestart ){
			RestoreStats();
		}

		m_Player = (PlayerPawn)WorldObject.Create( m_playerData.playerType );
		NUSingletonMonoBehaviour<PlayerInput>.Instance.Init( m_Player );
		
		m_bRunning = true;
		NUSingletonMonoBehaviour<HUD>.Instance.Restart();

		// Restart keeps m_level and reuses the saved seed, so the same map size and seed are
		// passed to CreateMap.
		if( m_bRestart ) {
			m_Map = NUSingletonMonoBehaviour<MapCreator>.Instance.CreateMap(Challenge.GetMapSize(m_level), PlayerPrefs.GetInt("_seed"));
			
			// Polls once per frame until both the map and the HUD report loaded.
			while( !m_Map.IsLoaded() || !NUSingletonMonoBehaviour<HUD>.Instance.IsLoaded()){
				yield return new WaitForEndOfFrame();
			}
			
			Vector3 playerStart = m_Map.GetStart();	
			
			m_Player.Configure( playerStart );
			
			int weapon = PlayerPrefs.GetInt("weapon");
			m_Player.SetWeapon( (Weapon.eWeapon)weapon );
			
			// WaitForEndOfFrame resumes after that frame's LateUpdate, so GameCamera has player
			// targets before the cut.
			yield return new WaitForEndOfFrame();
			
			NUSingletonMonoBehaviour<GameCamera>.Instance.DoCameraCut();
			
			NUSingletonMonoBehaviour<PlayerInput>.Instance.Enable();
			
		}else if( !m_bSingleMode ){ //multi
			// The level advances before the snapshot, so SaveStats records the seed that CreateMap
			// then reads back.
			m_level++;
			SaveStats();
						
			// The override is used once and deleted. Values 1 to 4 pick a theme and a level; for
			// example, 3 gives the mines theme at level 4. Values above 4 change neither theme nor
			// level.
			int theme = PlayerPrefs.GetInt("themeOverride");
			if( theme > 0){
				PlayerPrefs.DeleteKey("themeOverride");
				if(theme==1){ NUSingletonMonoBehaviour<Theme>.Instance.SetTheme(Theme.eTheme.THEME_STOCKROOM); m_level = 1;	}
				else if(theme==2){ NUSingletonMonoBehaviour<Theme>.Instance.SetTheme(Theme.eTheme.THEME_SEWER); m_level = 2;	}
				else if(theme==3){ NUSingletonMonoBehaviour<Theme>.Instance.SetTheme(Theme.eTheme.THEME_MINES); m_level = 4;	}
				else if(theme==4){ NUSingletonMonoBehaviour<Theme>.Instance.SetTheme(Theme.eTheme.THEME_VAULT); m_level = 3;	}
			}else{
				NUSingletonMonoBehaviour<Theme>.Instance.SetThemeByLevel(m_level);
			}
			
			m_Map = NUSingletonMonoBehaviour<MapCreator>.Instance.CreateMap(Challenge.GetMapSize(m_level), PlayerPrefs.GetInt("_seed"));			

			while( !m_Map.IsLoaded() || !NUSingletonMonoBehaviour<HUD>.Instance.IsLoaded()){
				yield return new WaitForEndOfFrame();
			}
			Vector3 playerStart = m_Map.GetStart();	
			
			m_Player.Configure( playerStart );

			int weapon = PlayerPrefs.GetInt("weapon");
			m_Player.SetWeapon( (Weapon.eWeapon)weapon );
			
			//Apply the player's default health
			int total = m_Player.GetMaxHealth( );
			// Adds health equal to the maximum health.
			m_Player.AddHealth( total );

			yield return new WaitForEndOfFrame();
			
			NUSingletonMonoBehaviour<GameCamera>.Instance.DoCameraCut();
			
			NUSingletonMonoBehaviour<PlayerInput>.Instance.Enable();
		}else{
			// Single-room mode: player at the origin with the meatball weapon, using whatever Room
			// the scene already contains.
			m_Player.Configure( Vector3.zero );
			m_Player.SetWeapon( Weapon.eWeapon.WEAPON_MEATBALL );
			
			Room room = FindObjectOfType<Room>();
			
			//Solo play for the levee!
			if( room ){
				room.SoloPlay();
			}
			
			if( room ){
				room.ActivateRoom(1,0); //Actiave slighlty closer for the first person!
			}
			
			NUSingletonMonoBehaviour<GameCamera>.Instance.DoCameraCut();
		}
		// Cleared on every branch, so only the level right after LevelRestart restores stats.
		m_bRestart = false;
		
		NUSingletonMonoBehaviour<HUD>.Instance.OnLevelStarted();

		LoadScreen loadScreen = FindObjectOfType( typeof(LoadScreen) ) as LoadScreen;
		if( loadScreen != null ){
			// Tell the loading screen to destroy itself when it's no
			// longer visible.  This way we will always see the progress
			// bar progress from 0 to 100.
			levelToLoad = string.Empty;
			// levelToLoad is cleared before the fade so a later LoadLevel does not warn.
			loadScreen.DestroyAndFadeOut(LevelIsFullyVisible);
		} else {
			LevelIsFullyVisible();
		}
		
		// The starting room is activated 1.5 seconds after the level becomes visible, with
		// direction NONE.
		yield return new WaitForSeconds(1.5f);
		
		if( m_Map != null ){
			m_Map.ActivateRoom(Globals.eDirection.NONE, m_level);
		}
		NUSingletonMonoBehaviour<TutorialManager>.Instance.GameStarted();
	}
	
	public void LevelIsFullyVisible() {
	}
	
	public Map GetMap( ){
		return m_Map;
	}

	//Called from the Map / Rooms to do transition to win!
	public void RoomComplete( ){
		// LevelComplete starts only when the map reports the final room.
		if( m_Map != null){
			m_Map.RoomComplete();
			if( m_Map.IsFinalRoom() ){
				StartCoroutine("LevelComplete");
			}
		}
	}
		
	/// <summary>
	/// Snapshots stats before adding the equipped weapon to inventory. That weapon's world-object
	/// type is cast to an inventory item and also stored as "weapon".
	/// </summary>
	private IEnumerator LevelComplete(){
		SaveStats();
		m_bRunning = false;
		
		m_Map.DeactivateRoom( true );
		
		//Add the powered weapon!
		NUSingleton<Inventory>.Instance.AddItem( (Inventory.eInvItem)m_Player.GetWeapon().GetWorldObjectType() );
		PlayerPrefs.SetInt("weapon", (int)m_Player.GetWeapon().GetWorldObjectType());
		NUSingleton<Inventory>.Instance.ClearItem( Inventory.eInvItem.INV_KEY );

		//The game is won after the last level, otherwise move to the next level
		if( m_level == 4 ){
			// Level 4 is the last level and ends the game; any other level moves on to the next.
			NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "GAMEWON" );
			switch( m_playerData.playerType ){
				case WorldObject.eWorldObj.OBJ_JUMBO:
					NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "JUMBOWON" );
					break;
				case WorldObject.eWorldObj.OBJ_LILY:
					NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "LILYWON" );
					break;
				case WorldObject.eWorldObj.OBJ_NATE:
					NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent( "NATEWON" );
					break;
			}
			
			NUSingletonMonoBehaviour<HUD>.Instance.GameWon();
		}else{
			// After 1 second a Chartboost interstitial is requested and "GamePlay" reloads.
			// LevelLoaded then starts LevelStart, which advances m_level in multi-room mode.
			yield return new WaitForSeconds(1f);
			CBExternal.showInterstitial(CBLocation.LevelComplete);
			LoadLevel("GamePlay");
		}
	}
	
	/// <summary>
	/// Resets the level to 0 and empties the inventory, but leaves PlayerPrefs stats as they are.
	/// </summary>
	public void GameOver(){
		m_level = 0;
		m_bRunning = false;
		
		NUSingleton<Inventory>.Instance.ClearItems();
		
		NUSingletonMonoBehaviour<SoundManager>.Instance.StopAllLooping();
	}
	
	public bool IsDoingRoomTransition( ){
		return m_bDoingRoomTransition;
	}
	
	/// <summary>
	/// Input stays disabled until RoomTransition finishes. The guard ignores repeated door triggers
	/// in the meantime.
	/// </summary>
	public void RoomDoorTriggered( Door exit ){
		if( m_bDoingRoomTransition ){ // early out if we;re already triggered!
			return;
		}
		
		m_bDoingRoomTransition = true;
		
		m_nextRoomDir = exit.exitType;

		NUSingletonMonoBehaviour<PlayerInput>.Instance.Disable();
		
		Globals.IntVector2 offset = Globals.DirectionToVector( m_nextRoomDir );

		m_Player.ExitingRoom( m_nextRoomDir );
		// Walks the player one unit back from the door against the exit direction; for direction
		// vector (1,0) and a door at x=10, the target is x=9.
		Vector3 movementPos = new Vector3(exit.transform.position.x-offset.x*1, m_Player.transform.position.y, exit.transform.position.z-offset.y*1);
		m_Player.MoveTo(movementPos, 1);	

		StartCoroutine("RoomTransition");
	}
	
	/// <summary>
	/// Works on a fixed timetable: 1 second after exiting, the player moves 10 units along the exit
	/// direction, and after 1 more second the neighbouring room is activated. The GameCamera's
	/// EnteredRoom then arms the boss intro if that room is final.
	/// </summary>
	IEnumerator RoomTransition( ){
		
		m_Player.ExitRoom();

		yield return new WaitForSeconds(1);
			
		//Switch rooms!
		
		//move to a good start location for next room
		Globals.IntVector2 offset = Globals.DirectionToVector( m_nextRoomDir );
		
		//Move towards next room..
		Vector3 newPos = new Vector3(m_Player.transform.position.x+offset.x*10, m_Player.transform.position.y, m_Player.transform.position.z+offset.y*10);	
		m_Player.MoveTo(newPos, 1);	
		
		yield return new WaitForSeconds(1);
		//Activate this room
		m_Map.ActivateRoom(m_nextRoomDir, m_level);

		// The transition flag is cleared last, so IsDoingRoomTransition reports true for the whole
		// sequence.
		m_Player.EnteredRoom();
		NUSingletonMonoBehaviour<GameCamera>.Instance.EnteredRoom();
		NUSingletonMonoBehaviour<PlayerInput>.Instance.Enable();
		
		m_bDoingRoomTransition = false;

	}
	

	/// <summary>
	/// m_playerData is a field of this struct type, so SetPlayer changes it in place.
	/// </summary>
	public struct PlayerData{
		public WorldObject.eWorldObj playerType;
		public Inventory.eInvItem defaultWeapon;
		public int HealthLowerBound;
		public int HealthUpperBound;
		public float WalkSpeed;
	}


	public int GetLevel(){
		return m_level;
	}
	
	/// <summary>
	/// Loads "Loading" additively, and the target scene loads only once the loading screen is
	/// visible.
	/// </summary>
	public void LoadLevel( string sceneName ){
		if (levelToLoad != string.Empty) {
			Debug.LogWarning("Trying to load two levels at once.  This might not work.  " + levelToLoad + " & " + sceneName);
		}
		
		levelToLoad = sceneName;
		
		Application.LoadLevelAdditive("Loading");
		StartCoroutine(WaitForLoadingScreen());
	}
	
	/// <summary>
	/// Polls once per frame until the loading root appears. It is kept across the scene load so it
	/// can fade out afterwards.
	/// </summary>
	private IEnumerator WaitForLoadingScreen() {
		GameObject loadingRoot = GameObject.Find("LoadingRoot");
		while (loadingRoot == null) {
			loadingRoot = GameObject.Find("LoadingRoot");
			yield return null;
		}
		
		DontDestroyOnLoad(loadingRoot);
		LoadScreen loadScreen = loadingRoot.GetComponent<LoadScreen>();
		loadScreen.AddOnLoadingScreenVisible(OnLoadingScreenVisible);
	}
	
	/// <summary>
	/// Starts the async load and marks nothing pending.
	/// </summary>
	private void OnLoadingScreenVisible() {
		Application.LoadLevelAsync(levelToLoad);
		levelToLoad = string.Empty;
	}
	
	/// <summary>
	/// Reapplies the stored mute settings whenever the app is paused or resumed, matching
	/// LevelLoaded.
	/// </summary>
	private void OnApplicationPause(bool pause){
		NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
		Globals.MuteMusic(Globals.g_muteMusic);
	}
	
	void OnApplicationFocus(bool focus){
		NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
		Globals.MuteMusic(Globals.g_muteMusic);
	}
}
