using UnityEngine;
using System.Collections;

/// <summary>
/// Loss screen. Its buttons show a Chartboost interstitial before leaving or retrying.
/// </summary>
public class GameOver : MonoBehaviour {
	public void OnMainMenuPressed()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<HUD>.Instance.HideAll();
		// The HUD is hidden and the game ended before the main menu scene loads.
		NUSingletonMonoBehaviour<GameManager>.Instance.GameOver();
        
        ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.MainMenu);
		
		NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel( "MainMenu" );
	}
	
	public void OnRetryPressed()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
        ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.Quit);
		NUSingletonMonoBehaviour<GameManager>.Instance.LevelRestart();
	}
	
	void OnEnable()
	{
		StartCoroutine(FadeIn());
	}
	
	/// <summary>
	/// Fades the panel in over about 2 seconds at rate 0.5. After that the loss artwork is loaded
	/// and faded in over about 2 more seconds.
	/// </summary>
	IEnumerator FadeIn()
	{
		UIPanel panel = GetComponent<UIPanel>();
		panel.alpha = 0.0f;
		
		while(panel.alpha < 1.0f)
		{
			panel.alpha += Time.deltaTime * 0.5f;
			yield return null;
		}
		
		// Instantiate makes a copy of the loaded texture, so the resource itself is left
		// untouched.
		Texture2D background = (Texture2D)Instantiate(Resources.Load("UI/GameLost"));
		Sprite bgSprite = Sprite.Create(background, new Rect(0.0f, 0.0f, background.width, background.height), new Vector2(0.5f, 0.5f));
		UI2DSprite backgroundSprite  = transform.GetComponentInChildren<UI2DSprite>();
		backgroundSprite.sprite2D = bgSprite;
		backgroundSprite.alpha = 0.0f;
		
		while(backgroundSprite.alpha < 1.0f)
		{
			backgroundSprite.alpha += Time.deltaTime * 0.5f;
			yield return null;
		}
		
		
	}

}
