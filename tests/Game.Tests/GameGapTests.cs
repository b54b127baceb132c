using System.Collections.Generic;
using System.Linq;
using manager;
using UnityEngine;
using Xunit;

// The home scene's jobs whose gaps were in the game's own code, from the start as a player plays them.
public class GameGapTests
{
	/// <summary>
	/// Looks up the server record by the client's user id parsed as an int, so it throws if the id
	/// is not numeric or the server holds no such user.
	/// </summary>
	static GameServer.User Kept { get { return TestGame.Server.World.Users[int.Parse(DataManager.GetInstanse().userData.id)]; } }

	/// <summary>
	/// Texts of all loaded labels with this name. The tests sort them or reduce them to one before
	/// comparing, so the order FindObjectsOfType returns does not matter.
	/// </summary>
	static IEnumerable<string> Labels(string name)
	{
		return Object.FindObjectsOfType<UILabel>().Where(l => l.name == name).Select(l => l.text);
	}

	// a player with experience (level 3) whose tutorial stands at its first step comes back
	static void ReturnAtLevelThree()
	{
		TestGame.StartHome();
		// The level comes from the server's own table rather than a fixed number, so experience
		// and level stay consistent; 300 experience must come out as level 3.
		lock (TestGame.Server.World) { Kept.Exp = 300; Kept.Level = TestGame.Server.World.LevelFor(Kept.Exp); }
		TestGame.StartHome(newPlayer: false);
		Assert.Equal(3, DataManager.GetInstanse().userData.level);
		TestGame.Until(() => GameScene.instance.dailyRewardDialog.IsOpen); // the tutorial counts as passed now: the daily reward comes
		Player.Do("click collectBtn");
	}

	[Fact]
	public void ThePetListListsTheRoomsDogsCountsThemByGenderAndSellsOneFromItsRow()
	{
		TestGame.StartHome();

		Player.Do("click LeftMultimediaButton");
		Player.Do("click petListBtn");

		// Sorted so the check holds whatever order the rows were found in.
		Assert.Equal(new[] { "Bella", "Rex" }, Labels("name").OrderBy(n => n));
		Assert.Equal(new[] { "1" }, Labels("maleCountLabel"));
		Assert.Equal(new[] { "1" }, Labels("femaleCountLabel"));
		Assert.Null(GameObject.Find("teenSellBtn")); // an adult's row hides the teen container with its buttons
		Player.Do("click adultSellBtn");
		// The sale goes through the server, so the row disappears only after some frames; waiting
		// for it comes before the server check.
		TestGame.Until(() => Labels("name").Count() == 1);
		Assert.Single(Kept.First.Pets);
		// One of the two dogs is gone and it does not matter which, so only the sum of the two
		// gender counts is checked.
		Assert.Equal(1, int.Parse(Labels("maleCountLabel").Single()) + int.Parse(Labels("femaleCountLabel").Single()));
	}

