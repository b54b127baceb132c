using System.Linq;
using manager;
using UnityEngine;
using Xunit;

// Breeding from the breed tab, on the engine stand-in's walking, animation states and clip events.
public class BreedingTests
{
	[Fact]
	public void TwoDogsSentToBreedWalkToTheNestWhichClosesOnThemAndTheBreedIsSent()
	{
		TestGame.StartHome();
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
		for (int i = 0; i < 600 && dogs.Any(d => d.gameObject.activeSelf); i++)
		{
			for (int k = 0; k < dogs.Length; k++) if (dogs[k].gameObject.activeSelf) last[k] = dogs[k].transform.position;
			TestGame.RunFrames(1);
		}
		Assert.All(last, p => Assert.True(Vector3.Distance(p, nest.transform.position) < 0.2f));
		Assert.All(dogs, d => Assert.False(d.gameObject.activeSelf));
		Assert.True(nest.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("close"));
		string State(DogAI d) { lock (TestGame.Server.World) return (string)TestGame.Server.World.FindPet(d.dogData.userBirdId, out _)["state"]; }
		var clock = System.Diagnostics.Stopwatch.StartNew(); // the request goes over HTTP
		while (dogs.Any(d => State(d) != "is_breeding") && clock.Elapsed.TotalSeconds < 10) { TestGame.RunFrames(1); System.Threading.Thread.Sleep(5); }
		Assert.All(dogs, d => Assert.Equal("is_breeding", State(d)));
	}
}
