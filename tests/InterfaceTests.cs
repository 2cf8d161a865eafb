/*
 * Drives the in-game interface through xUnit facts that each start a level or a bare world,
 * advance it with World.Run or Host.Frame, and assert on HUD widgets, the pause screen, tutorial
 * hints, awards, sound channels, the debug menu and the camera. Small helpers find the HUDHelper,
 * count sprites by name, deliver a pickup by placing it on the player and colliding it after a
 * wait, and read the dialog's bottom text, or null while the dialog is hidden. Tests that check
 * hints call FreshTutorials before StartLevel, so the hint timers and flags start from known
 * values.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class InterfaceTests {
	/// <summary>
	/// Looks the HUDHelper up again on every call rather than caching it, so it still finds the
	/// current one after a scene reload.
	/// </summary>
	static HUDHelper Hud() => Object.FindObjectOfType<HUDHelper>();
	/// <summary>
	/// Uses the default GetComponentsInChildren, which includes root itself and active descendants
	/// only, and compares spriteName exactly; the map test uses it to tally room, door, lock, key
	/// and marker icons.
	/// </summary>
	static int Count(Component root, string sprite) => root.GetComponentsInChildren<UISprite>().Count(s => s.spriteName == sprite);

	// A pickup dropped on the player, then touched as the host would once it can be taken.
	static void Collect(PlayerPawn player, WorldObject.eWorldObj type) {
		// The cast throws if the given type does not create a Pickup, so only pickup kinds may be
		// passed.
		Pickup pickup = (Pickup)WorldObject.Create(type);
		pickup.transform.position = player.transform.position;
		World.Run(0.7f);
		Host.Collide(pickup.GetComponent<Collider>(), player.GetComponent<Collider>());
	}

	/// <summary>
	/// Moves 3 units along +x from where the player stands; the hint tests use it as the action
	/// that completes the move hint.
	/// </summary>
	static void Move(PlayerPawn p) => p.MoveToward(p.transform.position + new Vector3(3, 0, 0));
	/// <summary>
	/// Fires the held weapon at a point 5 units ahead along +z, the action that completes the shoot
	/// hint.
	/// </summary>
	static void Shoot(PlayerPawn p) => p.GetWeapon().Shoot(p.transform.position + Vector3.forward * 5);
	/// <summary>
	/// Null means no hint or message is on screen, which the tests assert after each hint or
	/// message is dismissed.
	/// </summary>
	static string Box() => Hud().dialog.activeSelf ? Hud().dialogBottomMessage.text : null;

	// The hints' statics as at app launch (they outlive the world between tests).
	static void FreshTutorials() {
		// Each pair names a non-public static field on TutorialManager and its reset value;
		// GetField returns null for a name that does not exist, so a renamed field makes SetValue
		// throw here.
		foreach (var (name, value) in new (string, object)[] { ("m_bMoveOccurred", false), ("m_bShootOccurred", false), ("m_bUsedBomb", false), ("m_BombTimer", 3f),
			("m_WeaponSwitchTimer", 8f), ("m_WeaponPressedTimer", 1f), ("m_BookTimer", 3f), ("m_BookUsed", false), ("m_TreasureTimer", 3f) })
			typeof(TutorialManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	/// <summary>
	/// Walks one level through hearts after damage and a max-health raise, the energy bar and level
	/// markers, the key icon, the bomb button's count and fade, the dialog box, weapon and book
	/// icons, and the pause screen's mute toggles.
	/// </summary>
	[Fact]
	public void HudShowsHealthEnergyBombsKeyBoxesIconsAndMutes() {
		PlayerPawn player = World.StartLevel();
		HUDHelper hud = Hud();
		Transform hearts = hud.healthBar.transform;
		UIWidget marker = hearts.parent.GetComponent<HealthBar>().rightMarker;
		int width = marker.width;
		player.DoDamage(3, WeaponDamage.eWeaponElement.NONE);
		World.Run(0.5f);
		Assert.Equal("Heart 1", hearts.GetChild(3).GetComponent<UISprite>().spriteName);
		// Four more max health grows the row to five hearts, puts the new heart at 'Heart 4' and
		// widens the right marker.
		player.AddMaxHealth(4);
		World.Run(0.5f);
		Assert.Equal(5, hearts.childCount);
		Assert.Equal("Heart 4", hearts.GetChild(4).GetComponent<UISprite>().spriteName);
		Assert.True(marker.width > width);
		// Three hits at once: the hearts end on the last health, 3.5 of 5.
		player.DoDamage(4, WeaponDamage.eWeaponElement.NONE);
		player.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
		player.DoDamage(1, WeaponDamage.eWeaponElement.NONE);
		World.Run(0.5f);
		Assert.Equal(new[] { "Heart 4", "Heart 2", "Heart 0" }, new[] { 2, 3, 4 }.Select(i => hearts.GetChild(i).GetComponent<UISprite>().spriteName));

		// One added max energy puts the bar at about a third and lights only the first of two
		// level markers; the comparison allows three decimal places.
		player.GetWeapon().AddMaxEnergy(1);
		Assert.Equal(0.3333f, hud.weaponDisplay.energyBar.value, 3);
		Assert.Equal(new[] { true, false }, hud.weaponDisplay.levelMarkers.Select(m => m.activeSelf));

		Inventory.Instance.AddItem(Inventory.eInvItem.INV_KEY);
		Assert.True(hud.key.gameObject.activeSelf);
		// The button sprite is the count label's parent; forcing full alpha first lets the test
		// see it stay opaque just after a press and then drop to 0.4 about four seconds later.
		UISprite bombButton = hud.bombCount.transform.parent.GetComponent<UISprite>();
		bombButton.GetComponent<HUDFadeButtonNGUI>().SetFullAlpha();
		hud.BombButtonPressed();
		// Five bombs minus the one dropped gives 4, shown zero-padded to two digits.
		Assert.Equal("04", hud.bombCount.text);
		Assert.NotNull(Object.FindObjectOfType<Bomb>());
		World.Run(0.9f);
		Assert.Equal(1f, bombButton.alpha);
		World.Run(3f);
		Assert.Equal(0.4f, bombButton.alpha);

		// Hints and messages share one dialog; ClearTutorial and MessageBoxDismissed each hide it,
		// which Box reports as null.
		HUD.Instance.TutorialBox("Drag");
		Assert.Equal("Drag", Box());
		HUD.Instance.ClearTutorial();
		Assert.Null(Box());
		HUD.Instance.MessageBox("Title", "Message", "Icon");
		Assert.True(Box() == "Message" && hud.dialogIcon.spriteName == "Icon");
		hud.MessageBoxDismissed();
		Assert.Null(Box());

		// The weapon icon stays on the starting plasma beam while the book slot shows the red
		// book; GetRTTIcon hands back the same object for a repeated path.
		Inventory.Instance.AddItem(Inventory.eInvItem.INV_REDBOOK);
		Assert.Equal("PlasmaBeam", hud.weaponDisplay.icon.mainTexture.name);
		Assert.Equal("RedBook", hud.bookDisplay.icon.mainTexture.name);
		Assert.Same(HUD.Instance.GetRTTIcon("Prefabs/UI/RedBook"), HUD.Instance.GetRTTIcon("Prefabs/UI/RedBook"));

		// Both toggles at false turn on the global mute and zero the main camera's AudioSource;
		// setting them back to true restores volume 1.
		UIToggle sfx = hud.pauseScreen.transform.FindChild("SFXOff").GetComponent<UIToggle>();
		UIToggle music = hud.pauseScreen.transform.FindChild("MusicOff").GetComponent<UIToggle>();
		sfx.value = music.value = false;
		Assert.True(Globals.g_mute && Camera.main.GetComponent<AudioSource>().volume == 0);
		SoundManager.Instance.Play("Audio/sfxMuted");
		// Only non-looping sources are checked, so a looping source may keep playing while muted.
		Assert.DoesNotContain(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && !s.loop);
		sfx.value = music.value = true;
		Assert.True(!Globals.g_mute && Camera.main.GetComponent<AudioSource>().volume == 1);
	}

	/// <summary>
	/// Pauses, checks the map and menu buttons, then leaves the pause three ways: after a full
	/// fade-in, during the fade-in, and by quitting to the main menu.
	/// </summary>
	[Fact]
	public void PauseFreezesTimeDrawsTheMapAndItsButtonsWork() {
		World.StartLevel();
		HUDHelper hud = Hud();
		PauseGame pause = hud.pauseScreen.GetComponent<PauseGame>();
		UIPanel panel = pause.GetComponent<UIPanel>();
		int loaded = 0, exits = 0;
		// Marks a room discovered exactly when its scene is loaded, copying each element, editing
		// it and writing it back, and tallies rooms and their exits to predict the Room and Door
		// sprite counts on the map.
		foreach (var column in GameManager.Instance.GetMap().GetRoomList())
			for (int y = 0; y < column.Count; y++) {
				roomStruct r = column[y];
				r.bDiscovered = r.sceneRoot != null;
				column[y] = r;
				loaded += r.bDiscovered ? 1 : 0;
				// A discovered room with north and east exits adds 2 to the expected doors;
				// undiscovered rooms add none.
				exits += r.bDiscovered ? new[] { r.bNorthExit, r.bSouthExit, r.bEastExit, r.bWestExit }.Count(e => e) : 0;
			}

		hud.pauseButton.GetComponent<PauseButton>().OnPausePressed();
		Assert.True(Time.timeScale == 0 && Globals.IsPaused() && !hud.pauseButton.activeSelf);
		// The panel reaches full alpha within a second although the time scale is 0.
		World.Run(1f);
		Assert.Equal(1f, panel.alpha);
		Assert.Equal(new[] { loaded, exits, 1, 1, 1 }, new[] { "Room", "Door", "Lock", "Key", "You Are Here" }.Select(sprite => Count(pause.miniMap, sprite)));

		// The debug menu and the quit confirmation can be open together; AbortQuit hides only the
		// confirmation.
		pause.DebugMenu();
		pause.ConfirmQuit();
		Assert.True(hud.debugMenu.gameObject.activeSelf && pause.quitConfirm.activeSelf);
		pause.AbortQuit();
		Assert.False(pause.quitConfirm.activeSelf);
		// The treasure list takes the pause screen's place; its back button brings the pause
		// screen back at full alpha with time still frozen.
		pause.TreasuresMenu();
		GameObject list = GlobalUI.Instance.achievement.achievementWindow;
		Assert.True(list.activeSelf && !pause.gameObject.activeSelf);
		list.GetComponent<TreasureDialog>().BackButton();
		Assert.True(pause.gameObject.activeSelf && panel.alpha == 1f && Time.timeScale == 0);

		// Resume fades out from where the panel is, then gives time back.
		pause.Resume();
		// At 0.3 s the panel is partly faded and time still frozen; by 0.8 s the screen is closed,
		// time scale is 1 and the pause button is back.
		World.Run(0.3f);
		Assert.True(panel.alpha > 0.3f && panel.alpha < 1f && Time.timeScale == 0);
		World.Run(0.5f);
		Assert.True(!pause.gameObject.activeSelf && Time.timeScale == 1 && !Globals.IsPaused() && hud.pauseButton.activeSelf);

		// Resumed while it still fades in: the fades must not hold each other and keep time frozen.
		hud.pauseButton.GetComponent<PauseButton>().OnPausePressed();
		World.Run(0.3f);
		pause.Resume();
		World.Run(1.5f);
		Assert.True(!pause.gameObject.activeSelf && Time.timeScale == 1);

		// Quitting gives time back and clears the pause at once and hides the HUD buttons; after 3
		// s the MainMenu scene is loaded with level 0.
		hud.pauseButton.GetComponent<PauseButton>().OnPausePressed();
		pause.ConfirmQuit();
		pause.QuitToMainMenu();
		Assert.True(Time.timeScale == 1 && !Globals.IsPaused() && !hud.buttons.activeSelf);
		World.Run(3f);
		Assert.True(Application.loadedLevelName == "MainMenu" && GameManager.Instance.GetLevel() == 0);
	}

	/// <summary>
	/// Runs the five first-play hints in order; each row holds an optional pickup to collect, the
	/// wait before its hint shows, the expected text and the action that must clear it within 0.1
	/// s.
	/// </summary>
	[Fact]
	public void TutorialHintsShowInTheHudAndClearWhenDone() {
		FreshTutorials();
		PlayerPawn player = World.StartLevel();
		HUDHelper hud = Hud();
		foreach (var (pickup, wait, text, done) in new (WorldObject.eWorldObj, float, string, Action)[] {
			(WorldObject.eWorldObj.OBJ_NONE, 4.5f, "Drag anywhere to move!", () => Move(player)),
			(WorldObject.eWorldObj.OBJ_NONE, 2f, "Tap on enemies to shoot!", () => Shoot(player)),
			(WorldObject.eWorldObj.OBJ_PICKUP_BOMB, 2f, "Bombs wipe out lots of enemies", hud.BombButtonPressed),
			(WorldObject.eWorldObj.OBJ_PICKUP_FIREBLASTER, 4f, "Hold the right button to select a weapon", hud.weaponDisplay.OnPressButton),
			(WorldObject.eWorldObj.OBJ_PICKUP_REDBOOK, 3f, "Books give you temporary powers.", hud.bookDisplay.OnPressButton) }) {
			// OBJ_NONE rows collect nothing; their hints appear from the level start alone.
			if (pickup != WorldObject.eWorldObj.OBJ_NONE)
				Collect(player, pickup);
			World.Run(wait);
			Assert.Equal(text, Box());
			done();
			World.Run(0.1f);
			Assert.Null(Box());
		}
	}

	/// <summary>
	/// Checks the hint queue: a hint whose action already happened is skipped, a queued hint waits
	/// behind the one on screen and can expire there, and a hint whose action happens during its
	/// delay never shows.
	/// </summary>
	[Fact]
	public void TutorialQueueSkipsDoneAndExpiredHintsAndWaitsForTheCurrentOne() {
		FreshTutorials();
		PlayerPawn player = World.StartLevel();
		// Moved before its turn: the move hint is dropped and the shoot hint takes its place.
		Move(player);
		World.Run(4.5f);
		Assert.Equal("Tap on enemies to shoot!", Box());
		TutorialManager.Instance.AddTutorial(TutorialManager.eTut.BOMB);
		// The treasure hint is queued with arguments 1 and 20 while the bomb hint takes its
		// defaults; only the treasure hint survives the 6 s spent behind the shoot hint.
		TutorialManager.Instance.AddTutorial(TutorialManager.eTut.TREASURE, 1f, 20f);
		World.Run(6f);
		Assert.Equal("Tap on enemies to shoot!", Box());
		Shoot(player);
		World.Run(2.5f);
		// The bomb hint expired while it waited; the treasure hint shows after its 1 s delay.
		Assert.Null(Box());
		World.Run(1f);
		Assert.Equal("You've found buried treasure!", Box());
		World.Run(3.5f);
		Assert.Null(Box());

		// Weapons switched within the switch hint's 2 s delay: it is cleared and never shows.
		using (World.Log log = new World.Log()) {
			Collect(player, WorldObject.eWorldObj.OBJ_PICKUP_FIREBLASTER);
			World.Run(1.5f);
			Hud().weaponDisplay.OnPressButton();
			World.Run(2.5f);
			Assert.True(Box() == null && !log.Has("Exception"));
		}
	}

	/// <summary>
	/// Awards are counted in PlayerPrefs under 'award_' plus the event name; a repeated FIRST
	/// raises its count to 2 but leaves 'SECOND', the last new award, on the popup.
	/// </summary>
	[Fact]
	public void AwardsCountAndShowOnceAndTheListCallsItsCloseOnce() {
		World.StartLevel();
		AchievementUI popup = GlobalUI.Instance.achievement;
		Assert.Equal(1, PlayerPrefs.GetInt("award_LEVELSTART"));
		AwardTracker.Instance.LogEvent("FIRST");
		AwardTracker.Instance.LogEvent("SECOND");
		AwardTracker.Instance.LogEvent("FIRST");
		Assert.True(PlayerPrefs.GetInt("award_FIRST") == 2 && popup.achievementLabel.text == "SECOND");

		// closed counts calls of the close callback; opening the list again with null must not
		// call the earlier callback, so closed stays 1.
		int closed = 0;
		TreasureDialog list = popup.achievementWindow.GetComponent<TreasureDialog>();
		GlobalUI.Instance.ShowAchievements(() => closed++);
		World.Run(0.1f);
		// With nothing found the subtitle ends in 0/40 followed by the NGUI colour-reset tag.
		Assert.EndsWith("0/40[-]", list.subTitle.text);
		list.BackButton();
		Assert.True(closed == 1 && !list.gameObject.activeSelf);

		GlobalUI.Instance.ShowAchievements(null);
		World.Run(0.1f);
		list.BackButton();
		Assert.Equal(1, closed);
	}

	/// <summary>
	/// Checks the pool of ten AudioSource channels: stopped sounds free their channel, StartLoop
	/// twice keeps one looping source, Pause silences the loop by volume and stops one-shots, and a
	/// full pool replaces by priority.
	/// </summary>
	[Fact]
	public void SoundKeepsItsChannelsLoopsOncePausesAndChoosesByPriorityWhenAllAreBusy() {
		World.Begin();
		SoundManager sound = SoundManager.Instance;
		// Captured before StartLoop, so the looping source found later is not among these
		// channels, and the last asserts index channels 0 to 9.
		AudioSource[] channels = sound.GetComponents<AudioSource>();
		// Each sound is stopped at once, so after ten rounds every channel is free and the b
		// sounds fill channels 0 to 9 in order.
		for (int i = 0; i < 10; i++) {
			sound.Play("Audio/a" + i);
			sound.Stop("Audio/a" + i);
		}
		for (int i = 0; i < 10; i++)
			sound.Play("Audio/b" + i);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => "b" + i), channels.Select(c => c.isPlaying ? c.clip.name : null));

		sound.StartLoop("Audio/loop");
		sound.StartLoop("Audio/loop");
		AudioSource loop = Assert.Single(sound.GetComponents<AudioSource>(), s => s.loop);
		sound.Pause(true);
		sound.Play("Audio/c");
		Assert.True(loop.isPlaying && loop.volume == 0 && !channels.Any(c => c.isPlaying));
		sound.Pause(false);
		Assert.Equal(1f, loop.volume);
		sound.StopLoop("Audio/loop");
		Assert.False(loop.isPlaying);

		// All busy: the oldest channel of the same or a lower priority is taken, or none.
		for (int i = 0; i < 10; i++) {
			// Channels 0 to 4 get high and 5 to 9 default priority, one frame apart so their start
			// times differ.
			sound.Play("Audio/s" + i, 1f, i < 5 ? Globals.HIGH_PRIORITY : Globals.DEFAULT_PRIORITY);
			Host.Frame(World.DT);
		}
		// Low finds no channel of its priority or lower and is dropped; default then takes channel
		// 5, the oldest default one, and high takes channel 0, the oldest high one.
		sound.Play("Audio/low", 1f, Globals.LOW_PRIORITY);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => "s" + i), channels.Select(c => c.clip.name));
		sound.Play("Audio/default", 1f, Globals.DEFAULT_PRIORITY);
		Assert.Equal("default", channels[5].clip.name);
		sound.Play("Audio/high", 1f, Globals.HIGH_PRIORITY);
		Assert.Equal("high", channels[0].clip.name);
	}

	/// <summary>
	/// Clicks debug-menu buttons found by name under its grid: an item is added and the menu
	/// closes, a pickup spawns near the room centre, the tablet shows the inventory log, and the
	/// sewer button loads level 2 with the sewer theme.
	/// </summary>
	[Fact]
	public void DebugMenuAddsItemsSpawnsPickupsDumpsAndReloadsWithATheme() {
		World.StartLevel();
		DebugMenu menu = Hud().debugMenu;
		HUD.Instance.DebugMenu();
		World.Run(0.1f);
		menu.buttonGrid.transform.FindChild("Item INV_KEY").gameObject.SendMessage("OnClick");
		Assert.True(Inventory.Instance.HasItem(Inventory.eInvItem.INV_KEY) && !menu.gameObject.activeSelf);

		HUD.Instance.DebugMenu();
		menu.buttonGrid.transform.FindChild("Pickup PICKUP_BOMB").gameObject.SendMessage("OnClick");
		Pickup pickup = Assert.Single(Object.FindObjectsOfType<Pickup>());
		Assert.Equal(Pickup.ePickupItem.PICKUP_ITEM_BOMB, pickup.pickupItem);
		Vector3 offset = pickup.transform.position - GameManager.Instance.GetMap().GetRoomPosition();
		// The spawned pickup must lie within 20 units on x and 15 on z of the room position.
		Assert.True(Mathf.Abs(offset.x) < 20 && Mathf.Abs(offset.z) < 15);

		menu.DebugTablet();
		Assert.Equal(Inventory.Instance.Log(), menu.transform.parent.FindChild("DebugOnTablet/Scroll View/TabletInfo").GetComponent<UILabel>().text);

		menu.LoadLevelSewer();
		World.Run(5f);
		Assert.True(Theme.Instance.m_Theme == Theme.eTheme.THEME_SEWER && GameManager.Instance.GetLevel() == 2 && GameManager.Instance.GetMap().IsLoaded());
	}

	/// <summary>
	/// Loads GamePlay directly, then checks that the camera starts on the player's camera position,
	/// tracks a move, swings more than 5 units away toward a newly collected weapon and returns
	/// within half a unit.
	/// </summary>
	[Fact]
	public void CameraCutsToThePlayerFollowsAndFocusesOnANewWeapon() {
		World.Begin();
		Application.LoadLevel("GamePlay");
		Host.Frame(World.DT);
		Transform camera = GameObject.Find("PlayerCamera").transform;
		// Stops at frame 300 even if the camera never leaves the origin, so the next assert fails
		// rather than the loop hanging.
		while (camera.position == Vector3.zero && Time.frameCount < 300)
			Host.Frame(World.DT);
		PlayerPawn player = Globals.GetPlayer();
		Assert.Equal(player.GetCameraPosition(), camera.position);

		World.Run(3f);
		player.MoveToward(player.transform.position + new Vector3(6, 0, 0));
		World.Run(1f);
		Assert.True(camera.position.x > 3 && camera.position == player.GetCameraPosition());

		Collect(player, WorldObject.eWorldObj.OBJ_PICKUP_FIREBLASTER);
		World.Run(1.5f);
		Assert.True((camera.position - player.GetCameraPosition()).magnitude > 5);
		World.Run(3f);
		Assert.True((camera.position - player.GetCameraPosition()).magnitude < 0.5f);

		// Another new weapon taken on the room's centre line.
		player.Teleport(GameManager.Instance.GetMap().GetRoomPosition());
		// The same swing is expected when the weapon is taken from the room's centre.
		Collect(player, WorldObject.eWorldObj.OBJ_PICKUP_WATERBEAM);
		World.Run(1.5f);
		Assert.True((camera.position - player.GetCameraPosition()).magnitude > 5);
	}

	/// <summary>
	/// Starts from the main menu and presses Start, then looks for the log lines that report an
	/// interstitial request at LevelStart and the start of analytics.
	/// </summary>
	[Fact]
	public void AnalyticsAndInterstitialsReachTheirStandIns() {
		using (World.Log log = new World.Log()) {
			World.Begin();
			Application.LoadLevel("MainMenu");
			World.Run(1f);
			Object.FindObjectOfType<MainMenu>().StartGameButton();
			World.Run(5f);
			Assert.True(log.Has("Chartboost: interstitial requested at LevelStart"));
			Assert.True(log.Has("Flurry: analytics started"));
		}
	}
}
