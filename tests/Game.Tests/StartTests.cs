/*
 * Starts the game as a new player and checks that the home scene shows the server's kept funds,
 * level and pets. It then restarts on the same device and expects the same user back, with no
 * second user added on the server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheLoadingSceneSignsANewPlayerInAndOpensTheHomeSceneWithTheirDataAndKnowsTheDeviceNextTime()
	{
		TestGame.StartHome();

		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		data.UserData user = DataManager.GetInstanse().userData;
		GameServer.User kept = TestGame.Server.World.Users[int.Parse(user.id)];
		Assert.Equal((kept.Money, kept.Feather, kept.Level), (user.coin, user.feather, user.level));
		Assert.Equal(2, DataManager.GetInstanse().GetUserCurCage().birdDataList.Count);
		Assert.Equal(user.coin.ToString(), GameScene.instance.coinsLabel.text);
		Assert.Equal(user.feather.ToString(), GameScene.instance.feathersLabel.text);

		TestGame.StartHome(newPlayer: false); // the device is known: the same player comes back
		// The id is unchanged and the server still holds one user.
		Assert.Equal((user.id, 1), (DataManager.GetInstanse().userData.id, TestGame.Server.World.Users.Count));
	}
}
