/*
 * Drives the first title page. Awake hides the second page. Start picks the achievements icon for
 * the platform and schedules an Apptentive engagement one second later. OnEnable fades the page's
 * widget in along the fade curve, and GoToComic fades it out the same way before swapping to
 * page2. Each button handler first plays the shared click sound through the SoundManager
 * singleton.
 */
using UnityEngine;
using System.Collections;

public class TitleScreen : MonoBehaviour {

	public GameObject page2;
	public GameObject gameCenter;
	public AnimationCurve fade;

	void Awake()
	{
		page2.SetActive(false);
	}

	void Start()
	{
		SetupGameCenterIcon();

		// Invoke looks the method up by its string name, so renaming BotherPlayer breaks this call
		// without any compile error.
		Invoke("BotherPlayer", 1.0f);
	}

	public void BotherPlayer()
	{
		Apptentive.Engage("Default");
	}

	public void GoToComic()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");
		StartCoroutine(FadeMe());
	}

	public void GoToGameCenter()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");

		Debug.Log("SHOW UI");
		Social.ShowAchievementsUI();
	}

	public void GoToMoreFun()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");

		Debug.Log("More fun!");
		Iddiction.Xplode.PresentPromotion("StartPage", XplodePromotionLoadingCallback);
	}

	public void GoToTreasures()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/CharacterClick");

		NUSingletonMonoBehaviour<GlobalUI>.Instance.ShowAchievements(null);
	}

	public void XplodePromotionLoadingCallback(bool isReadyToPresent, string error)
	{
		Debug.Log(error);
	}

	void OnEnable()
	{
		StartCoroutine(FadeInSplashScreen());
	}

	IEnumerator FadeMe()
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		float speed = 2.0f;
		float percent = 0.0f;

		// The loop can end only because Clamp01 makes percent land exactly on 1. At speed 2 the
		// fade takes about half a second.
		while(percent != 1.0f)
		{
			widget.alpha = fade.Evaluate(1.0f - percent);
			yield return null;

			percent = Mathf.Clamp01(percent + Time.deltaTime * speed);
		}

		gameObject.SetActive(false);
		page2.SetActive(true);
	}

	IEnumerator FadeInSplashScreen()
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		float speed = 2.0f;
		float percent = 0.0f;

		// The alpha is applied before percent advances, so the curve is never evaluated at 1
		// inside the loop.
		while(percent != 1.0f)
		{
			widget.alpha = fade.Evaluate(percent);
			yield return null;
			
			percent = Mathf.Clamp01(percent + Time.deltaTime * speed);
		}

		// ensure that the alpha is at 1
		widget.alpha = 1.0f;
	}

	void SetupGameCenterIcon()
	{
		// If gameCenter is unassigned, the Unity object check skips all icon setup, including
		// MarkAsChanged.
		if(gameCenter)
		{
			UISprite image = gameCenter.GetComponent<UISprite>();
			UIButton button = gameCenter.GetComponent<UIButton>();

			if(Application.platform == RuntimePlatform.Android)
			{
				image.spriteName = "androidAchievement";
				button.normalSprite = "androidAchievement";
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				float version = -1.0f;
				// Only the major version is parsed, so "7.1" gives 7 and "10.3" gives 10; a failed
				// parse leaves 0, which keeps the default icon.
				string versionString = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
				float.TryParse(versionString.Split('.')[0], out version);

				// only turn on the special icon if they are on iOS 7 or later
				if(version > 6)
				{
					image.spriteName = "gameCenter7";
					button.normalSprite = "gameCenter7";

					// ensure the new icon is as high rez as we can make it
					image.MakePixelPerfect();
				}
			}

			// Runs on every platform, so the sprite is refreshed even when the default icon is
			// kept.
			image.MarkAsChanged();
		}
	}
}
