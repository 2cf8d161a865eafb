/*
 * Drives a press-and-hold HUD button that opens a fan of book slots. Pressing turns on the fan
 * colliders and shows the fans, hovering records the fan under the pointer one frame later, and
 * releasing uses the book in that slot through Inventory. Inventory change callbacks rebuild the
 * held-book list, refill each slot's icon material and BookGlow glow, and flash the button when
 * the total book count rises. Using a book blocks reopening until the player's book-changed
 * callback reports a timer of exactly zero, and the main button's alpha pulses along a curve until
 * then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BookButton : MonoBehaviour {
    public Material normalMaterial;
    public Material selectedMaterial;
	public Material inUseMaterial;
	
	public GameObject mainButtonTexture;
	public GameObject[] buttonTextures;
	public AnimationCurve warningPulse;
	public Texture transparent;

	public BookGlow glow;
	
	GameObject m_selectedFan;
    PlayerPawn m_player;

	HUDFadeButton m_fader;
	HUDFadeFans m_fanFader;
	protected struct bookStruct
	{
		public Inventory.eInvItem item;
		public int count;
		public bookStruct(Inventory.eInvItem i, int c)
		{
			item = i;
			count = c;
		}
	}
    /// <summary>
    /// Held books with a count above zero, in the fixed order black, blue, green, red; list index i
    /// is the book shown in fan slot i.
    /// </summary>
    List<bookStruct> m_inventoryItems = new List<bookStruct>();
	
	/// <summary>
	/// Cleared when a book is used on release and set again only when OnBookChanged receives a
	/// timer of zero; while false, pressing plays a miss sound and the fans stay closed.
	/// </summary>
	private bool m_AllowOpen = true;
	
	private enum FanState
	{
		NotVisible=0,
		InstantOff,
		Visible,
		InstantOn,
		DelayedOff
	}
	

	// Use this for initialization
	void Start () 
    {
		m_fader = GetComponent<HUDFadeButton>();
		m_fanFader = GetComponent<HUDFadeFans>();
		for(int i = 0; i < buttonTextures.Length; ++i)
		{
			// Fan colliders start off so fans cannot be hovered until OnPressButton turns them on.
			buttonTextures[i].transform.parent.collider.enabled=false;
		}
	}
	
    public void OnLevelStarted()
    {
        // AddOnChangedCallback runs OnInventoryChanged at once, so the slots are filled before any
        // later change arrives.
        NUSingleton<Inventory>.Instance.AddOnChangedCallback(OnInventoryChanged);

        m_player = Globals.GetPlayer();
        if (m_player != null)
        {
            m_player.AddOnBookChangedCallback(OnBookChanged);
        }
    }
	
	void OnDestroy()
	{
		if(m_player != null)
		{
			m_player.RemoveOnBookChangedCallback(OnBookChanged);
		}
	}
	
	void OnInventoryChanged()
	{
		// Total of the previous list, compared with the new total to detect a gain; previous blue
		// 2 against new blue 2 plus red 1 gives 2 < 3, so the button flashes, while a use that
		// lowers the total does not.
		int books = 0;
		foreach (bookStruct b in m_inventoryItems)
		{
			books += b.count;
		}
		m_inventoryItems.Clear();
		Inventory.eInvItem[] keys = { Inventory.eInvItem.INV_BLACKBOOK, Inventory.eInvItem.INV_BLUEBOOK, Inventory.eInvItem.INV_GREENBOOK, Inventory.eInvItem.INV_REDBOOK };
		int count = 0;
		foreach (Inventory.eInvItem key in keys)
		{
			int value = NUSingleton<Inventory>.Instance.GetCount(key);
			if (value > 0)
				m_inventoryItems.Add(new bookStruct(key, value));
			count += value;
		}
		if (books < count)
		{
			m_fader.SetFullAlpha();
			m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
		}
		for (int i = 0; i < buttonTextures.Length; ++i )
		{
			Material mat;
			if(i < m_inventoryItems.Count)
			{
				string newAsset = NUSingleton<Inventory>.Instance.GetUIAsset(m_inventoryItems[i].item);
				RTTIconList icon = NUSingletonMonoBehaviour<HUD>.Instance.GetRTTIcon(newAsset);
				mat = icon.material;
				// Assumes glow has at least as many slots as buttonTextures, since glow is indexed
				// by the same i.
				glow.SetFan(m_inventoryItems [i].item, i);
			}
			else 
			{
				mat = null;
				glow.RemoveFan(i);
			}
			
			m_fanFader.SetMaterial(i, mat);
		}
	}
	
	void OnBookChanged(float timer)
	{
		Color newColour = mainButtonTexture.renderer.material.color;
		newColour.a = warningPulse.Evaluate(timer);
		mainButtonTexture.renderer.material.color = newColour;
		
		m_fader.SetState (HUDFadeButton.FadeState.InstantOn);
		// Exact zero ends the pulse: the main icon is cleared, the button fades out and opening is
		// allowed again.
		if (timer == 0.0f)
		{
			mainButtonTexture.renderer.material.SetTexture("_MainTex", transparent);
			m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
			m_AllowOpen = true;
		}
	}
	
	public void OnReleaseButton()
	{
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWeaponSelectClose", UnityEngine.Random.Range(0.93f, 1.0f));
        for (int i = 0; i < buttonTextures.Length; ++i)
        {
            buttonTextures[i].transform.parent.collider.enabled = false;
        }
        if (m_selectedFan != null)
        {
            //selected a book - use it
            int buttonIndex = int.Parse(m_selectedFan.name.Substring(m_selectedFan.name.Length - 1)) - 1;
            bool inUse = SelectInventoryItem(buttonIndex);
            if (inUse)
                m_AllowOpen = false;
        }

        m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
        m_fanFader.SetState(HUDFadeFans.FadeFansState.DelayedOff);
	}
	
	public void OnPressButton()
	{
        m_fader.SetState(HUDFadeButton.FadeState.FadingIn);
		if(!m_AllowOpen)
		{
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWTouchMiss", UnityEngine.Random.Range(0.93f, 1.0f));
			return ;
		}
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWeaponSelectOpen", UnityEngine.Random.Range(0.93f, 1.0f));
        for (int i = 0; i < buttonTextures.Length; ++i)
        {
            buttonTextures[i].transform.parent.collider.enabled = true;
        }
        m_fanFader.SetState(HUDFadeFans.FadeFansState.InstantOn);
	}
	
    public void OnFanUnhover(GameObject fan)
    {
        StartCoroutine(UnselectDelay(fan));
        // The main button itself can be reported as a fan; its material is left unchanged.
        if (fan != gameObject)
        {
            fan.renderer.material = normalMaterial;
        }
    }
	
	IEnumerator UnselectDelay(GameObject fan)
    {
		yield return null;
		m_selectedFan = null;
	}

    public void OnFanHover(GameObject fan)
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxGunSwish");
        // Hover and unhover both write m_selectedFan one frame later, so a release in the same
        // frame as a hover still sees the previous value.
        StartCoroutine(SelectDelay(fan));
        if (fan != gameObject)
        {
            fan.renderer.material = selectedMaterial;
        }
    }
	
	IEnumerator SelectDelay(GameObject fan)
    {
		yield return null;
		m_selectedFan = fan;
	}

	bool SelectInventoryItem(int number)
    {
		if(mainButtonTexture == null)
			return false;
		bool inUse = false;
		if (m_inventoryItems.Count > number)
		{
			mainButtonTexture.renderer.enabled = true;
			string newAsset = NUSingleton<Inventory>.Instance.GetUIAsset(m_inventoryItems[number].item);
			RTTIconList icon = NUSingletonMonoBehaviour<HUD>.Instance.GetRTTIcon(newAsset);
			mainButtonTexture.renderer.material = icon.material;
			mainButtonTexture.renderer.material.shader = Shader.Find("Bramevan/Transparent with Color");
			
			// UseItem lowers the count and fires the change callback, so OnInventoryChanged
			// rebuilds m_inventoryItems before the player uses the item.
			NUSingleton<Inventory>.Instance.UseItem(m_inventoryItems[number].item, m_player);
			inUse = true;
		}
		return inUse;
	}
}
