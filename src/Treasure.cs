/*
 * Tracks which collectible treasures the player has found by storing each found one as a
 * PlayerPrefs key named after its eTreasure member, so the record persists between sessions.
 * CanSpawn and TreasureCount count those keys, and PickupTreasure marks one random unfound
 * treasure, refreshes the treasure dialog and shows it on the HUD.
 */
using UnityEngine;

public class Treasure : MonoBehaviour
{
	/// <summary>
	/// The member names are the save keys, so renaming a member means its saved state is no longer
	/// found.
	/// </summary>
	public enum eTreasure
	{
	    TREASURE_ALARMCLOCK = 0,
	    TREASURE_APPLE,
	    TREASURE_CARRIAGE,
	    TREASURE_BACKPACK,
	    TREASURE_BALLOON,
	    TREASURE_BARKINGCHEESE,
	    TREASURE_GUITAR,
	    TREASURE_BBQCHICKEN,
	    TREASURE_BIKE,
	    TREASURE_BIRDBATH,
	    TREASURE_BLENDER,
	    TREASURE_BLUEPRINTS,
	    TREASURE_BONE,
	    TREASURE_BOOMBOX,
	    TREASURE_DRUMSET,
	    TREASURE_TEAPOT,
	    TREASURE_BRAINLIUSPAINTING,
	    TREASURE_CHEETAHUNDERWEAR,
	    TREASURE_BRIIANTEDDYBEAR,
	    TREASURE_CAMERA,
	    TREASURE_CELLPHONE,
	    TREASURE_ROOTBEAR,
	    TREASURE_COWBELL,
	    TREASURE_CYBERBROOM,
	    TREASURE_DENTURES,
	    TREASURE_DATACUBE,
	    TREASURE_RUBBERDUCKY,
	    TREASURE_REMOTE,
	    TREASURE_FIRSTAIDBOX,
	    TREASURE_FOOTBALL,
	    TREASURE_GNOME,
	    TREASURE_GUMBALLMACHINE,
	    TREASURE_KEYGUITAR,
	    TREASURE_KIDDYPOOL,
	    TREASURE_MIRROR,
	    TREASURE_MAKEUPCASE,
	    TREASURE_OOZEJAR,
	    TREASURE_PERFUMEBOTTLE,
	    TREASURE_PINATA,
	    TREASURE_JOYSTICK,
	};


	public static bool CanSpawn()
	{
		// True while fewer keys are saved than there are members, for example 39 of the 40.
		return TreasureCount() != System.Enum.GetValues(typeof(eTreasure)).Length;
	}

	public static int TreasureCount()
	{
		var treasures = (eTreasure[])System.Enum.GetValues(typeof(eTreasure));
		int count = 0;

		foreach (eTreasure treasure in treasures)
		{
			if (PlayerPrefs.HasKey(treasure.ToString()))
			{
				count ++;
			}
		}
		return count;
	}

	public static void PickupTreasure()
	{
		eTreasure[] treasures = (eTreasure[])System.Enum.GetValues(typeof(eTreasure));

		bool found = false;
		int rnd = -1;

		// Draws again until it lands on an unsaved key, so the loop only ends if CanSpawn is true.
		while( !found)
		{
			rnd = Random.Range(0, treasures.Length);

			found = !PlayerPrefs.HasKey(treasures[rnd].ToString());
		}

		if (rnd > -1)
		{
			// The stored value is never read; HasKey alone marks a treasure as found.
			PlayerPrefs.SetInt(treasures[rnd].ToString(), 1);
			NUSingletonMonoBehaviour<GlobalUI>.Instance.achievement.achievementWindow.GetComponent<TreasureDialog>().SetDirty();

			NUSingletonMonoBehaviour<HUD>.Instance.ShowTreasure(treasures[rnd]);
		}
	}

}
