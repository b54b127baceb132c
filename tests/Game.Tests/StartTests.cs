using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheLoadingSceneSignsANewPlayerInAndOpensTheHomeSceneWithTheirData()
	{
		TestGame.StartHome();

		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		data.UserData user = DataManager.GetInstanse().userData;
		GameServer.User kept = TestGame.Server.World.Users[int.Parse(user.id)];
		Assert.Equal((kept.Money, kept.Feather, kept.Level), (user.coin, user.feather, user.level));
		Assert.Equal(2, DataManager.GetInstanse().GetUserCurCage().birdDataList.Count);
		Assert.Equal(user.coin.ToString(), GameScene.instance.coinsLabel.text);
		Assert.Equal(user.feather.ToString(), GameScene.instance.feathersLabel.text);
	}
}
