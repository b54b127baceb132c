using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using data;
using manager;
using MiniJSON;
using UnityEngine;
using util;
using Xunit;

// GlobalScene's callback queue and updateables, PreferenceManager over PlayerPrefs, and util's Util and Timer.
public class EngineAndUtilTests
{
	// A GlobalScene on a game object, as the game's scenes are; its first frame runs Start, which makes its lists.
	static GlobalScene StartedScene()
	{
		GlobalScene scene = new GameObject("Scene").AddComponent<GlobalScene>();
		TestGame.RunFrames(1);
		return scene;
	}

	// The config the server stand-in serves, with some keys replaced, parsed by the game into the user's data.
	static void LoadConfig(string replaced)
	{
		Dictionary<string, object> json = TestGame.ServerConfig();
		foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)Json.Deserialize(replaced)) json[entry.Key] = entry.Value;
		DataManager.GetInstanse().userData = new UserData { configData = new ConfigData(json) };
	}

	[Fact]
	public void CallbacksRunOnceOnTheFrameAfterTheyAreQueued()
	{
		TestGame.Reset();
		GlobalScene scene = StartedScene();
		List<string> ran = new List<string>();
		GlobalScene.Runnable queuedTwice = () => ran.Add("second");
		scene.RunOnMainThread(() => { ran.Add("first"); scene.RunOnMainThread(queuedTwice); scene.RunOnMainThread(queuedTwice); });
		Assert.Empty(ran);
		TestGame.RunFrames(1);
		Assert.Equal(new[] { "first" }, ran);
		TestGame.RunFrames(2);
		Assert.Equal(new[] { "first", "second" }, ran);
	}

	[Fact]
	public void AThrowingCallbackDoesNotStopTheOthers()
	{
		TestGame.Reset();
		GlobalScene scene = StartedScene();
		bool ran = false;
		scene.RunOnMainThread(() => throw new InvalidOperationException("callback failed"));
		scene.RunOnMainThread(() => ran = true);
		TestGame.RunFrames(1);
		Assert.True(ran);
	}

	[Fact]
	public void PreferencesKeepTheirValuesAcrossANewInstance()
	{
		TestGame.Reset();
		PlayerPrefs.DeleteAll();
		Assert.True(PreferenceManager.getInstance().IsNotificationsEnabled());
		PreferenceManager.getInstance().SetNotificationsEnabled(false);
		PreferenceManager.getInstance().SetLastPlayTime(1700000000123L);
		TestGame.Reset(); // a restart: new managers, prefs read back from their file
		Assert.False(PreferenceManager.getInstance().IsNotificationsEnabled());
		Assert.Equal(1700000000123L, PreferenceManager.getInstance().GetLastPlayTime());
	}

	[Fact]
	public void OptReadersGiveTheDefaultForAMissingKeyOrAnotherKindAndReadNumbersSentAsText()
	{
		TestGame.Reset();
		Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(
			"{\"n\":5,\"s\":\"abc\",\"list\":[1,2],\"point\":{\"x\":1.5,\"y\":-2},\"i\":\"12\",\"l\":\"1700000000123\",\"f\":\"2.5\",\"b\":\"true\"}");
		Assert.Equal(7, Util.OptInt(json, "missing", 7));
		Assert.Equal(7, Util.OptInt(json, "s", 7));
		Assert.Equal(1.5f, Util.OptFloat(json, "list", 1.5f));
		Assert.Equal("[1,2]", Util.OptString(json, "list", "d"));
		Assert.Null(Util.OptString(json, "missing", null));
		Assert.True(Util.OptBool(json, "missing", true));
		Assert.Null(Util.OptList(json, "n"));
		Assert.Equal(Vector2.zero, Util.OptVector2(json, "list"));
		Assert.Equal(new Vector2(1.5f, -2f), Util.OptVector2(json, "point"));
		Assert.Equal(12, Util.OptInt(json, "i"));
		Assert.Equal(1700000000123L, Util.OptLong(json, "l"));
		Assert.Equal(2.5f, Util.OptFloat(json, "f"));
		Assert.True(Util.OptBool(json, "b"));
		Assert.Equal("5", Util.OptString(json, "n"));
	}

	[Fact]
	public void LabelsShowTimeInItsTwoLargestUnitsAndCountsInThousandsOrMillions()
	{
		TestGame.Reset();
		Assert.Equal("1d 1h", Util.convertTimeInSecondsToString(90061));
		Assert.Equal("1h 0m", Util.convertTimeInSecondsToString(3600));
		Assert.Equal("2m 5s", Util.convertTimeInSecondsToString(125));
		Assert.Equal("42s", Util.convertTimeInSecondsToString(42));
		Assert.Equal("0s", Util.convertTimeInSecondsToString(-5));
		Assert.Equal("999", Util.KiloFormat(999));
		Assert.Equal("1.5K", Util.KiloFormat(1500));
		Assert.Equal("2.5M", Util.KiloFormat(2500000));
	}

	[Fact]
	public void SpeedUpIsFreeWithinTheFreeTimeThenCostsThePricePerStartedHour()
	{
		TestGame.Reset();
		LoadConfig("{\"free_speed_up_time\":300,\"instant_grow_feather\":2}");
		Assert.Equal(0, Util.CalculateSpeedUpFeatherBasedOnRemainingTime(-1));
		Assert.Equal(0, Util.CalculateSpeedUpFeatherBasedOnRemainingTime(300));
		Assert.Equal(2, Util.CalculateSpeedUpFeatherBasedOnRemainingTime(301));
		Assert.Equal(2, Util.CalculateSpeedUpFeatherBasedOnRemainingTime(3600));
		Assert.Equal(4, Util.CalculateSpeedUpFeatherBasedOnRemainingTime(3601));
	}

	[Fact]
	public void BreedingTwoGenesGivesTheirCrossGeneInEitherOrder()
	{
		TestGame.Reset();
		LoadConfig("{\"cross_gene_info\":[{\"cross_gene_id\":\"7\",\"gene_id1\":1,\"gene_id2\":2},"
			+ "{\"cross_gene_id\":\"7\",\"gene_id1\":3,\"gene_id2\":4},{\"cross_gene_id\":8,\"gene_id1\":1,\"gene_id2\":3}]}");
		List<CrossGeneData> parents = Util.GetParentGenes("7");
		Assert.Equal(new[] { 1, 3 }, parents.Select(p => p.fathergeneID));
		Assert.Equal(new[] { 2, 4 }, parents.Select(p => p.mothergeneID));
		Assert.Empty(Util.GetParentGenes("1"));
		Assert.Equal("7", Util.GetChildGeneIdByParentsGenes(1, 2));
		Assert.Equal("7", Util.GetChildGeneIdByParentsGenes(4, 3));
		Assert.Equal("8", Util.GetChildGeneIdByParentsGenes(3, 1));
		Assert.Equal("2", Util.GetChildGeneIdByParentsGenes(2, 2));
	}

	[Fact]
	public void TimersFireAfterTheirSecondsOnceOrEachPeriodThroughTheScenesUpdateables()
	{
		TestGame.Reset();
		GlobalScene scene = StartedScene();
		int once = 0, repeated = 0;
		Timer oneShot = new Timer(0.5f, false), repeating = new Timer(0.5f, true, true);
		oneShot.completeTimerHandler += () => once++;
		repeating.completeTimerHandler += () => repeated++;
		scene.AddUpdateable(oneShot);
		scene.AddUpdateable(repeating);
		TestGame.RunFrames(14); // 1/30 s each
		Assert.Equal(0, once + repeated);
		TestGame.RunFrames(2);
		Assert.Equal(1, once);
		TestGame.RunFrames(45);
		Assert.Equal(1, once);
		Assert.Equal(4, repeated);
		repeating.pause();
		TestGame.RunFrames(30);
		Assert.Equal(4, repeated);
	}
}
