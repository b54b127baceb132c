/*
 * Builds the JSON that the server sends for get_user_info, parses it into UserData as the loading
 * scene does, and checks DataManager's cage and pet queries, GoalData parsing and ActionManager's
 * funds actions. Each test that uses DataManager starts from LoadUser, which must reset the game,
 * write the cached behaviour table and start a scene before the JSON is parsed, because pets use
 * both when they are built. The funds tests then read the sending totals that ActionManager keeps
 * until GameScene's sync reset clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using data;
using MiniJSON;
using UnityEngine;
using Xunit;

// The player's data read from the server's JSON into DataManager, its queries, and the funds
// actions with the amounts they leave for the next cage sync.
public class DataAndActionTests
{
	/// <summary>
	/// Only the ids, stage and rarity vary between pets, so every count by id or rarity below comes
	/// from these three arguments. The sell_exp of 5 is the amount the selling test expects in
	/// experience.
	/// </summary>
	static string Pet(string userPetId, string petId, string stage, int rarity) =>
		"{\"user_parrot_id\":\"" + userPetId + "\",\"parrot_id\":\"" + petId + "\",\"name\":\"Rex\",\"title\":\"Dalmatian\",\"gender\":1,"
		+ "\"max_value\":100,\"happiness\":50,\"hunger\":40,\"birthdate\":\"0\",\"stage\":\"" + stage + "\",\"specie\":\"1\","
		+ "\"specie_name\":\"Dog\",\"price\":100,\"price_bone\":6,\"age\":0,\"cleanness\":0,\"scale\":1,\"rarity_id\":" + rarity + ","
		+ "\"sell_exp\":5,\"pet_level\":\"1\",\"sell_reward\":{\"type\":\"bone\",\"value\":0}}";

	// get_user_info's answer: current cage 11 (loaded, with an item), user_cages [11, 12, 11]:
	// the first entry is never read and the current cage is not added twice.
	static string UserJson() =>
		"{\"user_info\":{\"uid\":\"7\",\"first_name\":\"Ann\",\"last_name\":\"\",\"pic_url\":\"\",\"has_gift_box\":0,\"level\":1,"
		+ "\"experience\":0,\"money\":1000,\"feather\":20,\"food\":50,\"bone\":5,\"first_time\":0,\"open_chest\":0,"
		+ "\"has_easter_basket\":0,\"daily_rewards\":{},\"elixirs\":[],\"user_cages\":["
		+ "{\"user_cage_id\":\"11\",\"parrots\":[],\"themes\":[],\"level\":1},"
		+ "{\"user_cage_id\":\"12\",\"cage_id\":1,\"parrots\":[" + Pet("203", "1", "adult", 2) + "," + Pet("204", "1", "egg", 2) + "],\"themes\":[],\"level\":2},"
		+ "{\"user_cage_id\":\"11\",\"parrots\":[],\"themes\":[],\"level\":1}]},"
		+ "\"current_cage\":{\"user_cage_id\":\"11\",\"user_id\":\"7\",\"cage_id\":1,\"dirty\":0,\"screen_width\":800,\"screen_height\":480,"
		+ "\"exp\":0,\"level\":1,\"themes\":[],\"items\":[{\"user_item_id\":\"501\",\"user_cage_id\":\"11\",\"item_id\":\"1\",\"type\":\"food\","
		+ "\"sell_price_coins\":25,\"value\":40,\"max_value\":100,\"position\":\"x:1.5,y:0,z:-2,rotateY:90,wallIndex:1,onOff:true\"}],"
		+ "\"parrots\":[" + Pet("201", "1", "adult", 1) + "," + Pet("202", "2", "teenage", 3) + "]}}";

	// A started scene (pets queue their animations on it) and the cached behaviour table pets read,
	// then the user read as LoadingScene.GetUserInfoSuccess does.
	static UserData LoadUser()
	{
		// Reset comes first so each test starts from the same game state, and the cache file and
		// the scene exist before UserData is built.
		TestGame.Reset();
		// The behaviour file goes under persistentDataPath/dog_json/, named by
		// DogJsonLoader.STANDARD_BEHAVIOUR_NAME plus ".txt". An empty actions and interruptions
		// table is enough for the pets.
		string cache = Application.persistentDataPath + "/dog_json/";
		Directory.CreateDirectory(cache);
		File.WriteAllText(cache + DogJsonLoader.STANDARD_BEHAVIOUR_NAME + ".txt", "{\"actions\":{},\"interruptions\":{}}");
		new GameObject("Scene").AddComponent<GlobalScene>();
		// One frame runs the scene's Start, which makes its lists.
		TestGame.RunFrames(1);
		IDictionary json = (IDictionary)Json.Deserialize(UserJson());
		// The user info answer has no config of its own, so the served config is added under
		// "config" before parsing.
		json["config"] = TestGame.ServerConfig();
		// The user is set on DataManager because the queries under test read it from there.
		DataManager.GetInstanse().userData = new UserData(json);
		return DataManager.GetInstanse().userData;
	}

	[Fact]
	public void UserInfoPutsEveryCageWithItsPetsIntoDataManager()
	{
		UserData user = LoadUser();
		DataManager dm = DataManager.GetInstanse();
		// The current cage comes first, and cage 12 follows once.
		Assert.Equal(new[] { "11", "12" }, user.cages.Select(c => c.userCageId));
		Assert.Same(user.cageData, dm.GetUserCurCage());
		// Cage 11's pets come from current_cage's parrots (201, 202), not from its empty
		// user_cages entry.
		Assert.Equal(new[] { "201", "202" }, user.cageData.birdDataList.Select(d => d.userBirdId));
		// Cage 12 keeps both its pets, the egg 204 included.
		Assert.Equal(2, user.cages[1].birdDataList.Count);
		user.setCurCageByCageId("12");
		Assert.Same(user.cages[1], dm.GetUserCurCage());
		Assert.Equal(1000, user.coin);
		Assert.NotNull(user.claimTimer); // the parse ran to its end, past the config
		// Cage upgrade data is read from the served config, and an entry that is not there gives
		// null.
		Assert.Equal(8, dm.GetCageUpgradeData(2, 1).petCount);
		Assert.Null(dm.GetCageUpgradeData(9, 1));
	}

	[Fact]
	public void PetQueriesCountTheHatchedPetsOfAllCagesAndLeaveEggsOut()
	{
		LoadUser();
		DataManager dm = DataManager.GetInstanse();
		// 201 and 202 come from cage 11 and 203 from cage 12. The egg 204 is left out.
		Assert.Equal(new[] { "201", "202", "203" }, dm.GetAllDogs().Select(d => d.userBirdId));
		// Id "1" counts 201 and 203. 202 has parrot_id "2", and 204 is an egg.
		Assert.Equal(2, dm.GetDogsCountByID("1"));
		// Rarity 2 counts only 203, because 204 is an egg.
		Assert.Equal(1, dm.GetDogsCountByRarity(2));
		// The lookup over all lists does find the egg.
		Assert.Equal("204", dm.GetDogDataByUserBirdIdFromAllList("204").userBirdId);
		Assert.Null(dm.GetDogDataByUserBirdIdFromAllList("999"));
		// The second argument is the cage's index in user.cages: 1 is cage 12 and 0 is cage 11.
		Assert.True(dm.CheckCageContainsDog("203", 1));
		Assert.False(dm.CheckCageContainsDog("203", 0));
	}

	[Fact]
	public void RemovingAPetTakesItOutOfTheCageThatHoldsIt()
	{
		UserData user = LoadUser();
		DataManager dm = DataManager.GetInstanse();
		// The removed pet's data is returned.
		Assert.Equal("203", dm.RemoveDogByUserDogId("203").userBirdId);
		Assert.False(dm.CheckCageContainsDog("203", 1));
		Assert.Single(user.cages[1].birdDataList);
		// Only the egg 204 is left at rarity 2, so the count drops to 0.
		Assert.Equal(0, dm.GetDogsCountByRarity(2));
		// A pet that is already removed gives null.
		Assert.Null(dm.RemoveDogByUserDogId("203"));
	}

	[Fact]
	public void AGoalFromTheGoalsJsonKeepsItsRewardAndParamsAndSurvivesTheLocalStore()
	{
		TestGame.Reset();
		var goal = new GoalData((IDictionary)Json.Deserialize("{\"goal_id\":31,\"title\":\"Grow up\",\"goal_type\":49,\"value\":2,\"count\":3,"
			+ "\"max_level\":20,\"reward\":[{\"type\":\"coin\",\"value\":150}],\"params\":{\"param4\":\"3\"},\"depending_goal_ids\":[30]}"));
		// ConvertDataToString and the string constructor take the same separator, so the stored
		// copy must parse back to the same fields.
		var stored = new GoalData(goal.ConvertDataToString("|"), "|");
		foreach (GoalData g in new[] { goal, stored })
		{
			Assert.Equal((31L, "Grow up", GoalData.TYPE_LEVELUP_X_PET_Y_GENE_P4_LEVEL, 2, 3, 20), (g.Id, g.Title, g.Type, g.Value, g.Count, g.MaxLevel));
			Assert.Equal(("coin", 150), (g.GoalReward[0].type, g.GoalReward[0].valueObject.count));
			// Each reward points back to its goal through containerData, and the copy is checked
			// as well.
			Assert.Same(g, g.GoalReward[0].containerData);
			Assert.Equal("3", g.goalParams.param4);
			// The depending ids come back as strings, "30" for 30.
			Assert.Equal(new[] { "30" }, g.dependingGoalIds);
		}
	}

	[Fact]
	public void FundsActionsChangeTheFundsAndTheAmountsToSendUntilTheSyncResetClearsThem()
	{
		UserData user = LoadUser();
		ActionManager am = ActionManager.getInstanse();
		// Net amounts: coin 50 − 20 = 30, so 1000 + 30 = 1030. Feather 20 + 3 = 23, food 50 + 10 =
		// 60 and bone 5 + 2 = 7.
		am.DoAction(ActionManager.Actions.ACTION_ADD_COIN, 50, false);
		am.DoAction(ActionManager.Actions.ACTION_ADD_COIN, -20, false);
		am.DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, 3, false);
		am.DoAction(ActionManager.Actions.ACTION_ADD_FOOD, 10, false);
		am.DoAction(ActionManager.Actions.ACTION_ADD_BONE, 2, false);
		am.DoAction(ActionManager.Actions.ACTION_ADD_CARD, new CardData((IDictionary)Json.Deserialize("{\"card_id\":4,\"count\":2}")), false);
		Assert.Equal((1030, 23, 60, 7), (user.coin, user.feather, user.food, user.bone));
		Assert.Equal((30, 3, 10, 2), (am.sendingMoney, am.sendingFeather, am.sendingFood, am.sendingBone));
		// Sent cards are keyed by card id (4 here) with their count (2). The same count reaches
		// the user's own card.
		Assert.Equal(2, am.sendingCardDataList[4]);
		Assert.Equal(2, user.GetUserCardById(4).count);

		// A fresh GameScene's ResetSyncRequestParams zeroes every sending amount, exp included,
		// and empties the card list. The user's funds stay as they were.
		new GameObject("GameScene").AddComponent<GameScene>().ResetSyncRequestParams();
		Assert.Equal((0, 0, 0, 0, 0L), (am.sendingMoney, am.sendingFeather, am.sendingFood, am.sendingBone, am.sendingExp));
		Assert.Empty(am.sendingCardDataList);
		Assert.Equal((1030, 23), (user.coin, user.feather));
	}

	[Fact]
	public void SellingAPetAddsItsSellExpToExperienceAndToTheNextSync()
	{
		UserData user = LoadUser();
		// The removed pet's data is what is sold. Its sell_exp of 5 is added to experience (0 + 5)
		// and to sendingExp, and the level stays 1.
		ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_BIRD, DataManager.GetInstanse().RemoveDogByUserDogId("201"), false);
		Assert.Equal(5, user.experience);
		Assert.Equal(5, ActionManager.getInstanse().sendingExp);
		Assert.Equal(1, user.level);
	}
}
