/*
 * Starts level 1 through the game's bootstrap and checks the start state: a loaded 3-wide room
 * list, the player at the first room's playerstart with 16 health also saved as "health", the
 * plasma beam and 5 bombs, and enemies spawning within 3 s.
 */
using UnityEngine;
using Xunit;

public class LevelStartTests {
	[Fact]
	public void GameBootstrapBuildsTheLevelAndPlacesTheArmedPlayerInTheFirstRoom() {
		PlayerPawn player = World.StartLevel();
		Map map = GameManager.Instance.GetMap();

		Assert.True(map.IsLoaded());
		Assert.Equal(1, GameManager.Instance.GetLevel());
		Assert.Equal(3, map.GetRoomList().Count);
		Room first = map.GetCurrentRoom();
		Assert.Equal(first.transform.FindChild("geo/playerstart").position, player.transform.position);
		Assert.Equal(16, player.GetHealth());
		Assert.Equal(16, PlayerPrefs.GetInt("health"));
		Assert.Equal(WorldObject.eWorldObj.OBJ_GUN_PLASMABEAM, player.GetWeapon().GetWorldObjectType());
		Assert.Equal(5, Inventory.Instance.GetCount(Inventory.eInvItem.INV_BOMB));

		// The first room is active: its enemies start to spawn.
		World.Run(3f);
		Assert.NotEmpty(Object.FindObjectsOfType<Enemy>());
	}
}
