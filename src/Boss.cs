using UnityEngine;

/// <summary>
/// Enemy of the end room. Its hit points open to damage once the camera's intro ends, and its
/// death kills the rest of the room, opens the exit and completes the room, which ends the level.
/// </summary>
public class Boss : Enemy
{
	private Transform m_geo;
	private HitPoint[] m_hitPoints;
	
	protected override void Awake()
	{
		base.Awake();
		m_geo = transform.FindChild("geo");
		m_hitPoints = GetComponentsInChildren<HitPoint>();
	}
	
	/// <summary>
	/// The mesh under the body, which can be turned without turning the body.
	/// </summary>
	public Transform GetGeo()
	{
		return m_geo;
	}
	
	public override void IntroEnd()
	{
		base.IntroEnd();
		EnableHitpoints(true);
	}
	
	public void HitPointDamage(int amount, WeaponDamage.eWeaponElement element)
	{
		DoDamage(amount, element);
	}
	
	void EnableHitpoints(bool enable)
	{
		foreach(HitPoint hitPoint in m_hitPoints)
		{
			hitPoint.EnableHitpoint(enable);
		}
	}
	
	/// <summary>
	/// The end room never completes by its own count, so the boss completes it here.
	/// </summary>
	protected override void Died()
	{
		EnableHitpoints(false);
		base.Died();
		
		m_spawnPoint.MurderEveryone();
		m_spawnPoint.ShowExit();
		m_spawnPoint.ForceComplete();
	}
}
