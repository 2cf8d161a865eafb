using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every enemy brain. It sits beside the Enemy it drives, hands itself to that Enemy, and
/// keeps the flags the subclasses check each frame: enabled, and held still during a boss intro.
/// </summary>
public class BaseAI : MonoBehaviour
{
	protected Enemy m_enemy;
	protected PlayerPawn m_player;
	protected bool m_bEnabled;
	protected bool m_bDoingIntro;
	
	public virtual void Awake()
	{
		m_enemy = GetComponent<Enemy>();
		m_player = Globals.GetPlayer();
		m_enemy.SetAI(this);
		m_bEnabled = true;
	}
	
	public virtual void Disable()
	{
		m_bEnabled = false;
	}
	
	public virtual void IntroStart()
	{
		m_bDoingIntro = true;
	}
	
	public virtual void IntroEnd()
	{
		m_bDoingIntro = false;
	}
	
	public virtual void CollisionEnter(Collision collider)
	{
	}
	
	public virtual void Damage(int amount)
	{
	}
	
	/// <summary>
	/// Sent by the room when dropped floor panels change which cells can be walked.
	/// </summary>
	public virtual void NavigationChanged()
	{
	}
	
	/// <summary>
	/// Picks at random one usable cell, other than index, at most range cells away on each axis of
	/// the current room's grid; -1 when there is none, so callers can widen the range and retry.
	/// </summary>
	protected int FindNearNavIndex(int index, int range)
	{
		Navigation navigation = NUSingletonMonoBehaviour<GameManager>.Instance.GetMap().navigation;
		Vector2 dimensions = navigation.GetDimensions();
		Vector2 position = navigation.IndexToGrid(index);
		List<int> usable = new List<int>();
		
		for(int i = (int)position.x - range; i <= (int)position.x + range; ++i)
		{
			for(int j = (int)position.y - range; j <= (int)position.y + range; ++j)
			{
				if(i >= 0 && j >= 0 && i < dimensions.x && j < dimensions.y)
				{
					int current = navigation.GridToIndex(new Vector2(i, j));
					if(current != index && navigation.IsUsable(current))
					{
						usable.Add(current);
					}
				}
			}
		}
		
		if(usable.Count == 0)
		{
			return -1;
		}
		
		return usable[Random.Range(0, usable.Count)];
	}
}
