/*
 * Plays the click sound, then asks the HUD to pause the game when pressed.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public void OnPausePressed()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        NUSingletonMonoBehaviour<HUD>.Instance.Pause();
    }
}
