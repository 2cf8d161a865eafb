/*
 * Static tables that map a level number to difficulty values: map size, shot delay, projectile
 * speed bonus, enemy counts and spawn delay. Any level not listed, including 0 and negative
 * values, uses the default branch, which matches level 4 and above.
 */
using UnityEngine;


public class Challenge : MonoBehaviour {
	
	public static Vector2 GetMapSize(int level)
	{
		switch(level)
		{
		case 1:
			return new Vector2(3, 3);
		case 2:
			return new Vector2(4, 4);
		case 3:
			return new Vector2(4, 4);
		default:
			return new Vector2(5, 5);
		}
	}
	
	public static float ShootDelay(int level)
	{
		switch(level)
		{
		case 1:
			return 2.0f;
		case 2:
			return 1.6f;
		case 3:
			return 1.6f;
		default:
			return 1.6f;
		}
	}
	
	public static float ProjectileSpeedAddition(int level)
	{
		switch(level)
		{
		case 1:
			return 0.0f;
		case 2:
			return 1.0f;
		case 3:
			return 1.5f;
		default:
			return 2.0f;
		}
	}

	public static int GetNumberOfEnemies(int level, int roomCount)
	{
		switch(level)
		{
		case 1:
			// Only level 1 ramps up by room: room count 0 gives 2 enemies, 1 gives 5, and 2 or
			// more gives 6.
			if (roomCount < 1)
				return 2;
			else if (roomCount < 2)
				return 5;
			else
				return 6;
		case 2:
			return 10;
		case 3:
			return 11;
		default:
			return 12;
		}
	}

	public static int GetConcurrentEnemies(int level, int roomCount)
	{
		switch(level)
		{
		case 1:
			// Same room ramp as the total count: 2, then 3, then 4 enemies on screen at once.
			if (roomCount < 1)
				return 2;
			else if (roomCount < 2)
				return 3;
			else
				return 4;
		case 2:
			return 5;
		case 3:
			return 6;
		default:
			return 6;
		}
	}

	public static float GetSpawnDelay(int level)
	{
		switch(level)
		{
		case 1:
			return 4.0f;
		case 2:
			return 3.0f;
		case 3:
			return 1.0f;
		default:
			return 1.0f;
		}
	}
}
