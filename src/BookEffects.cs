/*
 * Shows which book power the player has by swapping the player renderer's material and adding
 * child effect objects, then animates those effects as the power wears off. Start registers
 * OnBookChanged with the PlayerPawn and caches the renderer's starting material. The public
 * Stealth, Heal, Speed and Power methods set m_state, which Update uses to pulse a rim shader
 * value and OnBookChanged uses to pick a wear-off routine. When the reported timer reaches zero,
 * the starting material comes back, the state returns to None and the emitter is destroyed.
 */
using UnityEngine;

public class BookEffects : MonoBehaviour
{
	// Public Variables
	public AnimationCurve blinkOff;

	public Renderer playerRenderer;

	public Material matStealth;
	public Material matPower;
	public Material matSpeed;
	public Material matHeal;
	public Material matBlink;

	public GameObject prefabSpeed;

	private PlayerPawn m_player;

	private enum ActiveBook
	{
		None,
		Stealth,
		Speed,
		Power,
		Heal,
	}

	private ActiveBook m_state;

	private Material m_playerMaterial;
	private GameObject m_speedTrail;
	private TrailRenderer m_speedTrailRenderer;
	private float m_speedTrailDisappearSpeed = 0.5f;

	// Power variables
	private GameObject activeEffect;
	private GameObject powerWeapon;
	private AnimationCurve powerWeaponOut;
	private float powerWeaponScale = 2.0f;
	private float powerWeaponOrigScale = 1.0f;

	// Use this for initialization
	void Start ()
	{
		m_player = gameObject.GetComponent<PlayerPawn> ();
		m_player.AddOnBookChangedCallback (OnBookChanged);
		// Cached so every path, including StopBlink's default case and the timer-zero reset, can
		// return the player to the starting look.
		m_playerMaterial = playerRenderer.material;
		// Copies of the assigned materials, so the _RimPower writes in Update change only this
		// component's materials and not the shared assets; matBlink is never written and is not
		// copied.
		matStealth = new Material(matStealth);
		matPower = new Material(matPower);
		matSpeed = new Material(matSpeed);
		matHeal = new Material(matHeal);
	}

	void Update()
	{
		if (m_state == ActiveBook.Power)
		{
			// PingPong(t*12, 2) runs 0..2, so the rim power swings between 1 and 3; for example,
			// at Time.time 0.25 it is PingPong(3, 2) = 1, giving 2. Heal and Speed below swing
			// more slowly between 2 and 3.
			float value = Mathf.PingPong(Time.time * 12, 2) + 1;
			matPower.SetFloat("_RimPower", value);
		}
		else if (m_state == ActiveBook.Heal)
		{
			float value = Mathf.PingPong(Time.time * 6, 1) + 2;
			matHeal.SetFloat("_RimPower", value);
		}
		else if (m_state == ActiveBook.Speed)
		{
			float value = Mathf.PingPong(Time.time * 6, 1) + 2;
			matSpeed.SetFloat ("_RimPower", value);
		}
	}

	public void Stealth()
	{
		m_state = ActiveBook.Stealth;
		playerRenderer.material = matStealth;
	}

	public void Heal()
	{
		m_state = ActiveBook.Heal;
		playerRenderer.material = matHeal;

		// Kept in activeEffect so OnBookChanged can destroy it at timer zero and HealWearingOff
		// can shrink it; it is parented at the player's origin with unit scale.
		activeEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Pickups/Heal Emitter"));
		activeEffect.transform.parent = transform;
		activeEffect.transform.localPosition = Vector3.zero;
		activeEffect.transform.localScale = Vector3.one;
	}

	public void Speed()
	{
		m_state = ActiveBook.Speed;
		playerRenderer.material = matSpeed;
		// The trail is held in its own field instead of activeEffect, so SpeedWearingOff destroys
		// it rather than the shared timer-zero path.
		m_speedTrail = Instantiate(prefabSpeed) as GameObject;
		m_speedTrail.transform.parent = transform;
		m_speedTrail.transform.localPosition = Vector3.zero;
		m_speedTrailRenderer = m_speedTrail.GetComponentInChildren<TrailRenderer>();
	}

