/*
 * EnemyVoice is a shared singleton that throttles enemy voice sounds so overlapping enemies do not
 * stack them. Each sound type keeps its own last-play time and drops requests arriving within 0.5
 * s.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyVoice : NUSingletonMonoBehaviour<EnemyVoice>
{
	private System.DateTime m_lastAttackSound;
	
	private Enemy m_lastHuhEnemy;
	private System.DateTime m_lastHuhSound;
	
	private List<string> m_huh = new List<string>()
	{
		"Audio/Brainling/sfxBrainlingHuh01",
		"Audio/Brainling/sfxBrainlingHuh02",
		"Audio/Brainling/sfxBrainlingHuh04",
		"Audio/Brainling/sfxBrainlingHuh05",
	};
	
	public override void Awake()
	{
		base.Awake();
		// Backdating by one second lets the first attack sound pass the 0.5 s check.
		m_lastAttackSound = System.DateTime.Now - new System.TimeSpan(0, 0, 1);
		m_lastHuhEnemy = null;
	}
	
	public void Huh( Enemy e )
	{
		var now = System.DateTime.Now;
		var diff = now.Subtract(m_lastHuhSound);
		// Plays when more than 0.5 s have passed, when no enemy has spoken yet, or when the same
		// enemy as last time asks again, so one enemy can repeat without the gap.
		if( diff.TotalSeconds > 0.5 || m_lastHuhEnemy == null || m_lastHuhEnemy == e )
		{
			int idx = Random.Range(0, m_huh.Count);
			SoundManager.Instance.Play(m_huh[idx], Random.Range(0.95f, 1.05f));
			m_lastHuhSound = System.DateTime.Now;
			m_lastHuhEnemy = e;
		}
	}
	
	public void Attack(string sound, float pitch)
	{
		var now = System.DateTime.Now;
		var diff = now.Subtract(m_lastAttackSound);
		if( diff.TotalSeconds > 0.5 )
		{
			SoundManager.Instance.Play(sound, pitch);
			m_lastAttackSound = System.DateTime.Now;
		}
	}
}
