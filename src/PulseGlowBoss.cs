/*
 * Drives a boss's glow object through a fade-in, a looping colour-and-scale pulse, and a fade-out
 * that deactivates it. The state field decides who owns the tint. During FadeIn and FadeOut the
 * FadeTo coroutine writes alpha. In Loop, Update lerps between the two pulse colours. DoneFade
 * moves between states when a fade ends. The optional glowMaterial is given the same colour
 * throughout and reset to white on enable and disable.
 */
using UnityEngine;
using System.Collections;

public class PulseGlowBoss : MonoBehaviour
{
	private Material mat;

	public GameObject glowObject;
	public Material glowMaterial;

	private float pulseTime = 0.0f;

	public AnimationCurve pulseFade;

	private enum StateEnum { FadeIn, FadeOut, Loop };
	private StateEnum state = StateEnum.Loop;

	private Vector3 scale = Vector3.one;

	public Color pulse1Color = Color.red;
	public Color pulse2Color = Color.green;

	private float pulseSpeed = 3.0f;

	void Start()
	{
		// Start captures the base scale once, and the pulse widens x and z relative to it.
		scale = glowObject.transform.localScale;
	}

	public void OnEnable()
	{
		state = StateEnum.FadeIn;
		
		Color tempPulse = pulse1Color;
		tempPulse.a = 0;
		// Tint alpha starts at 0 and fades up to pulse1Color's alpha over half a second.
		mat = glowObject.renderer.material;
		mat.SetColor("_TintColor", tempPulse);
		
		if(glowMaterial)
		{
			glowMaterial.SetColor("_Color", Color.white);
		}
		
		StartCoroutine(FadeTo(pulse1Color.a, 0.5f));
	}

	public void OnDisable()
	{
		if(glowMaterial)
		{
			glowMaterial.SetColor("_Color", Color.white);
		}
	}

	public void DisableAndFade()
	{
		state = StateEnum.FadeOut;
		// A fade-in still running would fight the fade-out over alpha and end in Loop.
		StopAllCoroutines();
		
		// If the glow is already inactive, no fade runs and the state stays FadeOut, so Update
		// stops pulsing but keeps rotating.
		if(glowObject.activeSelf)
		{
			StartCoroutine(FadeTo(0.0f, 0.15f));
		}
	}

	IEnumerator FadeTo(float destAlpha, float duration)
	{
		if(mat != null)
		{
			Color originalColor = mat.GetColor("_TintColor");
			
			float startAlpha = originalColor.a;
			Color currentColor = originalColor;
		
			float startTime = Time.time;

			// SmoothStep clamps t to 0..1, so the loop ends once alpha is within 0.05 of the
			// target, and the exact value is then set. With no material, the coroutine goes
			// straight to DoneFade.
			while(Difference(destAlpha, currentColor.a) > 0.05f)
			{
				float t = (Time.time - startTime) / duration;

				currentColor.a = Mathf.SmoothStep(startAlpha, destAlpha, t);

				mat.SetColor("_TintColor", currentColor);
				
				if(glowMaterial)
				{
					glowMaterial.SetColor("_Color", currentColor);
				}
				
				yield return null;
			}		
			
			currentColor.a = destAlpha;
			mat.SetColor("_TintColor", currentColor);	
			
			if(glowMaterial)
			{
				glowMaterial.SetColor("_Color", currentColor);
			}
		}

		DoneFade();	
	}

	void DoneFade()
	{
		if(state == StateEnum.FadeIn)
		{
			state = StateEnum.Loop;
		}
		else if(state == StateEnum.FadeOut)
		{
			state = StateEnum.FadeIn;
			// The state resets to FadeIn before deactivation, and OnEnable starts a fresh fade-in.
			glowObject.SetActive(false);
		}
	}

	float Difference(float a, float b)
	{
		if(a > b) return a-b;
		
		return b-a;
	}

	void Update () 
	{
		if (state == StateEnum.Loop)
		{
			pulseTime += Time.deltaTime*pulseSpeed;

			// pulseTime wraps within 0..2 at 3 units per second, giving a cycle of about 0.67
			// seconds.
			if (pulseTime > 2.0f)
			{
				pulseTime -= 2.0f;
			}

			float fade = pulseFade.Evaluate(pulseTime);
			Color color = Color.Lerp(pulse1Color, pulse2Color, fade);
			mat.SetColor("_TintColor", color);

			glowObject.transform.localScale = new Vector3(scale.x + (fade * .5f), scale.y, scale.z + (fade * .5f));
			
			if(glowMaterial)
			{
				glowMaterial.SetColor("_Color", color);
			}
		}

		glowObject.transform.Rotate(new Vector3(0,40*Time.deltaTime,0));
	}
}
