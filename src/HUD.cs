using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton facade over the HUD scene. The HUD scene is loaded additively when no "HUD" object
/// exists, and most members depend on it being found.
/// </summary>
public class HUD : NUSingletonMonoBehaviour<HUD>
{
	GameObject m_hudgo;
	HUDHelper m_hud;
	
	bool loaded = false;
	
	public float health
	{
		get
		{
			if(!m_hud)
				return 0.0f;
			
			// The bar stores health as a quarter of game health: game health 8 shows as 2.
			return m_hud.healthBar.health * 4.0f;
		}
		set
		{
			if(!m_hud)
				return;
			
			m_hud.healthBar.health = value / 4.0f;
			
			// Setting health to exactly zero triggers the HUD's game-over display.
			if(value==0)
			{
				m_hud.GameOver();
			}
		}
	}
	
	public float maxHealth
	{
		get
		{
			if(!m_hud)
				return 0.0f;
			
			return m_hud.healthBar.maxHealth * 4.0f;
		}
		set
		{
			if(!m_hud)
				return;
			
			m_hud.healthBar.maxHealth = value / 4.0f;
		}
	}
	
	public bool key
	{
		get
		{
			if(!m_hud)
				return false;
			
			return m_hud.key.gameObject.activeSelf;
		}
		set
		{
			if(!m_hud)
				return;
			
			m_hud.key.gameObject.SetActive ( value );
		}
	}
	
	public float weaponEnergy
	{
		get
		{
			if(!m_hud || !m_hud.weaponDisplay)
				return 0.0f;
			
			return m_hud.weaponDisplay.value;
		}
		set
		{
			if(!m_hud || !m_hud.weaponDisplay)
				return;
			
			m_hud.weaponDisplay.value = value;
		}
	}
	
	/// <summary>
	/// Unlike the guarded properties above, this and several members below assume the HUD has
	/// already been found.
	/// </summary>
	public Camera	guiCamera
	{
		get { return m_hud.guiCamera; }
	}

	public void SetWeaponMaxEnergy(int value, bool upgrade)
	{
		m_hud.weaponDisplay.SetMaxEnergy( value, upgrade );
	}
	
	public bool pauseButtonVisible
	{
		get
		{
			return m_hud.pauseButton.activeSelf;
		}
		set
		{
			m_hud.pauseButton.SetActive ( value );
		}
	}
	
	public Vector3 energyLocation
	{
		get
		{
			Vector3 pos = m_hud.guiCamera.WorldToScreenPoint( m_hud.weaponDisplay.transform.position );
			// Turns a screen position into coordinates centred on the screen. On a 1024x768
			// screen, a point at (1024, 768) becomes (512, 384).
			pos = new Vector3( pos.x-(Screen.width*0.5f), pos.y-(Screen.height*0.5f), 0 );
			return pos;
		}
	}
	
	public Vector3 bookLocation
	{
		get
		{
			Vector3 pos = m_hud.guiCamera.WorldToScreenPoint( m_hud.bookDisplay.transform.position );
			pos = new Vector3( pos.x-(Screen.width*0.5f), pos.y-(Screen.height*0.5f), 0 );
			return pos;
		}		
	}
	
	public Vector3 healthLocation
	{
		get
		{
			Vector3 pos = m_hud.guiCamera.WorldToScreenPoint( m_hud.healthBar.transform.position );
			pos = new Vector3( pos.x-(Screen.width*0.5f), pos.y-(Screen.height*0.5f), 0 );
			return pos;
		}		
	}
	
	public Vector3 bombLocation
	{
		get
		{
			Vector3 pos = m_hud.guiCamera.WorldToScreenPoint( m_hud.bombCount.transform.parent.position );
			pos = new Vector3( pos.x-(Screen.width*0.5f), pos.y-(Screen.height*0.5f), 0 );			
			return pos;
		}		
	}
	
