/*
 * Fades a loading panel in on Start and, when asked, fades it out and then destroys its own
 * object. At 2 per second, each fade takes about half a second. Each callback field holds a single
 * listener, so a later call replaces the earlier one.
 */
using UnityEngine;
using System.Collections;

public class LoadScreen : MonoBehaviour {
	
	public UIPanel loadingScreen;
	float fadeOutSpeed = 2f;
	float fadeInSpeed = 2f;
	LoadingScreenDestroyed destroyCallback;
	LoadingScreenDisplayed displayCallback;
	public delegate void LoadingScreenDestroyed();
	public delegate void LoadingScreenDisplayed();
	
	void Start () {
		loadingScreen.alpha = 0;
		StartCoroutine(FadeIn());
	}
	
	public void DestroyAndFadeOut(LoadingScreenDestroyed callback)
	{
		destroyCallback = callback;
		StartCoroutine(FadeOut());
	}
	
	/// <summary>
	/// If the panel is already opaque, the callback runs at once as well as being stored. Otherwise
	/// it runs when FadeIn finishes.
	/// </summary>
	public void AddOnLoadingScreenVisible(LoadingScreenDisplayed callback)
	{
		displayCallback = callback;
		if(loadingScreen.alpha == 1)
		{
			callback();
		}
	}
	
	IEnumerator FadeOut() {	
		while(loadingScreen.alpha > 0) {
			loadingScreen.alpha -= Time.deltaTime * fadeOutSpeed;
			yield return null;
		}
		if(destroyCallback != null)
		{
			destroyCallback();
		}
		// The callback runs before Destroy, so the object still exists while the callback
		// executes.
		Destroy(gameObject);
	}
	
	IEnumerator FadeIn() {
		while(loadingScreen.alpha < 1) {
			loadingScreen.alpha += Time.deltaTime * fadeInSpeed;
			yield return null;
		}
		if(displayCallback != null)
		{
			displayCallback();
		}
	}
}
