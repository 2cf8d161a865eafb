/*
 * Runs the pause menu. Enabling the object freezes game time, redraws the minimap and fades the
 * panel in, while Resume fades it out before restoring time. The time scale in effect before
 * pausing is kept in a static field, so it survives across instances. Opening the achievements
 * menu hides this object and, on return, re-enables it without a second fade.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;

public class PauseGame : MonoBehaviour
{
    public GameObject debugOption;
    public Minimap miniMap;
    public GameObject quitConfirm;

    private static float previousTimeScale = 1.0f;
    private bool fadeOnEnable = true;

    public void Resume()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        NUSingletonMonoBehaviour<HUD>.Instance.pauseButtonVisible = true;
        // Stops a running fade-in so the fade-out starts from the current alpha instead of both
        // changing it at once.
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    public void QuitToMainMenu()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        quitConfirm.SetActive(false);
        // Time scale is global and persists across scene loads, so it is restored before leaving;
        // otherwise the main menu would load frozen.
        ResumeTimeScale();
        NUSingletonMonoBehaviour<HUD>.Instance.HideAll();
        NUSingletonMonoBehaviour<GameManager>.Instance.GameOver();
        CBExternal.showInterstitial(CBLocation.MainMenu);
        NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel("MainMenu");
    }

    public void AbortQuit()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        quitConfirm.SetActive(false);
    }

    public void ConfirmQuit()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        quitConfirm.SetActive(true);
    }

    public void TreasuresMenu()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        gameObject.SetActive(false);
        NUSingletonMonoBehaviour<GlobalUI>.Instance.ShowAchievements(AchievementsMenuClosed);
    }

    public void AchievementsMenuClosed()
    {
        // Set before reactivating so the OnEnable that SetActive triggers skips the fade; OnEnable
        // then resets it.
        fadeOnEnable = false;
        gameObject.SetActive(true);
    }

    public void DebugMenu()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        NUSingletonMonoBehaviour<HUD>.Instance.DebugMenu();
    }

    void FreezeTimeScale()
    {
        // Only a nonzero scale is saved, so enabling while already frozen keeps the earlier value
        // instead of storing 0.
        if (Time.timeScale != 0)
        {
            previousTimeScale = Time.timeScale;
        }
        Time.timeScale = 0;
        Globals.SetPaused(true);
    }

    void ResumeTimeScale()
    {
        // Falls back to normal speed if no nonzero scale was ever saved.
        if (previousTimeScale == 0)
        {
            previousTimeScale = 1;
        }
        Time.timeScale = previousTimeScale;
        Globals.SetPaused(false);
    }

    void OnEnable()
    {
        FreezeTimeScale();
        HandleDebugOptions();

        if (miniMap)
        {
            miniMap.ClearRooms();
            miniMap.DrawRooms();
        }

        if (fadeOnEnable)
        {
            StartCoroutine(FadeIn());
        }
        else
        {
            fadeOnEnable = true;
        }
    }

    IEnumerator FadeIn()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null)
            yield break;

        panel.alpha = 0;
        while (panel.alpha < 1.0f)
        {
            // Uses real time because Time.timeScale is 0 while paused; at 1.5 per second the fade
            // takes about two thirds of a second.
            panel.alpha += RealTime.deltaTime * 1.5f;
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null)
            yield break;

        while (panel.alpha > 0.0f)
        {
            panel.alpha -= RealTime.deltaTime * 1.5f;
            yield return null;
        }

        // Deactivation and the time restore wait until the panel is fully transparent.
        gameObject.SetActive(false);
        ResumeTimeScale();
    }

    void HandleDebugOptions()
    {
        debugOption.SetActive(false);
    }
}
