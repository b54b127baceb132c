/*
 * Checks GlobalScene's main-thread callback queue and its updateables, and util's Util and Timer,
 * each after TestGame.Reset. Scenes are started with one frame so that Start has made their lists.
 * Util's sums read the config, which LoadConfig builds from the served config with some keys
 * replaced and sets on a fresh UserData in DataManager. TestGame's frames last 1/30 s each, which
 * sets the frame counts the timer test waits.
 */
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
		// Each top-level key of the replacement JSON overwrites the served one, and every other
		// key keeps its served value.
		foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)Json.Deserialize(replaced)) json[entry.Key] = entry.Value;
		// Only configData is set, because the Util sums under test read nothing else.
		DataManager.GetInstanse().userData = new UserData { configData = new ConfigData(json) };
	}

	[Fact]
	public void CallbacksRunOnceOnTheFrameAfterTheyAreQueued()
	{
		TestGame.Reset();
		GlobalScene scene = StartedScene();
		List<string> ran = new List<string>();
		GlobalScene.Runnable queuedTwice = () => ran.Add("second");
		// The callback queues another one twice while the queue is being run. These run on a later
		// frame, and the same delegate queued twice runs once, so "second" appears a single time.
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
		// The first callback throws, and the one after it must still run that frame.
		scene.RunOnMainThread(() => throw new InvalidOperationException("callback failed"));
		scene.RunOnMainThread(() => ran = true);
		TestGame.RunFrames(1);
		Assert.True(ran);
	}

	[Fact]
	public void SpeedUpIsFreeWithinTheFreeTimeThenCostsThePricePerStartedHour()
	{
		TestGame.Reset();
		LoadConfig("{\"free_speed_up_time\":300,\"instant_grow_feather\":2}");
		// Free time 300 s at 2 per started hour: −1 and 300 cost 0, 301 and 3600 (one started
		// hour) cost 2, and 3601 (two started hours) costs 4.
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
		// Cross gene "7" is a string and 8 is a number. The child id comes back as the string "8"
		// either way, and in either parent order.
		LoadConfig("{\"cross_gene_info\":[{\"cross_gene_id\":\"7\",\"gene_id1\":1,\"gene_id2\":2},"
			+ "{\"cross_gene_id\":\"7\",\"gene_id1\":3,\"gene_id2\":4},{\"cross_gene_id\":8,\"gene_id1\":1,\"gene_id2\":3}]}");
		List<CrossGeneData> parents = Util.GetParentGenes("7");
		// The parents of "7" come in config order, with gene_id1 as the father and gene_id2 as the
		// mother.
		Assert.Equal(new[] { 1, 3 }, parents.Select(p => p.fathergeneID));
		Assert.Equal(new[] { 2, 4 }, parents.Select(p => p.mothergeneID));
		Assert.Empty(Util.GetParentGenes("1"));
		Assert.Equal("7", Util.GetChildGeneIdByParentsGenes(1, 2));
		Assert.Equal("7", Util.GetChildGeneIdByParentsGenes(4, 3));
		Assert.Equal("8", Util.GetChildGeneIdByParentsGenes(3, 1));
		// Two equal genes with no cross entry give that gene back.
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
		// 14 frames are about 0.467 s, under 0.5. 16 frames (about 0.533 s) pass it, so the
		// one-shot fires.
		TestGame.RunFrames(14); // 1/30 s each
		Assert.Equal(0, once + repeated);
		TestGame.RunFrames(2);
		Assert.Equal(1, once);
		// After 61 frames in all (about 2.03 s), the repeating timer has fired at 0.5, 1.0, 1.5
		// and 2.0, which makes 4, and the one-shot has not fired again.
		TestGame.RunFrames(45);
		Assert.Equal(1, once);
		Assert.Equal(4, repeated);
		// While paused, 30 more frames add nothing.
		repeating.pause();
		TestGame.RunFrames(30);
		Assert.Equal(4, repeated);
	}
}
