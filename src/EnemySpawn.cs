/*
 * EnemySpawn is a placement point inside a Room. Configure must pass the room before any spawn
 * call. Each spawn takes an enemy or boss type from EnemyTypes, parents it to the room, places it
 * at this point and calls Configure so it belongs to the room.
 */
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
	private Room m_room;
	public int navIndex = 0;
	
	public bool IsFixedEnemyCompatible = false;
	
	private void Update()
	{
	}
	
	public void Configure( Room room )
	{
		m_room = room;
	}
	
	public int GetNavIndex()
	{
		return navIndex;
	}
		
	public bool SpawnBoss( )
	{
		Enemy e = WorldObject.Create( EnemyTypes.GetBoss() ) as Enemy;
		e.transform.parent = m_room.transform;
	
		float navOffset_y = 0;
		e.transform.position = new Vector3(transform.position.x, (transform.position.y + navOffset_y), transform.position.z);
		e.Configure( m_room );
		return true;
	}
	
	public Enemy SpawnEnemy( )
	{
		// IsFixedEnemyCompatible is passed on so EnemyTypes can restrict the choice.
		Enemy e = WorldObject.Create( EnemyTypes.GetEnemy(IsFixedEnemyCompatible) ) as Enemy;
		e.transform.parent = m_room.transform;
		float navOffset_y = 0;
		e.transform.position = new Vector3(transform.position.x, (transform.position.y + navOffset_y), transform.position.z);
		e.Configure( m_room );
		return e;
	}
}
