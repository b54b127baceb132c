using System.Linq;
using data;
using manager;
using UnityEngine;
using Xunit;

public class CleaningTests
{
	[Fact]
	public void ANewPlayersRoomIsDirtyAndTappingTheDirtAwayCleansItAndCompletesCleanHome()
	{
		TestGame.StartHome();
		Player.Do("frames 30");
		Player.Do("click tutorialSkipBtn");
		// dirt lies anywhere on the floor, under an item or a dog too, where a player turns the camera to reach it: here it lies in view, the dogs away
		DirtItem[] dirt = Object.FindObjectsOfType<DirtItem>();
		for (int i = 0; i < dirt.Length; i++) dirt[i].transform.position = new Vector3(0.4f * i - 0.8f, 0f, 0.6f);
		foreach (GameObject dog in DataManager.GetInstanse().birdObjects) dog.SetActive(false);
		var user = DataManager.GetInstanse().userData;
		Assert.True(user.cageData.isDirty);
		Assert.Equal(5, dirt.Length);
		long exp = user.experience;
		int coins = user.coin;
		GoalData cleanHome = GoalManager.getInstance().GetCurrentGoals(false).Single(g => g.Type == GoalData.TYPE_CLEAN_CAGE);

		for (int taps = 0; taps < 5 && user.cageData.isDirty; taps++)
			Player.Do("tap " + Object.FindObjectsOfType<DirtItem>().First().name);

		// two fifths of the dirt may stay: three taps clean the room
		Assert.Equal(2, Object.FindObjectsOfType<DirtItem>().Length);
		Assert.Equal(GoalData.STATUS_CLAIMED, cleanHome.Status);
		Assert.True(GameScene.instance.goalCompleteDialogScript.IsOpen);
		Assert.Equal("Clean home", GameScene.instance.goalCompleteDialogScript.questTitle.text);
		Player.Do("click okBtn");
		Player.Do("click rewardItemPrefab(Clone)"); // the goal's reward card
		Assert.True(GameScene.instance.allCleanDialogScript.IsOpen);
		Player.Do("click okBtn");
		Player.Do("click rewardItemPrefab(Clone)");
		Player.Do("click rewardItemPrefab(Clone)");
		// the clean reward (5 coins, 2 experience) and the goal's (10 experience)
		Assert.Equal(coins + 5, user.coin);
		Assert.Equal(exp + 12, user.experience);
		lock (TestGame.Server.World)
			Assert.False(TestGame.Server.World.Users.Values.Single().Cages[0].Dirty);
	}

	[Fact]
	public void TheSpecialOffersCountdownRunsInTheHomeScene()
	{
		TestGame.StartHome();
		OfferData offer = SpecialOfferManager.GetInstance().currOfferData;
		int left = offer.EndDate;
		Player.Do("frames 60");
		Assert.InRange(left - offer.EndDate, 1, 2); // a second a second
		Assert.Equal(util.Util.convertTimeInSecondsToString(offer.EndDate), GameScene.instance.specialOfferTimeLbl.text);
	}
}
