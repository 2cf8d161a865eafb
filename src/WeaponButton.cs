using UnityEngine;

/// <summary>
/// HUD button showing the equipped weapon and its energy; pressing it equips the next weapon held
/// in the inventory.
/// </summary>
public class WeaponButton : MonoBehaviour
{
	public UITexture icon;
	public UIProgressBar energyBar;
	/// <summary>
	/// One marker per charge level; those up to the weapon's max level are shown.
	/// </summary>
	public GameObject[] levelMarkers;
	
	private float m_value;
	private PlayerPawn m_player = null;
	private Weapon.eWeapon m_currentWeapon;
	private HUDFadeButtonNGUI m_fader;
	
	/// <summary>
	/// Energy as HUD.ConvertAndSetEnergy gives it: a third per level reached, less the missing
	/// energy of the current level.
	/// </summary>
	public float value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			energyBar.value = value;
		}
	}
	
	void Start()
	{
		m_fader = GetComponent<HUDFadeButtonNGUI>();
	}
	
	/// <summary>
	/// An upgrade also flashes the button.
	/// </summary>
	public void SetMaxEnergy(int level, bool upgrade)
	{
		for(int i = 0; i < levelMarkers.Length; ++i)
		{
			levelMarkers[i].SetActive(i < level);
		}
		
		if(upgrade)
		{
			Flash();
		}
	}
	
	/// <summary>
	/// Registration calls back at once with the equipped weapon, so the icon is set straight away.
	/// </summary>
	public void OnLevelStarted()
	{
		m_player = Globals.GetPlayer();
		m_player.AddOnWeaponChangedCallback(OnWeaponChanged);
	}
	
	void OnWeaponChanged(Weapon.eWeapon weapon)
	{
		m_currentWeapon = weapon;
		string prefabLocation = WorldObject.UIAsset((WorldObject.eWorldObj)weapon);
		RTTIconList icon_list = NUSingletonMonoBehaviour<HUD>.Instance.GetRTTIcon(prefabLocation);
		icon.mainTexture = icon_list.texture;
		Flash();
	}
	
	/// <summary>
	/// Weapons are tried in enum order after the equipped one, wrapping round; the equipped weapon
	/// is held outside the inventory, so only the others are found.
	/// </summary>
	public void OnPressButton()
	{
		TutorialManager.WeaponButtonPressed();
		
		Weapon.eWeapon[] weapons = (Weapon.eWeapon[])System.Enum.GetValues(typeof(Weapon.eWeapon));
		int current = System.Array.IndexOf(weapons, m_currentWeapon);
		
		for(int i = 1; i < weapons.Length; ++i)
		{
			Weapon.eWeapon next = weapons[(current + i) % weapons.Length];
			if(NUSingleton<Inventory>.Instance.HasItem((Inventory.eInvItem)next))
			{
				m_player.SetWeapon(next);
				return;
			}
		}
		
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxTouchMiss", Random.Range(0.93f, 1.0f));
		Flash();
	}
	
	void Flash()
	{
		m_fader.SetState(HUDFadeButton.FadeState.FadingIn);
		CancelInvoke("FadeOut");
		// Shows the button briefly, then fades it out after 1 s.
		Invoke("FadeOut", 1f);
	}
	
	void FadeOut()
	{
		m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
	}
}
