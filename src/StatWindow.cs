/*
 * Cross-fades a stat panel from one character to another. ChangeCharacter records the target and
 * starts a fade-out. Update then lowers the shared fade value, hides the old name tag at zero,
 * switches the index, and raises the fade back to one. The one fade value drives both the name tag
 * alpha and the three progress bars.
 */
using UnityEngine;

public class StatWindow : MonoBehaviour
{
	public enum StatWindowState
	{
		FadingIn,
		FadingOut,
		Visible
	};

	int m_currentChar = 0;
	int m_nextChar = 0;
	StatWindowState m_state = StatWindowState.Visible;
	float m_fade = 1.0f;
	float m_fadeSpeed = 5.0f;

	public StatWindowPart[] characterInfo;

	public UIProgressBar health;
	public UIProgressBar power;
	public UIProgressBar speed;

	public void ChangeCharacter(int i)
	{
		m_nextChar = i;
		// A call made during a fade does not reset m_fade, so the fade-out continues from its
		// current value instead of restarting at 1.
		m_state = StatWindowState.FadingOut;
	}

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < characterInfo.Length; i++)
			characterInfo[i].nameTag.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_state == StatWindowState.FadingOut)
		{
			// Clamp01 makes the fade land exactly on 0, so the equality test below is reached. At
			// a speed of 5, each phase lasts about 0.2 seconds, or roughly 12 frames at 60 fps.
			m_fade = Mathf.Clamp01(m_fade - Time.deltaTime * m_fadeSpeed);
			characterInfo[m_currentChar].nameTag.alpha = m_fade;
			SetProgressBars(m_fade);

			if(m_fade == 0)
			{
				characterInfo[m_currentChar].nameTag.gameObject.SetActive(false);
				m_currentChar = m_nextChar;
				m_state = StatWindowState.FadingIn;
				characterInfo[m_currentChar].nameTag.alpha = m_fade;
				characterInfo[m_currentChar].nameTag.gameObject.SetActive(true);
			}
		}
		else if(m_state == StatWindowState.FadingIn)
		{
			m_fade = Mathf.Clamp01(m_fade + Time.deltaTime * m_fadeSpeed);
			characterInfo[m_currentChar].nameTag.alpha = m_fade;
			SetProgressBars(m_fade);

			if(m_fade == 1)
			{
				m_state = StatWindowState.Visible;
			}
		}
	}

	void SetProgressBars(float percent)
	{
		// Each bar grows in proportion to the fade, so at a fade of 0.5 and a power of 8 the power
		// bar reads 4.
		power.value = Mathf.Lerp(0, characterInfo[m_currentChar].power, percent);
		health.value = Mathf.Lerp(0, characterInfo[m_currentChar].health, percent);
		speed.value = Mathf.Lerp(0, characterInfo[m_currentChar].speed, percent);
	}
}

[System.Serializable]
public class StatWindowPart
{
	public UISprite nameTag;

	public float power;
	public float health;
	public float speed;
};
