using UnityEngine;
using System.Collections;

/// <summary>
/// Win screen. It plays victory music and records the played character as unlocked before fading
/// in.
/// </summary>
public class GameWon : MonoBehaviour {

	public void OnMainMenuPressed()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		NUSingletonMonoBehaviour<HUD>.Instance.HideAll();
		NUSingletonMonoBehaviour<GameManager>.Instance.GameOver();
		NUSingletonMonoBehaviour<GameManager>.Instance.LoadLevel( "MainMenu" );
	}
	
	void OnEnable()
	{
		StartCoroutine(FadeIn());
	}
	
	IEnumerator FadeIn()
	{
		// The music override only happens when the global mute flag is off.
		if(!Globals.g_muteMusic)
		{
			Globals.MuteMusic(false);
			GameObject playerCamera = GameObject.Find("PlayerCamera");

			// Only enabled audio sources on the player camera switch to the looping victory clip.
			AudioSource[] sources = playerCamera.GetComponents<AudioSource>();
			foreach (AudioSource s in sources)
			{
				if (s.enabled)
				{
					s.clip = Resources.Load("Audio/Oh Yes 1") as AudioClip;
					s.loop = true;
					s.Play();
				}
			}
		}

		// Each winning character writes its own unlock flag as 1. Other player types unlock
		// nothing.
		switch(NUSingletonMonoBehaviour<GameManager>.Instance.m_playerData.playerType)
		{
		case WorldObject.eWorldObj.OBJ_JUMBO:
			PlayerPrefs.SetInt("Character0", 1);
			break;
		case WorldObject.eWorldObj.OBJ_LILY:
			PlayerPrefs.SetInt("Character1", 1);
			break;
		case WorldObject.eWorldObj.OBJ_NATE:
			PlayerPrefs.SetInt("Character2", 1);
			break;
		}
		
		UIPanel panel = GetComponent<UIPanel>();
		panel.alpha = 0.0f;
		
		while(panel.alpha < 1.0f)
		{
			panel.alpha += Time.deltaTime * 0.5f;
			yield return null;
		}
		
		Texture2D background = (Texture2D)Instantiate(Resources.Load("UI/GameWon"));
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