	public void ConvertAndSetEnergy(int level, float energy)
	{
		// Each weapon level adds a third, and missing energy out of 100 takes away up to a third.
		// Level 2 with energy 70 gives 0.6666 - 0.1 = 0.5666.
		weaponEnergy = level*0.3333f - (100.0f-energy)*0.003333f;
	}
	
	// Use this for initialization
	void Start () 
	{
		CheckForHUD();
	}
	
	public bool IsLoaded()
	{
		return loaded;
	}
	
	void CheckForHUD()
	{
		// When running inside the HUD scene itself, it counts as loaded at once.
		if(Application.loadedLevelName == "HUD")
			loaded = true;
		
		if(m_hudgo == null)
		{
			m_hudgo = GameObject.Find("HUD");
			
			if(m_hudgo == null)
			{
				// The scene loads asynchronously, so the object is polled every frame until it
				// appears.
				Application.LoadLevelAdditiveAsync("HUD");
				StartCoroutine(WaitForHUD());
			}
			else
				Initialize();
			
		}
	}
	
	void Initialize()
	{
		m_hud = m_hudgo.GetComponent<HUDHelper>();
		loaded = true;
		
		// Bomb count text is set at load and refreshed on every inventory change.
		Inventory.Instance.AddOnChangedCallback( OnInventoryChanged );
		m_hud.bombCount.text = Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB).ToString("00");
	}
	
	IEnumerator WaitForHUD()
	{
		m_hudgo = GameObject.Find("HUD");
		
		while( m_hudgo == null )
		{
			yield return null;
			
			m_hudgo = GameObject.Find("HUD");
		}
		
		Initialize();
	}
	
	public void TutorialBox(string text)
	{
		if(!loaded)
		{
			Debug.LogWarning("MessageBox() - The HUD hasn't loaded yet.");
			return;
		}
		
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		m_hud.dialogTitle.gameObject.SetActive(false);
		
		m_hud.dialogBottomMessage.text = text;
		
		m_hud.dialogBurst.gameObject.SetActive(false);
		m_hud.dialogIcon.gameObject.SetActive(false);
		// Tutorial mode hides the title strip and click blocker, so play can continue underneath.
		m_hud.dialog.transform.FindChild("Dialog/TitleBackground").gameObject.SetActive(false);
		m_hud.dialog.transform.FindChild("Click Blocker").gameObject.SetActive(false);
		m_hud.dialog.SetActive(true);
	}
	
	public void ClearTutorial()
	{
		if(!loaded)
		{
			Debug.LogWarning("MessageBox() - The HUD hasn't loaded yet.");
			return;
		}
		
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		m_hud.dialog.SetActive(false);
	}
	
	public void MessageBox(string title, string message)
	{
		if(!loaded)
		{
			Debug.LogWarning("MessageBox() - The HUD hasn't loaded yet.");
			return;
		}
		
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		m_hud.dialogTitle.text = title;
		m_hud.dialogBottomMessage.text = message;
		
		m_hud.dialogBurst.gameObject.SetActive(false);
		m_hud.dialogIcon.gameObject.SetActive(false);
		m_hud.dialog.SetActive(true);		
	}
	
	public void MessageBox(string title, string message, GameObject model)
	{
		Debug.Log("ToDo: Setup a render texture.");
		
		if(!loaded)
		{
			Debug.LogWarning("MessageBox() - The HUD hasn't loaded yet.");
			return;
		}
		
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		m_hud.dialogTitle.text = title;
		m_hud.dialogBottomMessage.text = message;
		m_hud.dialogBurst.gameObject.SetActive(true);
		m_hud.dialogIcon.gameObject.SetActive(false);
		m_hud.dialog.SetActive(true);
	}
	
	public void MessageBox(string title, string message, string spriteName)
	{
		if(!loaded)
		{
			Debug.LogWarning("MessageBox() - The HUD hasn't loaded yet.");
			return;
		}
		
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		m_hud.dialogTitle.text = title;
		m_hud.dialogBottomMessage.text = message;
		m_hud.dialogBurst.gameObject.SetActive(true);
		m_hud.dialogIcon.spriteName = spriteName;
		m_hud.dialogIcon.MakePixelPerfect();
		m_hud.dialogIcon.gameObject.SetActive(true);
		m_hud.dialog.SetActive(true);
	}
	
	public void MessageBoxDismissed()
	{
		m_hud.dialog.SetActive(false);
	}
	
	public void BombButtonPressed()
	{
		// Each press restarts the one-second delay before the bomb button fades.
		CancelInvoke("FadeOutBombButton");
		
		Bomb bomb = (Bomb)Inventory.Instance.GetItem(Inventory.eInvItem.INV_BOMB);
		
		if(bomb)
		{
			// Drops the bomb half a unit above the player.
			bomb.transform.position = Globals.GetPlayer().transform.position + new Vector3(0.0f, 0.5f, 0.0f);
			m_hud.bombCount.text = Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB).ToString("00");
			
			AwardTracker.Instance.LogEvent("BOMB");
		}
		else
			SoundManager.Instance.Play("Audio/sfxTouchMiss");
		
		Invoke("FadeOutBombButton", 1.0f);
	}
	
	void FadeOutBombButton()
	{
		HUDFadeButtonNGUI fade = m_hud.bombCount.transform.parent.GetComponent<HUDFadeButtonNGUI>();
		fade.SetState( HUDFadeButton.FadeState.FadingOut );
	}
	
	void OnInventoryChanged()
	{
		if(!loaded)
		{
			Debug.LogWarning("OnInventoryChanged() - The HUD hasn't loaded yet.");
			return;
		}
		
		key = Inventory.Instance.HasItem( Inventory.eInvItem.INV_KEY );
		
		m_hud.bombCount.text = Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB).ToString("00");
	}
	
	public void FadeHUD( bool fadeIn )
	{
		StartCoroutine(FadeButtons(fadeIn));
	}
	
	/// <summary>
	/// Uses real time so the fade still runs while game time is paused, taking about 0.2 seconds.
	/// </summary>
	IEnumerator FadeButtons(bool fadeIn)
	{
		if(fadeIn)
			m_hud.buttons.SetActive(true);
		
		UIWidget widg = m_hud.buttons.GetComponent<UIWidget>();
		float percent = 0;
		
		while(percent <= 1.0f)
		{
			percent += RealTime.deltaTime * 5.0f;
			
			if(fadeIn)
			{
				widg.alpha = Mathf.Lerp(0.0f, 1.0f, percent);
			}
			else
			{
				widg.alpha = Mathf.Lerp(1.0f, 0.0f, percent);
			}
			yield return null;
		}
		
		if(!fadeIn)
		{
			// After a fade-out, alpha is put back to 1 on the hidden buttons so they reappear
			// fully opaque on a later show.
			widg.alpha = 1.0f;
			m_hud.buttons.SetActive(false);
		}
	}
	
	public void OnLevelStarted()
	{
		if( m_hud == null)
		{
			m_hud = GetComponent<HUDHelper>();
		}
		
		if(m_hud)
			m_hud.OnLevelStarted();
	}
	
	public void HealthPulse()
	{
		m_hud.healthBar.Pulse();
	}
	
	public RTTIconList GetRTTIcon(string path)
	{
		return m_hud.renderIcons.AddIcon(path);
	}
	
	public void Restart()
	{
		if(m_hud != null)
			m_hud.Restart();
	}
	
	public void HideAll()
	{
		m_hud.HideAll();
	}
	
	public void Pause()
	{
		m_hud.pauseScreen.SetActive(true);
		pauseButtonVisible = false;
	}
	
	public void DebugMenu()
	{
		m_hud.debugMenu.gameObject.SetActive(true);
	}
	
	public void GameWon()
	{
		m_hud.GameWon();
	}
	
	public Vector2 HUDWidthHeight()
	{
		return m_hud.WidthHeight();
	}

	public void ShowTreasure( Treasure.eTreasure treasure )
	{
		m_hud.ShowTreasure(treasure);
	}
}
