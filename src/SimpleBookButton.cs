/*
 * Drives a HUD button that shows and uses the first held book. An inventory change picks the first
 * book found in a fixed order, loads its render-texture icon through the HUD and briefly fades the
 * button in, and pressing the button uses that book on the player. While a book is in use, the
 * player's book timer callback pulses the icon and, when the timer runs out, clears the state and
 * looks for the next book. OnLevelStarted registers both callbacks and OnDestroy removes them.
 */
using UnityEngine;

public class SimpleBookButton : MonoBehaviour
{
    enum FanState
    {
        NotVisible,
        InstantOff,
        Visible,
        InstantOn,
        DelayedOff,
    }

    public AnimationCurve warningPulse;
    public AnimationCurve inUse;
    public UITexture icon;

    private float inUseCounter = 0.0f;
    private bool m_bInUse = false;
    private PlayerPawn m_player = null;
    private HUDFadeButtonNGUI m_fader;

    /// <summary>
    /// Search order for OnInventoryChanged: the earliest entry with a nonzero count is shown.
    /// </summary>
    private Inventory.eInvItem[] itemList =
        {
	        Inventory.eInvItem.INV_BLACKBOOK,
	        Inventory.eInvItem.INV_BLUEBOOK,
	        Inventory.eInvItem.INV_GREENBOOK,
	        Inventory.eInvItem.INV_REDBOOK
        };

    private Inventory.eInvItem m_currentBook = Inventory.eInvItem.INV_NONE;

	void Start() 
    {
        m_fader = GetComponent<HUDFadeButtonNGUI>();
	}

    public void OnLevelStarted()
    {
        NUSingleton<Inventory>.Instance.AddOnChangedCallback(OnInventoryChanged);
        m_player = Globals.GetPlayer();
        if (m_player != null)
        {
            m_player.AddOnBookChangedCallback(OnBookChanged);
        }
    }

    void OnDestroy()
    {
        if (m_player != null)
        {
            m_player.RemoveOnBookChangedCallback(OnBookChanged);
        }
        NUSingleton<Inventory>.Instance.RemoveOnChangedCallback(OnInventoryChanged);
    }

    void OnInventoryChanged()
    {
        // The icon is left alone while a book is in use; OnBookChanged re-runs this check when the
        // use ends.
        if (m_bInUse)
        {
            return;
        }

        foreach (Inventory.eInvItem item in itemList)
        {
            int count = NUSingleton<Inventory>.Instance.GetCount(item);
            if (count > 0)
            {
                string prefabLocation = WorldObject.UIAsset((WorldObject.eWorldObj)item);
                RTTIconList icon_list = NUSingletonMonoBehaviour<HUD>.Instance.GetRTTIcon(prefabLocation);
                icon.mainTexture = icon_list.texture;
                icon.alpha = 1;
                icon.transform.localScale = Vector3.one;
                icon.enabled = true;
                m_currentBook = item;
                m_fader.SetState(HUDFadeButton.FadeState.FadingIn);
                // The button fades back out after a second unless a press or a timer tick cancels
                // it.
                Invoke("FadeOut", 1f);
                break;
            }
        }
    }

    void Update()
    {
        if (m_bInUse)
        {
            inUseCounter += Time.deltaTime * 10f;
            // While in use, the scale pulse follows the curve at twice the game time.
            float value = inUse.Evaluate(Time.time * 2f);
            icon.transform.localScale = new Vector3(value, value, value);
        }
    }

    /// <summary>
    /// The timer reaching 0 or below ends the use and hides the icon, or shows the next held book;
    /// the alpha pulse is taken from the curve at the remaining time.
    /// </summary>
    void OnBookChanged( float timer )
    {
        icon.alpha = warningPulse.Evaluate(timer);
        m_fader.SetState(HUDFadeButton.FadeState.InstantOn);
        // Each timer tick keeps the button fully shown by cancelling any pending fade-out.
        CancelInvoke("FadeOut");
        if (timer <= 0)
        {
            m_bInUse = false;
            m_currentBook = Inventory.eInvItem.INV_NONE;
            icon.enabled = false;
            m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
            OnInventoryChanged();
        }
    }

    public void OnPressButton()
    {
        m_fader.SetState(HUDFadeButton.FadeState.FadingIn);
        CancelInvoke("FadeOut");
        // Presses during use only refresh the fade and schedule no fade-out, so the button stays
        // shown until the timer callback fades it.
        if (m_bInUse)
        {
            return;
        }

        icon.transform.localScale = Vector3.one;

        if (m_currentBook == Inventory.eInvItem.INV_NONE)
        {
            // With no book to use, a miss sound plays and the button fades after a second.
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxTouchMiss", Random.Range(0.93f, 1.0f));
            Invoke("FadeOut", 1f);
            return;
        }

        // Marked in use before UseItem, so any inventory callback it triggers leaves the icon
        // alone.
        m_bInUse = true;
        inUseCounter = 0;

        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/sfxWeaponSelectOpen", Random.Range(0.93f, 1.0f));
        NUSingleton<Inventory>.Instance.UseItem(m_currentBook, m_player);
        Invoke("FadeOut", 1f);
    }

    void FadeOut()
    {
        m_fader.SetState(HUDFadeButton.FadeState.FadingOut);
    }
}
