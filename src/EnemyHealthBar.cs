/*
 * Shows a floating HP bar for an enemy. Start spawns the bar prefab as a separate object and
 * creates an empty child placed `height` above the enemy. Each frame, Update projects that child
 * into viewport space to place the bar. Value sets a target fraction, and Update eases the bar
 * toward it until the two match. OnDestroy removes the bar, because it is not a child of the
 * enemy.
 */
using UnityEngine;

public class EnemyHealthBar : MonoBehaviour
{
	public float size = 6.0f;
	public float height = 4.0f;
	
	private enum ProgressState
	{
		Static,
		Animating,
	}
	
	private Enemy m_enemy;
	
	private GameObject m_worldOffset;
	private GameObject m_hpBar;
	private UIProgressBar m_progress;
	private float m_value;
	
	private ProgressState m_state;
	private float m_speed = 5.0f;
	private Vector2 screenSize = Vector2.zero;
	
	void Start()
	{
		m_hpBar = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HP Bar"));
		
		m_worldOffset = new GameObject("HP Bar Offset");
		m_worldOffset.transform.parent = transform;
		m_worldOffset.transform.localRotation = Quaternion.identity;
		m_worldOffset.transform.localScale = Vector3.one;
		m_worldOffset.transform.localPosition = new Vector3(0.0f, height, 0.0f);
		
		m_progress = m_hpBar.GetComponent<UIProgressBar>();
		UISprite sprite = m_hpBar.GetComponent<UISprite>();
		
		// The sprite width is size times 10, so the default size of 6 gives 60.
		sprite.width = Mathf.RoundToInt(size * 10);
		
		float ratio = HUD.Instance.HUDWidthHeight().x / HUD.Instance.HUDWidthHeight().y;
		float curRatio = (float)Screen.width / Screen.height;
		// This factor corrects for a screen whose aspect ratio differs from the HUD's. For
		// example, a 16:9 HUD on a 4:3 screen gives 0.75, so the usable width is 0.75 of the HUD
		// width.
		float myRatio = curRatio/ratio;
		
		screenSize = new Vector2(HUD.Instance.HUDWidthHeight().x * myRatio,
		                         HUD.Instance.HUDWidthHeight().y);
	}
	
	public void Value(float current, float max)
	{
		m_value = current / max;
		m_state = ProgressState.Animating;
	}
	
	void Update()
	{
		Vector2 screenPos = Camera.main.WorldToViewportPoint(m_worldOffset.transform.position);
		// Viewport coordinates run 0..1; subtracting 0.5 centres them, so the middle of the screen
		// maps to local (0, 0) before scaling to HUD units.
		m_hpBar.transform.localPosition = new Vector3((screenPos.x - 0.5f) * screenSize.x, (screenPos.y - 0.5f) * screenSize.y, 0.0f);
		m_hpBar.transform.localScale = Vector3.one;
		
		if (m_state == ProgressState.Animating)
		{
			// The lerp step is divided by the current value, so the bar moves faster as it gets
			// emptier.
			m_progress.value = Mathf.Lerp(m_progress.value, m_value, Time.deltaTime * m_speed * (1.0f / m_progress.value));
			if (Mathf.Approximately(m_progress.value, m_value))
			{
				m_progress.value = m_value;
				m_state = ProgressState.Static;
			}
		}
	}
	
	void OnDestroy()
	{
		Destroy(m_hpBar);
	}
}
