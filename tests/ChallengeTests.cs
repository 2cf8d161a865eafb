using UnityEngine;
using Xunit;

public class ChallengeTests {
	[Fact]
	public void MapGrowsAndEnemiesRiseWithLevelAndRoom() {
		Assert.Equal(new Vector2(3, 3), Challenge.GetMapSize(1));
		Assert.Equal(new Vector2(4, 4), Challenge.GetMapSize(3));
		Assert.Equal(new Vector2(5, 5), Challenge.GetMapSize(7));
		Assert.Equal(2, Challenge.GetNumberOfEnemies(1, 0));
		Assert.Equal(5, Challenge.GetNumberOfEnemies(1, 1));
		Assert.Equal(6, Challenge.GetNumberOfEnemies(1, 4));
		Assert.Equal(12, Challenge.GetNumberOfEnemies(5, 0));
		Assert.True(Challenge.GetConcurrentEnemies(1, 4) < Challenge.GetNumberOfEnemies(1, 4));
	}
}
