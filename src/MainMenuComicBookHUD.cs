/*
 * Fades this widget's alpha along FadeCurve. Each enable sets alpha to 0 and, 1.2 seconds later,
 * fades the widget in over one second. HideHUD plays the curve backwards over one second.
 */
using UnityEngine;
using System.Collections;

public class MainMenuComicBookHUD : MonoBehaviour {
	public AnimationCurve FadeCurve;
	void OnEnable()
	{
		UIWidget widget = GetComponent<UIWidget>();
		widget.alpha = 0;
		Invoke("HUDDelay", 1.2f);
	}
	
	public void HideHUD()
	{
		StartCoroutine(HideComicHUD());
	}
	
	void HUDDelay()
	{
		StartCoroutine(ShowComicHUD());
	}
	
	IEnumerator ShowComicHUD()
	{
		UIWidget widget = GetComponent<UIWidget>();
		float percent = 0;
		float speed = 1f;
		while(percent != 1)
		{
			// Clamping percent at exactly 1 is what lets the loop's != 1 test end it.
			percent = Mathf.Clamp01(percent + Time.deltaTime * speed);
			widget.alpha = FadeCurve.Evaluate(percent);
			yield return null;	
		}
	}
	
	IEnumerator HideComicHUD()
	{
		UIWidget widget = GetComponent<UIWidget>();
		float percent = 0;
		float speed = 1f;
		while(percent != 1)
		{
			percent = Mathf.Clamp01(percent + Time.deltaTime * speed);
			widget.alpha = FadeCurve.Evaluate(1-percent);
			yield return null;	
		}
	}
}
