using System;
using System.IO;
using System.Linq;
using Object = UnityEngine.Object;
using manager;
using UnityEngine;
using Xunit;

// Breeding from the breed tab (on to the roulette and the puppy's card), on the engine stand-in's walking, animation states and clip events;
// the sounds in the log; the prologue's slides, whose text their served listing gives.
public class BreedingTests
{
	// the home scene once its downloads (bundles over HTTP) and the shop catalogue, which the quest button waits for, are in and the dogs go about their actions
	static void StartHomeSettled()
	{
		TestGame.StartHome();
		TestGame.Until(() => ShopDataManager.IsInitialized && AssetBundleManager.GetInstance().getCurrentChapterPrologue() != null && Object.FindObjectsOfType<DogAI>().All(d => d.GetCurGlobalAction() != null), 10);
	}

	[Fact]
	public void TwoDogsSentToBreedWalkToTheNestWhichClosesOnThemTheBreedIsSentAndItsRouletteGivesThePuppysCard()
	{
		StartHomeSettled();
		Player.Do("click tutorialSkipBtn");
		Player.Do("click questsBtn"); // the first time it shows the prologue
		Player.Do("click closeBtn");
		Player.Do("click questsBtn");
		Player.Do("click breedTabBtn");
		Player.Do("click gene1");
		Player.Do("click gene3");
		DogAI[] dogs = Object.FindObjectsOfType<DogAI>();
		Nest nest = QuestsBreedManager.GetInstance().nest;
		Player.Do("click breedStartBtn");

		// they walk to the nest; the nest's "close" clip ends with the event that hides them and sends the breed
		Vector3[] last = new Vector3[dogs.Length];
		for (int i = 0; i < 900 && dogs.Any(d => d.gameObject.activeSelf); i++)
		{
			for (int k = 0; k < dogs.Length; k++) if (dogs[k].gameObject.activeSelf) last[k] = dogs[k].transform.position;
			TestGame.RunFrames(1);
		}
		Assert.All(last, p => Assert.True(Vector3.Distance(p, nest.transform.position) < 0.2f));
		Assert.All(dogs, d => Assert.False(d.gameObject.activeSelf));
		Assert.True(nest.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("close"));
		string State(DogAI d) { lock (TestGame.Server.World) return (string)TestGame.Server.World.FindPet(d.dogData.userBirdId, out _)["state"]; }
		TestGame.Until(() => dogs.All(d => State(d) == "is_breeding" && d.dogData.breedTime > 0)); // the game has its answer
		Assert.All(dogs, d => Assert.Equal("is_breeding", State(d)));

		// sped up for a feather: the breed completes, its "ok" opens the roulette, a tap spins it and one more stops it on the puppy's card
		Player.Do("click questsBtn");
		Player.Do("click breedTabBtn");
		Player.Do("click breedSpeedupButton");
		TestGame.Until(() => GameObject.Find("okBtn") != null);
		Player.Do("click okBtn");
		Player.Do("click tapArea");
		Player.Do("click tapArea");
		bool CardShown() => Object.FindObjectsOfType<UILabel>().Any(l => l.name == "dogName" && l.text == "Poodle");
		TestGame.Until(() => dogs.All(d => State(d) == "" && d.gameObject.activeSelf) && CardShown());
		Assert.All(dogs, d => Assert.Equal("", State(d)));
		Assert.All(dogs, d => Assert.True(d.gameObject.activeSelf));
		Assert.True(CardShown());

		// a second breed once the nest's minute of cool-down is over: the dogs walk to the nest again (a walk a head action stopped never ends)
		Player.Do("click closeBtn");
		TestGame.RunFrames(1800);
		Player.Do("click questsBtn");
		Player.Do("click breedTabBtn");
		Player.Do("click gene1");
		Player.Do("click gene3");
		Player.Do("click breedStartBtn");
		TestGame.Until(() => dogs.All(d => State(d) == "is_breeding"), 60);
		Assert.All(dogs, d => Assert.Equal("is_breeding", State(d)));
	}

	[Fact]
	public void SoundsGoToTheLogAndShowMutedOnceTheSoundSettingIsOff()
	{
		StartHomeSettled();
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Player.Do("click settingsBtn");
			Player.Do("click soundToggle");
			Player.Do("click closeBtn");
			Player.Do("click settingsBtn");
		}
		finally { Console.SetOut(console); }
		string[] clicks = log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("sound: Click")).ToArray();
		Assert.Equal("sound: Click", clicks.First());
		Assert.Equal("sound: Click (muted)", clicks.Last());
	}

	[Fact]
	public void TheProloguesSlidesShowTheirText()
	{
		StartHomeSettled();
		Player.Do("click questsBtn"); // the first time it shows the prologue
		TestGame.RunFrames(60); // the first slide's text is typed into its bubble
		UILabel[] labels = Object.FindObjectsOfType<UILabel>();
		string first = labels.Single(l => l.name == "Slide String 1").text;
		Assert.NotEmpty(first);
		Assert.Equal(first, labels.Single(l => l.name == "Slide Bubble Text 1").text);
		Assert.NotEmpty(labels.Single(l => l.name == "Slide String 2").text);
	}
}
