/*
 * Sets up the main menu scene and handles its buttons. Awake applies the saved mute flags to
 * audio. Start removes an object named Bootstrap if there is one, then fades the scene in: it
 * fades out a LoadScreen if one is found, and otherwise uses the fade overlay. Each button plays a
 * click sound, then either loads a scene or logs an award event and opens an external page one
 * second later.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	
	public FadeUI fade;
	
	void Awake()
	{
		Globals.MuteMusic(Globals.g_muteMusic);
		NUSingletonMonoBehaviour<SoundManager>.Instance.Pause(Globals.g_mute);
	}
	
	void Start () {
		//Remove bootstrap
		GameObject bootStrap = GameObject.Find("Bootstrap");
		if(bootStrap)
		{
			Destroy(bootStrap);
		}
		
		LoadScreen loadScreen = FindObjectOfType(typeof(LoadScreen)) as LoadScreen;
		if(loadScreen != null)
		{
			loadScreen.DestroyAndFadeOut(null);
		}
		else
		{
			fade.gameObject.SetActive(true);
			fade.StartFade(false, null);
		}
	}
	
	public void StartGameButton()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel("Gameplay");
		ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.LevelStart);
	}
	
	
	public void SelectCharacterButton()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel("PlayerSelect");
	}
	
	public void VideoButton()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("YOUTUBE");
		// Invoke looks OpenYouTube up by name and calls it one second later, so renaming that
		// method breaks this without a compile error.
		Invoke("OpenYouTube", 1);
	}
	public void OpenYouTube()
	{	
		Application.OpenURL("https://www.youtube.com/channel/UCexampleChannel000000000");
	}
	
	public void AltGame1Button()
	{	
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<AwardTracker>.Instance.LogEvent("TURRET");
		// Like the video button, this calls OpenTurret by name one second later.
		Invoke ("OpenTurret", 1);
	}
		
	public void OpenTurret()
	{
		Application.OpenURL("https://itunes.apple.com/us/app/id000000000?mt=8");
	}
	
}
