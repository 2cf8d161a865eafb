/*
 * Drives the front end frame by frame through World.Run: the title screen, the comic book, the
 * main menu, the loading screen and character select. World.Log captures log lines, so tests can
 * check calls to outside services by their text. OpenMenu starts the game and loads the menu, and
 * the other helpers build on it. Drag sends NGUI's drag messages and leaves UICamera.currentTouch
 * set. Shows checks the carousel's camera, lights and name tags. PlayerPrefs and the current touch
 * are static and carry over between calls.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class FrontEndTests {
	static bool Playing(string clip) {
		// Needs an exact clip name, and skips sources that have no clip.
		return Array.Exists(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	static TitleScreen OpenMenu() {
		World.Begin();
		Application.LoadLevel("MainMenu");
		// A tenth of a second lets the menu scene create its title screen. The result is null if
		// none exists.
		World.Run(0.1f);
		return Object.FindObjectOfType<TitleScreen>();
	}

	static MainMenuComicBook OpenComic(TitleScreen title) {
		title.GoToComic();
		// 0.6 s is enough for the title's fade-out to finish, as the title test shows.
		World.Run(0.6f);
		return title.page2.GetComponent<MainMenuComicBook>();
	}

	[Fact]
	public void TitleScreenFadesInAndItsButtonsReachTheirServices() {
		using (World.Log log = new World.Log()) {
			TitleScreen title = OpenMenu();
			UIWidget widget = title.GetComponent<UIWidget>();
			// At 0.1 s the title is still fading in, and it is fully shown by 0.6 s.
			Assert.True(widget.alpha < 0.5f);
			World.Run(0.5f);
			Assert.Equal(1f, widget.alpha);
			// The engagement log line appears only between 0.6 s and 1.1 s, after the fade-in has
			// ended.
			Assert.False(log.Has("Apptentive: engaged Default"));
			World.Run(0.5f);
			Assert.True(log.Has("Apptentive: engaged Default"));

			title.GoToTreasures();
			World.Run(0.1f);
			// Each button must reach its own target: the treasure dialog under GlobalUI, the
			// achievements UI, then the promotion check at StartPage.
			Assert.True(GameObject.Find("GlobalUI").transform.FindChild("Treasure Dialog").gameObject.activeSelf);
			title.GoToGameCenter();
			Assert.True(log.Has("Social.ShowAchievementsUI"));
			title.GoToMoreFun();
			Assert.True(log.Has("no promotion ready at StartPage"));

			title.GoToComic();
			Assert.True(Playing("CharacterClick"));
			World.Run(0.25f);
			// At 0.25 s the title is fading out but still active. By 0.6 s it is hidden and page2
			// is shown.
			Assert.True(widget.alpha < 0.9f && title.gameObject.activeSelf);
			World.Run(0.35f);
			Assert.False(title.gameObject.activeSelf);
			Assert.True(title.page2.activeSelf);
		}
	}

	// NGUI's drag on a hit area: the touch's deltas, then OnDragStart, OnDrag each frame and OnDragEnd.
	static void Drag(GameObject target, float dx, int frames) {
		// A fresh touch for every drag, so totals from an earlier drag never carry over.
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		target.SendMessage("OnDragStart");
		for (int i = 1; i <= frames; i++) {
			// Deltas are split evenly and totals build up. For dx = -300 over 4 frames, each delta
			// is -75 and the totals run -75, -150, -225, -300.
			UICamera.currentTouch.delta = new Vector2(dx / frames, 0);
			UICamera.currentTouch.totalDelta = new Vector2(dx * i / frames, 0);
			target.SendMessage("OnDrag", UICamera.currentTouch.delta);
			// A frame after each step lets the page follow the drag before the next one.
			World.Run(World.DT);
		}
		target.SendMessage("OnDragEnd");
	}

	[Fact]
	public void ComicPagesTurnByDragAndTapTheLastRemovesTheBookAndGoBackShowsTheTitle() {
		TitleScreen title = OpenMenu();
		MainMenuComicBook comic = OpenComic(title);
		DragPage[] pages = Array.ConvertAll(comic.pages, p => p.GetComponent<DragPage>());
		UIWidget hud = comic.GetComponentInChildren<MainMenuComicBookHUD>().GetComponent<UIWidget>();
		// At first only page 0 takes touches, and the HUD is hidden.
		Assert.True(pages[0].collider.enabled);
		Assert.False(pages[1].collider.enabled);
		Assert.Equal(0f, hud.alpha);

		// A 300-unit drag to the left on the drag area turns page 0, so page 1 takes touches. The
		// drag label shows a negative amount.
		Drag(comic.transform.FindChild("DragArea").gameObject, -300, 4);
		Assert.False(pages[0].collider.enabled);
		Assert.True(pages[1].collider.enabled);
		Assert.StartsWith("-", pages[0].dragAmount.text);

		// The last page set to turn itself: its timer, as a tap, finds no next page and leaves it on;
		// the tapped page's own timer is spent and turns no page again.
		pages[2].pageTimer = true;
		// Tapping page 1 turns it, which hands touches to page 2.
		pages[1].gameObject.SendMessage("OnClick");
		Assert.False(pages[1].collider.enabled);
		Assert.True(pages[2].collider.enabled);
		using (World.Log log = new World.Log()) {
			World.Run(4.2f);
			// 4.2 s later page 2 is still on, nothing has thrown, and no page-turn sound has
			// played.
			Assert.True(pages[2].collider.enabled && !log.Has("Exception") && !Playing("sfxPageTurn"));
		}

		World.Run(2f);
		// The HUD has faded in after 2 s, and fades out within 1.1 s of removing the book.
		Assert.Equal(1f, hud.alpha);
		comic.RemoveComicBook();
		World.Run(1.1f);
		Assert.Equal(0f, hud.alpha);

		// The first page's frame-0 animation event closes the book and brings the title back.
		pages[0].gameObject.SendMessage("OnAnimationFrame0");
		Assert.False(comic.gameObject.activeSelf);
		Assert.True(title.gameObject.activeSelf);
	}

	[Fact]
	public void MainMenuFadesInAndItsButtonsLoadTheGameAndOpenTheirLinks() {
		using (World.Log log = new World.Log()) {
			OpenMenu();
			MainMenu menu = Object.FindObjectOfType<MainMenu>();
			// No Bootstrap object exists once the menu is loaded.
			Assert.Null(GameObject.Find("Bootstrap"));
			Assert.True(menu.fade.gameObject.activeSelf);
			World.Run(2.1f);
			Assert.False(menu.fade.gameObject.activeSelf);

			menu.VideoButton();
			menu.AltGame1Button();
			// Both award prefs are set at once. The links open only after a delay, and both have
			// done so 1.1 s later.
			Assert.Equal(1, PlayerPrefs.GetInt("award_YOUTUBE"));
			Assert.Equal(1, PlayerPrefs.GetInt("award_TURRET"));
			Assert.False(log.Has("Application.OpenURL"));
			World.Run(1.1f);
			Assert.True(log.Has("Application.OpenURL: https://www.youtube.com/"));
			Assert.True(log.Has("Application.OpenURL: https://itunes.apple.com/"));

			menu.StartGameButton();
			// The interstitial request is logged as soon as the button is pressed, the load screen
			// exists by 0.2 s, and GamePlay is loaded by 1.2 s.
			Assert.True(log.Has("Chartboost: interstitial requested at LevelStart"));
			World.Run(0.2f);
			Assert.NotNull(Object.FindObjectOfType<LoadScreen>());
			World.Run(1f);
			Assert.Equal("GamePlay", Application.loadedLevelName);
		}
	}

	[Fact]
	public void LoadingScreenIsFullyShownBeforeTheLevelLoadsAndGoesOnceTheLevelShows() {
		OpenMenu();
		GameManager.Instance.LoadLevel("GamePlay");
		float least = 1f;
		LoadScreen screen = null;
		while (Application.loadedLevelName == "MainMenu" && Time.time < 5f) {
			World.Run(World.DT);
			screen = Object.FindObjectOfType<LoadScreen>();
			// A missing screen counts as 1, so only a shown screen's alpha can lower the minimum.
			least = Mathf.Min(least, screen == null ? 1f : screen.loadingScreen.alpha);
		}
		// The screen faded in from below half and was fully shown when the level changed.
		Assert.True(least < 0.5f);
		Assert.Equal(1f, screen.loadingScreen.alpha);
		// While the map is missing or not yet loaded, for at most 10 s, the screen must stay fully
		// shown.
		while ((GameManager.Instance.GetMap() == null || !GameManager.Instance.GetMap().IsLoaded()) && Time.time < 10f) {
			Assert.Equal(1f, screen.loadingScreen.alpha);
			World.Run(World.DT);
		}
		World.Run(0.8f);
		// 0.8 s after the map loads the screen is gone; destroyed objects compare equal to null.
		Assert.True(screen == null);
	}

	static PlayerSelect CharacterSelect() {
		OpenMenu();
		Object.FindObjectOfType<MainMenu>().SelectCharacterButton();
		// Two seconds cover the move into the character select scene.
		World.Run(2f);
		return Object.FindObjectOfType<PlayerSelect>();
	}

	// The carousel shows character index: camera at its stand, its light on, its name tag shown.
	static void Shows(PlayerSelect select, int index) {
		Assert.Equal(index, select.selected);
		Transform nearest = null;
		for (int i = 0; i < 3; i++) {
			Transform stand = GameObject.Find("Character" + i).transform;
			// Finds the stand nearest the camera; it must be the one for the shown index.
			if (nearest == null || (stand.position - select.cam.transform.position).magnitude < (nearest.position - select.cam.transform.position).magnitude) {
				nearest = stand;
			}
			// Only the shown character's name tag is active.
			Assert.Equal(i == index, select.statWindow.characterInfo[i].nameTag.gameObject.activeSelf);
		}
		Assert.Equal("Character" + index, nearest.name);
		foreach (PlayerSelectLight light in Object.FindObjectsOfType<PlayerSelectLight>()) {
			// Only the light named for the shown character is on; all others are off.
			Assert.Equal(light.name == "Light " + NAMES[index] ? PlayerSelectLight.LightState.On : PlayerSelectLight.LightState.Off, light.lightState);
		}
	}

	/// <summary>
	/// Index i in both arrays goes with stand Character i, as the first check of the carousel test
	/// shows.
	/// </summary>
	static readonly string[] NAMES = { "Jumbo", "Lily", "Nate" };
	static readonly string[] VOICES = { "sfxJumboNinja", "sfxLily", "sfxNate" };

	[Fact]
	public void CharacterSelectTurnsTheCarouselAndStartsTheGameWithThePickedCharacter() {
		PlayerSelect select = CharacterSelect();
		Assert.Equal("PlayerSelect", Application.loadedLevelName);
		for (int i = 0; i < 3; i++) {
			Assert.Equal(NAMES[i] + "(Clone)", GameObject.Find("Character" + i).transform.GetChild(0).name);
		}
		int first = select.selected;
		Shows(select, first);

		// Previous moves the index up by one, wrapping: with first = 2 it gives 0.
		select.OnPrevious();
		World.Run(0.5f);
		// The new character's voice starts between 0.5 s and 0.7 s after the turn.
		Assert.False(Playing(VOICES[(first + 1) % 3]));
		World.Run(0.2f);
		Assert.True(Playing(VOICES[(first + 1) % 3]));
		World.Run(1.5f);
		Shows(select, (first + 1) % 3);

		// A drag out with a total of -200, followed by OnNext, moves the carousel one place on.
		UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = new Vector2(-200, 0) };
		select.OnDragOut();
		select.OnNext();
		World.Run(2f);
		Shows(select, (first + 2) % 3);

		// Steps forward until index 1, the second name in NAMES, is selected.
		while (select.selected != 1) {
			select.OnNext();
		}
		select.OnClick();
		World.Run(3f);
		Assert.Equal("GamePlay", Application.loadedLevelName);
		PlayerPawn player = Globals.GetPlayer();
		Assert.Equal("Lily(Clone)", player.name);
		// The picked character's stats come through: 12 health, its own weapon and a walk speed of
		// 4.
		Assert.Equal(12, player.GetHealth());
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_MEGAZOOKA, player.GetWeapon().GetWorldObjectType());
		Assert.Equal(4f, GameManager.Instance.m_playerData.WalkSpeed);
	}

	[Fact]
	public void UntouchedPagesTurnThemselvesShortDragsSnapOrGoBackAndOnTheFirstPageRemoveTheBook() {
		TitleScreen title = OpenMenu();
		MainMenuComicBook comic = OpenComic(title);
		DragPage[] pages = Array.ConvertAll(comic.pages, p => p.GetComponent<DragPage>());
		UIWidget hud = comic.GetComponentInChildren<MainMenuComicBookHUD>().GetComponent<UIWidget>();
		// Left untouched for 4.2 s, page 0 turns itself.
		World.Run(4.2f);
		Assert.False(pages[0].collider.enabled);
		Assert.True(pages[1].collider.enabled);

		// A 60-unit drag to the right on page 1 turns back to page 0.
		Drag(pages[1].gameObject, 60, 2);
		Assert.True(pages[0].collider.enabled);
		Assert.False(pages[1].collider.enabled);

		GameObject area = comic.transform.FindChild("DragArea").gameObject;
		// A short drag to the left on the first page does not turn it, and the HUD stays shown.
		Drag(area, -60, 2);
		Assert.True(pages[0].collider.enabled);
		Assert.Equal(1f, hud.alpha);
		// A drag to the right on the first page removes the book, and the HUD fades out within 1.1
		// s.
		Drag(area, 60, 2);
		World.Run(1.1f);
		Assert.Equal(0f, hud.alpha);
	}

	[Fact]
	public void CharacterSelectKeepsItsChoiceShowsUnlocksAndTheMenuFadesOutTheCarriedLoadingScreen() {
		PlayerSelect select = CharacterSelect();
		int first = select.selected;
		// A one-frame press of the left arrow and then OnPrevious each step once, so chosen is
		// first + 2. With first = 0, for example, it is 2.
		Host.SetKey(KeyCode.LeftArrow, true);
		World.Run(World.DT);
		Host.SetKey(KeyCode.LeftArrow, false);
		World.Run(World.DT);
		select.OnPrevious();
		int chosen = (first + 2) % 3;
		Assert.Equal(chosen, select.selected);
		World.Run(0.7f);
		Assert.True(Playing(VOICES[chosen]));
		// Only the chosen character's voice plays; the one passed over is not heard.
		Assert.False(Playing(VOICES[(first + 1) % 3]));

		select.OnMainMenu();
		World.Run(0.8f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Back at the menu, the carried load screen is still fading out, while the menu's own fade
		// is already off. The load screen is gone 0.5 s later.
		Assert.True(Object.FindObjectOfType<LoadScreen>().loadingScreen.alpha < 1f);
		Assert.False(Object.FindObjectOfType<MainMenu>().fade.gameObject.activeSelf);
		World.Run(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadScreen>());

		// GameWon's unlock shows the chosen character's medal.
		PlayerPrefs.SetInt("Character" + chosen, 1);
		Object.FindObjectOfType<MainMenu>().SelectCharacterButton();
		World.Run(2f);
		select = Object.FindObjectOfType<PlayerSelect>();
		Shows(select, chosen);
		// Exactly one medal exists, and it sits under the chosen character's stand.
		Medal medal = Assert.Single(Object.FindObjectsOfType<Medal>());
		Assert.Equal("Character" + chosen, medal.transform.root.name);
	}

	[Fact]
	public void TwoLoadsAtOnceWarnAndTheLaterLevelLoads() {
		using (World.Log log = new World.Log()) {
			OpenMenu();
			GameManager.Instance.LoadLevel("PlayerSelect");
			World.Run(0.1f);
			GameManager.Instance.LoadLevel("GamePlay");
			// A second load within 0.1 s logs the warning. The later level still loads, and no
			// load screen is left after 2 s.
			Assert.True(log.Has("Warning: Trying to load two levels at once.  This might not work.  PlayerSelect & GamePlay"));
			World.Run(2f);
			Assert.Equal("GamePlay", Application.loadedLevelName);
			Assert.Null(Object.FindObjectOfType<LoadScreen>());
		}
	}
}
