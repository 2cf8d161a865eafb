using UnityEngine;

/// <summary>
/// Full-screen sprite fade. It fades to opaque and then fires the callback, or fades from opaque to
/// clear, fires the callback and disables itself.
/// </summary>
public class FadeUI : MonoBehaviour {
	
	enum ScreenState { Normal=0, FadingOutMenu, FadedOutMenu, FadingInMenu };
	
	public delegate void FadedOutDelegate();
	
	public bool IsFading
	{
		get
		{
			return state == ScreenState.FadingOutMenu || state == ScreenState.FadingInMenu;
		}
	}
	
    public FadedOutDelegate callback;
	
	UI2DSprite fade;
	
	public float fadeOutSpeed = 5.0f;
	public float fadeInSpeed = 0.5f;
	
	Color fadeColor = Color.white;
	
	ScreenState state = ScreenState.Normal;
	
	public void StartFade(bool fadeToBlack, FadedOutDelegate newCallback)
	{
		if(fade == null)
		{
			// The sprite and its base colour are cached on the first call, so the object must have
			// a UI2DSprite before any fade starts.
			fade = GetComponent<UI2DSprite>();
			fadeColor = fade.color;
		}
		
		// Callbacks accumulate until one fires, and then the whole list is cleared.
		callback += newCallback;
		
		if(fadeToBlack)
			state = ScreenState.FadingOutMenu;
		else
		{
			// Fading in always starts from fully opaque, whatever the current alpha is.
			fadeColor.a = 1.0f;
			fade.color = fadeColor;
			state = ScreenState.FadingInMenu;
		}
	}
	
	void Update()
	{
		switch( state )
		{
			case ScreenState.Normal:
				break;
			
			case ScreenState.FadingOutMenu:
				fadeColor.a += Time.deltaTime * fadeOutSpeed;
				
				if(fadeColor.a >= 1.0f)
				{
					fadeColor.a = 1.0f;
					state = ScreenState.FadedOutMenu;
				}
			
				fade.color = fadeColor;
				break;
			
			case ScreenState.FadingInMenu:
				fadeColor.a -= Time.deltaTime * fadeInSpeed;
				
				if(fadeColor.a <= 0.0f)
				{
					fadeColor.a = 0.0f;
					state = ScreenState.Normal;
					
					if(callback != null)
					{
						callback();
						callback = null;
					}
					
					// The fade object switches itself off once clear, so the next StartFade caller
					// must enable it again.
					gameObject.SetActive(false);
				}
			
				fade.color = fadeColor;
				break;
				
			// Stays opaque indefinitely. Callbacks added later through StartFade still fire on the
			// next frame.
			case ScreenState.FadedOutMenu:
				if(callback != null)
				{
					callback();
					callback = null;
				}
				break;
		}
	}
}