	public void Power()
	{
		m_state = ActiveBook.Power;

		if (matPower != null)
			playerRenderer.material = matPower;

		activeEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Pickups/Power Emitter"));
		activeEffect.transform.parent = transform;
		activeEffect.transform.localPosition = Vector3.zero;
		activeEffect.transform.localScale = Vector3.one;
	}

	public void Damaged()
	{
		// The blink is shown only while no book is active, so a hit never replaces a book's
		// material.
		if (m_state == ActiveBook.None)
		{
			playerRenderer.material = matBlink;
			// After 0.15 s StopBlink restores whatever material suits m_state at that moment, even
			// if a book started in the meantime.
			Invoke ("StopBlink", 0.15f);
		}
	}

	private void StopBlink()
	{
		switch (m_state)
		{
			case ActiveBook.Stealth:
				playerRenderer.material = matStealth;
				break;
			case ActiveBook.Power:
				playerRenderer.material = matPower;
				break;
			case ActiveBook.Speed:
				playerRenderer.material = matSpeed;
				break;
			case ActiveBook.Heal:
				playerRenderer.material = matHeal;
				break;

			default:
				playerRenderer.material = m_playerMaterial;
				break;
		}
	}

	void OnBookChanged(float timer)
	{
		switch (m_state)
		{
			case ActiveBook.Stealth:
				StealthWearingOff(timer);
				break;
			case ActiveBook.Power:
				PowerWearingOff(timer);
				break;
			case ActiveBook.Speed:
				SpeedWearingOff(timer);
				break;
			case ActiveBook.Heal:
				HealWearingOff(timer);
				break;
		}

		// This runs after the wear-off routine, so on the last tick its reset overrides whatever
		// material that routine chose.
		if (timer == 0f)
		{
			playerRenderer.material = m_playerMaterial;
			m_state = ActiveBook.None;
			Destroy(activeEffect);
		}
	}

	private void StealthWearingOff(float timer)
	{
		// Timer is read as time left: the curve is sampled at 3 - timer, so timer 2.5 samples it
		// at 0.5. Curve values above 0.5 show the book material and lower values the starting one,
		// which makes the player flicker.
		float value = blinkOff.Evaluate(3f-timer);

		if (value > 0.5f)
		{
			playerRenderer.material = matStealth;
		}
		else
		{
			playerRenderer.material = m_playerMaterial;
		}
	}

	private void PowerWearingOff(float timer)
	{
		float value = blinkOff.Evaluate(3f-timer);

		if (value > 0.5f)
		{
			playerRenderer.material = matPower;
		}
		else
		{
			playerRenderer.material = m_playerMaterial;
		}
	}

	private void SpeedWearingOff(float timer)
	{
		// Each callback shortens the trail's lifetime by deltaTime * 0.5; at 60 fps that is about
		// 0.0083 s per call, so the trail gets shorter as the book runs out.
		m_speedTrailRenderer.time -= Time.deltaTime * m_speedTrailDisappearSpeed;

		float value = blinkOff.Evaluate(3f-timer);

		if (value > 0.5f)
		{
			playerRenderer.material = matSpeed;
		}
		else
		{
			playerRenderer.material = m_playerMaterial;
		}

		// The trail is destroyed here because the shared timer-zero path only destroys
		// activeEffect.
		if (timer == 0f)
		{
			Destroy(m_speedTrail);
		}
	}

	private void HealWearingOff(float timer)
	{
		float value = blinkOff.Evaluate(3f-timer);

		// The emitter shrinks with the time left over the last 3 seconds.
		activeEffect.transform.localScale = Vector3.one * (timer / 3f);

		if (value > 0.5f)
		{
			playerRenderer.material = matHeal;
		}
		else
		{
			playerRenderer.material = m_playerMaterial;
		}

	}
}
