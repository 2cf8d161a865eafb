/*
 * Holds the HUD's NGUI widgets and dialogs, and offers the calls that show, hide and reset them.
 * Button handlers forward to the HUD singleton. Restart sets the starting layout and syncs the
 * pause-screen sound toggles from the global mute flags. Start runs Restart and can then halve
 * desktop widgets. SFXToggle and MusicToggle write the toggles back to those flags. Update reads
 * keys each frame to change health, restart the level, and open the debug, win or treasure
 * screens.
 */
using UnityEngine;

public class HUDHelper : MonoBehaviour {

    public GameObject buttons;
	public GameObject dialog;
	public UILabel dialogTitle;
	public UILabel dialogBottomMessage;
	public UISprite dialogIcon;
	public UISprite dialogBurst;
	public UILabel bombCount;
	public Hearts healthBar;
	public UISprite key;
	public WeaponButton weaponDisplay;
	public SimpleBookButton bookDisplay;
	public RTTIcons renderIcons;
	public GameObject gameOverDialog;
	public GameObject gameWonDialog;
	public GameObject pauseScreen;
	public DebugMenu debugMenu;
    public GameObject pauseButton;
	public Camera guiCamera;
	public GameObject UIRootGO;
	public TreasurePopup treasure;
	
	/// <summary>
	/// This is false here, so Start skips the halving.
	/// </summary>
	bool pcHudShrink = false;
	
	void Start()
	{
		Restart();
		if(pcHudShrink)
		{
			if(SystemInfo.deviceType == DeviceType.Desktop)
			{
				ScaleWidgetInHalf(weaponDisplay.transform.parent.GetComponent<UIWidget>());
				ScaleWidgetInHalf(bookDisplay.transform.parent.GetComponent<UIWidget>());
				ScaleWidgetInHalf(healthBar.transform.parent.GetComponent<UIWidget>());
				ScaleWidgetInHalf(key.transform.parent.GetComponent<UIWidget>());
				ScaleWidgetInHalf(bombCount.transform.parent.GetComponent<UIWidget>());
				ScaleWidgetInHalf(pauseButton.transform.GetComponent<UIWidget>());
			}
		}
	}
	
	/// <summary>
	/// Halves both the scale and the four anchor offsets. For example, a widget 40 px from an edge
	/// ends 20 px from it, keeping its relative place at half size. A null widget is skipped.
	/// </summary>
	void ScaleWidgetInHalf(UIWidget widget)
	{
		if(widget == null)
			return;
		widget.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		widget.leftAnchor.absolute /= 2;
		widget.rightAnchor.absolute /= 2;
		widget.topAnchor.absolute /= 2;
		widget.bottomAnchor.absolute /= 2;
	}
	
	/// <summary>
	/// Unlike HideAll, this shows the buttons and the pause button, hides the key, and clears the
	/// bomb count text.
	/// </summary>
	public void Restart()
	{
        buttons.SetActive(true);
		dialog.SetActive(false);
		key.gameObject.SetActive(false);
		gameOverDialog.SetActive( false );
		gameWonDialog.SetActive( false );
		pauseScreen.SetActive( false );
		debugMenu.gameObject.SetActive( false );
		SetupMusicButtons();
        pauseButton.SetActive(true);
		bombCount.text = string.Empty;
		treasure.gameObject.SetActive(false);
	}
	/// <summary>
	/// Hides the panels and dialogs, but leaves the key, pause button and bomb label as they were.
	/// </summary>
	public void HideAll()
	{
		buttons.SetActive(false);
		dialog.SetActive(false);
		gameOverDialog.SetActive(false);
		gameWonDialog.SetActive(false);
		pauseScreen.SetActive(false);
		debugMenu.gameObject.SetActive( false );
		treasure.gameObject.SetActive(false);
	}
    public void BombButtonPressed()
    {
		NUSingletonMonoBehaviour<HUD>.Instance.BombButtonPressed();
    }
	
	public void MessageBoxDismissed()
	{
		NUSingletonMonoBehaviour<HUD>.Instance.MessageBoxDismissed();
	}
	
	public void OnLevelStarted()
	{
		weaponDisplay.OnLevelStarted();
		bookDisplay.OnLevelStarted();
	}
	
	public void GameOver()
	{
		gameOverDialog.SetActive(true);
	}
	
	public void GameWon()
	{
		gameWonDialog.SetActive(true);
	}
	private void SetupMusicButtons()
	{
		// These paths are relative to this object. A toggle that is not found is skipped.
		Transform pauseChild = transform.FindChild("UI Root/Pause Screen/SFXOff");
		Transform pauseMusicChild = transform.FindChild("UI Root/Pause Screen/MusicOff");
		if(pauseChild != null)
		{	
			UIToggle toggle = pauseChild.GetComponent<UIToggle>();
			// A toggle reads as on when sound is not muted, hence the negation. SFXToggle and
			// MusicToggle invert it back.
			toggle.value = !Globals.g_mute;
		}
		if(pauseMusicChild != null)
		{	
			UIToggle toggle = pauseMusicChild.GetComponent<UIToggle>();
			toggle.value = !Globals.g_muteMusic;
		}
	}
	
	public void SFXToggle()
	{
		// UIToggle.current is the toggle whose change is being handled, so this method only works
		// when wired as that toggle's callback.
		Globals.g_mute = !UIToggle.current.value;
		NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
	}
	
	public void MusicToggle()
	{
		Globals.g_muteMusic = !UIToggle.current.value;
		Globals.MuteMusic(Globals.g_muteMusic);
	}
	
	public Vector2 WidthHeight()
	{
		// Returns the UIRoot's manual design size, not the screen's pixel size.
		UIRoot root = UIRootGO.GetComponent<UIRoot>();
		return new Vector2(root.manualWidth, root.manualHeight);
	}
	
	public void ShowTreasure(Treasure.eTreasure pickup)
	{
		TreasureItemHelper info = NUSingletonMonoBehaviour<GlobalUI>.Instance.GetTreasureInfo(pickup);
		treasure.ShowDialog(info);
	}
	
	void Update() {
		if(Input.GetKeyUp(KeyCode.S)) {
			// Each key press moves health by 1.25; the Hearts setter clamps the result to
			// 0..maxHealth.
			healthBar.health += 1.25f;
		} else if(Input.GetKeyUp(KeyCode.A)) {
			healthBar.health -= 1.25f;
		}
		
		if(Input.GetKeyUp(KeyCode.Z)) {
			// Changing maxHealth adds or removes heart objects in Hearts.
			healthBar.maxHealth--;
		} else if(Input.GetKeyUp(KeyCode.X)) {
			healthBar.maxHealth++;
		}
		if(Input.GetKeyUp(KeyCode.Q))
		{
			NUSingletonMonoBehaviour<GameManager>.Instance.LevelRestart();
		}
		if(Input.GetKeyUp(KeyCode.D))
		{
			debugMenu.gameObject.SetActive(true);
		}
		if(Input.GetKeyUp(KeyCode.W))
		{
			GameWon();
		}
		if(Input.GetKeyUp(KeyCode.T))
		{
			ShowTreasure(Treasure.eTreasure.TREASURE_APPLE);
		}
		if(Input.GetKeyUp(KeyCode.L))
		{
			NUSingleton<Inventory>.Instance.Log();
		}
    }
}
