/*
 * Picks which enemy type to spawn, using a weighted random choice. GetEnemy rebuilds a static
 * option list on each call from the current room index, the theme element and whether this is the
 * final room. It sorts the list heaviest first and picks an entry by cumulative weight. Static
 * flags record which special enemies have appeared. Once a new one has been introduced in a room,
 * other unseen special types are left out until the room index changes. GetBoss maps the theme
 * element to a boss type.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTypes : MonoBehaviour
{
	
	/*
	 * Check which enemies we have encountered.
	*/
	
	static bool bJarless = false;
	static bool bCheese = false;
	static bool bMine = false;
	static bool bBrainmando = false;

	/// <summary>
	/// Set when an unseen special type is first picked, and cleared whenever GetEnemy sees a
	/// different room index.
	/// </summary>
	static bool bNewEnemyIntroduced = false;
	static int iCurrentRoom = 0;
	
	
	public struct enemyOption {
		public WorldObject.eWorldObj	id;
		public int						weight;
	}
	
	static List< enemyOption > options = new List<enemyOption>();
	
	
	public static void AddOption ( WorldObject.eWorldObj id, int weight ) {
		
		enemyOption new_option;
		new_option.id = id;
		new_option.weight = weight;
		options.Add( new_option );
	}
	
	
	/// <summary>
	/// Returns 1 when a weighs less and -1 when it weighs more, so heavier options come first;
	/// equal weights give 0.
	/// </summary>
	static int SortByWeight ( enemyOption a, enemyOption b ) {
		if( a.weight < b.weight )
			return 1;
		if( a.weight > b.weight )
			return -1;
		return 0;
	}
	
	public static WorldObject.eWorldObj GetEnemy ( bool bFixedEnemyAllowed ) {
		
		// Find the room
		int room = GameManager.Instance.GetMap().GetCurrentRoom().GetRoomCount();
		
		// we've moved to a new room, so we want to forget which enemies we have introduced,
		// this means we can re-introudce enemies again...
		if( iCurrentRoom != room ) {
			iCurrentRoom = room;
			bNewEnemyIntroduced = false;
		}
		
		// Find the level element
		Pawn.ePawnElement level = Theme.Instance.GetLevelElement();
		
		bool bFinalRoom = GameManager.Instance.GetMap().IsFinalRoom();
		
		// Erase old options.
		options.Clear();
		
		// Add Brainling lowest weight for first room.
		if( room == 0 ) {
			// In the first room, a themed brainling outweighs the plain one 4 to 3; later rooms
			// weight them 3 to 3. NONE always offers only the plain brainling, at weight 6.
			switch( level ) {
			case Pawn.ePawnElement.NONE:
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 6 );
				break;
			case Pawn.ePawnElement.FIRE:
				AddOption( WorldObject.eWorldObj.OBJ_FIRE_BRAINLING, 4 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			case Pawn.ePawnElement.SEWER:
				AddOption( WorldObject.eWorldObj.OBJ_SEWER_BRAINLING, 4 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			case Pawn.ePawnElement.ROBOT:
				AddOption( WorldObject.eWorldObj.OBJ_ROBO_BRAINLING, 4 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			}
		}
		else {
			switch( level ) {
			case Pawn.ePawnElement.NONE:
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 6 );
				break;
			case Pawn.ePawnElement.FIRE:
				AddOption( WorldObject.eWorldObj.OBJ_FIRE_BRAINLING, 3 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			case Pawn.ePawnElement.SEWER:
				AddOption( WorldObject.eWorldObj.OBJ_SEWER_BRAINLING, 3 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			case Pawn.ePawnElement.ROBOT:
				AddOption( WorldObject.eWorldObj.OBJ_ROBO_BRAINLING, 3 );
				AddOption( WorldObject.eWorldObj.OBJ_BRAINLING, 3 );
				break;
			}
		}
		
		// Add Brainmando
		if( room > 0 ) {
			// Brainmando variants are offered from the second room onward, but only if no new type
			// has been introduced in this room or they are already known. ROBOT has no case here,
			// so it never gets one.
			if( !bNewEnemyIntroduced || bBrainmando ) {
				switch( level ) {
				case Pawn.ePawnElement.NONE:
					AddOption( WorldObject.eWorldObj.OBJ_BRAINMANDO, 2 );
					break;
				case Pawn.ePawnElement.FIRE:
					AddOption( WorldObject.eWorldObj.OBJ_FIRE_BRAINMANDO, 1 );
					AddOption( WorldObject.eWorldObj.OBJ_BRAINMANDO, 1 );
					break;
				case Pawn.ePawnElement.SEWER:
					AddOption( WorldObject.eWorldObj.OBJ_SEWER_BRAINMANDO, 1 );
					AddOption( WorldObject.eWorldObj.OBJ_BRAINMANDO, 1 );
					break;
				}
			}
		}
		if( room > 0 ) {
			if( !bNewEnemyIntroduced || bJarless ) {
				AddOption( WorldObject.eWorldObj.OBJ_JARLESS_BRAINLING, 2 );
			}
		}
		// Cheese and mines start from the third room and are never offered in the final room.
		if( room > 1 && !bFinalRoom ) {
			if( !bNewEnemyIntroduced || bCheese ) {
				AddOption( WorldObject.eWorldObj.OBJ_BARKING_CHEESE, 2 );
			}
		}
		if( room > 1 && !bFinalRoom ) {
			if( !bNewEnemyIntroduced || bMine ) {
				if( level == Pawn.ePawnElement.ROBOT ) {
					AddOption( WorldObject.eWorldObj.OBJ_BRAIN_MINE, 4 );
				}
				else {
					AddOption( WorldObject.eWorldObj.OBJ_BRAIN_MINE, 2 );
				}
			}
		}
		// Cannons appear only on ROBOT levels, and only when the caller allows a fixed enemy.
		if( level == Pawn.ePawnElement.ROBOT && bFixedEnemyAllowed ) {
			AddOption( WorldObject.eWorldObj.OBJ_CANNON, 5 );
		}
		
		
		// Sort these in order of weights
		options.Sort( SortByWeight );
		
		// Add up the total
		int total_weight = 0;
		// Worked example: ROBOT, room 2, not the final room, fixed enemies allowed, nothing
		// introduced yet. The weights are cannon 5, mine 4, robo brainling 3, brainling 3, jarless
		// 2 and cheese 2, for a total of 19. Random.Range(0, 19) returns 0..18; a roll of 7 passes
		// cannon (5) and stops at mine (9 > 7).
		foreach( enemyOption option in options ) {
			total_weight += option.weight;
		}
		// Get a random number in total
		int selected_weight = Random.Range(0, total_weight);
		
		// Find selected opton
		int cumu_weight = 0;
		// This is returned if the list is empty, which can happen for an element with no case in
		// the first room.
		WorldObject.eWorldObj selected = WorldObject.eWorldObj.OBJ_BRAINLING;
		foreach( enemyOption option in options ) {
			cumu_weight += option.weight;
			if( cumu_weight > selected_weight ) {
				selected = option.id;
				break;
			}
		}
		
		// The first pick of an unseen special type marks it as known and locks out other unseen
		// types for the rest of this room. Brainlings and cannons never set these flags.
		if( selected == WorldObject.eWorldObj.OBJ_JARLESS_BRAINLING && !bJarless ) {
			bNewEnemyIntroduced = true;
			bJarless = true;
		}
		else if( (selected == WorldObject.eWorldObj.OBJ_BRAINMANDO || selected == WorldObject.eWorldObj.OBJ_FIRE_BRAINMANDO || selected == WorldObject.eWorldObj.OBJ_SEWER_BRAINMANDO) && !bBrainmando ) {
			bNewEnemyIntroduced = true;
			bBrainmando = true;
		}
		else if( selected == WorldObject.eWorldObj.OBJ_BRAIN_MINE && !bMine ) {
			bNewEnemyIntroduced = true;
			bMine = true;
		}
		else if( selected == WorldObject.eWorldObj.OBJ_BARKING_CHEESE && !bCheese ) {
			bNewEnemyIntroduced = true;
			bCheese = true;
		}
			
		return selected;
	}
	
	public static WorldObject.eWorldObj GetBoss() {
		// Any element other than NONE, ROBOT or SEWER gets the OBJ_BOSS_SANTA boss.
		if( Theme.Instance.GetLevelElement() == Pawn.ePawnElement.NONE ) {
			return WorldObject.eWorldObj.OBJ_MEGALING;
		}
		else if( Theme.Instance.GetLevelElement() == Pawn.ePawnElement.ROBOT ) {
			return WorldObject.eWorldObj.OBJ_BOSS_POD;
		}
		else if( Theme.Instance.GetLevelElement() == Pawn.ePawnElement.SEWER ) {
			return WorldObject.eWorldObj.OBJ_BRAINLING_BALL;
		}
		else {
			return WorldObject.eWorldObj.OBJ_BOSS_SANTA;
		}
	}
}