	[Fact]
	public void SkippingTheTutorialEndsItSoTheMenuOffersDecorationAndTheNextStartTheDailyReward()
	{
		TestGame.StartHome();
		// Tutorial mode is switched on some frames after the scene starts, so the menu check waits
		// for it.
		TestGame.Until(() => InputController.instance.isTutorialMode);
		Player.Do("click LeftMultimediaButton");
		Assert.Null(GameObject.Find("decorBtn"));
		Player.Do("click LeftMultimediaButton"); // closes the menu

		Player.Do("click tutorialSkipBtn");
		Player.Do("click tutorialSkipBtn"); // the tutorial has ended: nothing more to skip
		Player.Do("click LeftMultimediaButton");

		Assert.True(PreferenceManager.getInstance().IsTutorialPassed());
		Assert.False(InputController.instance.isTutorialMode);
		Assert.NotNull(GameObject.Find("decorBtn"));
		TestGame.StartHome(newPlayer: false);
		TestGame.Until(() => GameScene.instance.dailyRewardDialog.IsOpen);
		Assert.True(GameScene.instance.dailyRewardDialog.IsOpen);
		Player.Do("click collectBtn");
		// Console output is captured so that clicking skip when no tutorial runs can be shown to
		// log no exception; the finally block puts the console back even if the click throws.
		var log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { Player.Do("click tutorialSkipBtn"); } // no tutorial runs
		finally { System.Console.SetOut(console); }
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ANewPlayersTutorialShowsEachStepAfterTheLastOnesActionAndEnds()
	{
		TestGame.StartHome();
		TutorialBubble bubble = null;
		// Assigns the bubble inside the condition so it can be used once the wait ends.
		TestGame.Until(() => (bubble = GameScene.instance.tutorialBubbleScript) != null && bubble.IsOpen && TutorialManager.instance.tutorialObject != null);
		int closed = 0;
		// Counts each time the bubble hides: one hide per finished tutorial step.
		bubble.onHide += () => closed++;
		Assert.StartsWith("Oh hello there!", bubble.emptyLabel.text);

		Player.Do("tap " + TutorialManager.instance.tutorialObject.name); // a dog
		TestGame.Until(() => bubble.IsOpen && TutorialManager.instance.tutorialObject != null);
		// After the first tap the bubble has hidden once and reopened on the bowl step.
		Assert.Equal((1, "Your dogs eat from this bowl when they get hungry. Tap it!"), (closed, bubble.emptyLabel.text));
		Player.Do("tap " + TutorialManager.instance.tutorialObject.name); // the bowl

		Assert.Equal(2, closed);
		Assert.True(PreferenceManager.getInstance().IsTutorialPassed());
		Assert.True(InputController.instance.AllowWorldTouch());
	}

	[Fact]
	public void TheThemeTabListsTheThemesAndBuyingOneSendsItAndTakesItsPrice()
	{
		TestGame.StartHome();

		Player.Do("click LeftMultimediaButton");
		Player.Do("click shopBtn");
		Player.Do("click themeButton");
		Player.Do("click themeWallBtn");
		// Only the wall themes are compared, with repeated titles removed in case one title
		// appears on more than one label.
		Assert.Equal(new[] { "Blue walls", "Cream walls" }, Labels("title").Where(t => t.EndsWith("walls")).Distinct().OrderBy(t => t));
		Player.Do("click buyBtn"); // Blue walls, 100 coins: the buy dialog
		Player.Do("click buyBtn"); // laid in the room: the confirm dialog
		Player.Do("click confirmBtn");

		// The server keeps themes as untyped dictionaries, so the id is read by key as a string.
		Assert.Contains(Kept.First.Themes, t => (string)((Dictionary<string, object>)t)["theme_id"] == "105");
		// The server's money and the coins label must agree: the starting balance less the 100
		// coins of Blue walls.
		Assert.Equal((900, "900"), (Kept.Money, GameScene.instance.coinsLabel.text));
	}

	[Fact]
	public void APlayerBackMidTutorialWithExperienceUpgradesTheRoomAtItsLevelAndTheServerKeepsIt()
	{
		ReturnAtLevelThree();
		int coins = DataManager.GetInstanse().userData.coin;

		Player.Do("click roomExpandButton"); // the upgrade button is in the expanded room panel
		Player.Do("click roomUbgradeBtn");
		Player.Do("click okButton");
		// Pausing makes the game sync the room, so the server sees the upgrade without a restart.
		EngineLoop.SendToAll("OnApplicationPause", true); // the player leaves: the room is synced
		TestGame.RunFrames(30);
		// The upgrade takes the room from level 1 to 2 and costs 300 coins.
		Assert.Equal((2, coins - 300), (Kept.First.Level, Kept.Money));

		// Reloading shows that the level and coins come back from the server.
		TestGame.StartHome(newPlayer: false);
		Assert.Equal("2", GameScene.instance.roomMenuDialogScript.roomLevelValLabel.text);
		Assert.Equal((coins - 300).ToString(), GameScene.instance.coinsLabel.text);
	}

	[Fact]
	public void TheSecondOvenIsTheTopOneAndTappingUpgradeOnItKeepsIt()
	{
		ReturnAtLevelThree();
		// Reads the oven id from the server record under the World lock.
		string Oven() { lock (TestGame.Server.World) return Kept.FoodContract["food_contract_id"].ToString(); }
		Player.Do("click ovenButton");
		Player.Do("click upgradeBtn");
		TestGame.Until(() => Oven() == "2");
		// Clearing the end time of the first upgrade lets the next tap try a further upgrade.
		lock (TestGame.Server.World) Kept.FoodContract["upgrade_until"] = 0; // its upgrade time is over
		TestGame.StartHome(newPlayer: false);

		Player.Do("click ovenButton");
		Player.Do("click upgradeBtn");
		TestGame.RunFrames(60);

		// Oven 2 is the highest, so the second upgrade must leave its id unchanged.
		Assert.Equal("2", Oven());
	}

	[Fact]
	public void BuyingASecondRoomTakesItsPriceAndSwitchingBackBringsTheFirstRoomsDirtAgain()
	{
		ReturnAtLevelThree();
		int coins = DataManager.GetInstanse().userData.coin;

		Player.Do("click LeftMultimediaButton");
		Player.Do("click cagesBtn");
		// The trailing number picks among cells with the same name; 1 and 2 are the first and
		// second rooms here.
		Player.Do("click cageCellPrefab(Clone) 2"); // the Garden, 500 coins at level 3
		Player.Do("click okButton");
		TestGame.Until(() => GameScene.instance.cageNameLabel.text == "Room 2");
		Assert.Equal((coins - 500).ToString(), GameScene.instance.coinsLabel.text);
		// A newly bought room starts clean.
		Assert.Empty(Object.FindObjectsOfType<DirtItem>());

		Player.Do("click LeftMultimediaButton");
		Player.Do("click cagesBtn");
		Player.Do("click cageCellPrefab(Clone) 1");
		TestGame.Until(() => GameScene.instance.cageNameLabel.text == "Room 1");

		Assert.Equal("Room 1", GameScene.instance.cageNameLabel.text);
		// The first room's five dirt items are laid out again on the way back.
		Assert.Equal(5, Object.FindObjectsOfType<DirtItem>().Length);
	}

	[Fact]
	public void BuyingTheTwoHundredCoinChestTakesItsPriceOnTheCoinsLabel()
	{
		TestGame.StartHome();
		TestGame.Until(() => ShopDataManager.IsInitialized); // the chest button opens the shop once its catalogue is in
		Player.Do("click chestButton");

		// Several chest buttons share one name, so the silver chest is told apart by the price
		// label beside it; Single throws unless exactly one matches.
		GameObject silver = Object.FindObjectsOfType<UIButton>().Where(b => b.name == "chestBuyButton").Select(b => b.gameObject)
			.Single(b => b.transform.parent.GetComponentsInChildren<UILabel>().Any(l => l.name == "chestBuyPriceLabel" && l.text == "200"));
		// Clicked directly, since a click by name could not pick this button out of the ones with
		// the same name.
		NGUITools.Click(silver);
		TestGame.RunFrames(60);

		Assert.Equal((800, "800"), (Kept.Money, GameScene.instance.coinsLabel.text));
	}

	[Fact]
	public void ADalmatianNurturedFromItsCardsTakesTheFiveCardsItNeeds()
	{
		TestGame.StartHome();
		PreferenceManager.getInstance().SetTutorialPassed(true);
		lock (TestGame.Server.World) { Kept.Cards[1] = 6; Kept.First.Pets.RemoveAll(p => ((Dictionary<string, object>)p)["parrot_id"].ToString() == "1"); } // six cards and no Dalmatian
		TestGame.StartHome(newPlayer: false);
		TestGame.Until(() => ShopDataManager.IsInitialized);
		Player.Do("click collectBtn");

		Player.Do("click LeftMultimediaButton");
		Player.Do("click shopBtn");
		Player.Do("click birdButton");
		Player.Do("click buyBtn 1"); // the Dalmatian's cell
		// Waits for the nurture to reach the client; 6 cards less the 5 it needs leaves 1.
		TestGame.Until(() => DataManager.GetInstanse().userData.GetUserCardById(1).count != 6);

		Assert.Equal(1, DataManager.GetInstanse().userData.GetUserCardById(1).count);
	}

	[Fact]
	public void APlayerWhoLeftWhileTheServerWasDownComesBackToTheHomeSceneOnceItIsUp()
	{
		TestGame.StartHome();
		// The port is kept so the server comes back on the address the game already uses.
		int port = TestGame.Server.Port;
		TestGame.Server.Stop();
		try
		{
			EngineLoop.SendToAll("OnApplicationPause", true); // the player leaves: the room's sync fails
			TestGame.Until(() => GameScene.instance.alertDialogScript.IsOpen);
		}
		finally
		{
			// Restarted in finally, so a failed wait does not leave the other tests without a
			// server.
			TestGame.Server.Start(port);
		}
		// Sets the pause time half a minute before now, so resuming counts as an absence that
		// sends the game through loading.
		PreferenceManager.getInstance().SetAppPausedTime((System.DateTime.Now.TimeOfDay.TotalSeconds - 30).ToString()); // away for half a minute
		EngineLoop.SendToAll("OnApplicationPause", false); // the game starts again
		TestGame.RunFrames(1);
		// One frame after resuming, the game is already in the Loading scene.
		Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		TestGame.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene", 60);

		Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheGiftButtonShowsTheReceivedGiftsAndTheFriendsScreenTheGiftLimit()
	{
		TestGame.StartHome();
		// The friends screen shows the gift limit as its full count before any gift is sent.
		Assert.Equal("5/5", GameScene.instance.friendsDialogScript.friendsTabScript.giftCountLimitLabel.text);

		Player.Do("click giftGameObject");

		Assert.True(GameScene.instance.giftDialogScript.IsOpen);
	}
}
