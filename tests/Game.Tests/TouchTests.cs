using System.Linq;
using global::item;
using manager;
using UnityEngine;
using Xunit;

public class TouchTests
{
	// a player past the tutorial back in a clean room, the daily reward taken
	static void StartHomeAfterTutorial()
	{
		TestGame.StartHome();
		PreferenceManager.getInstance().SetTutorialPassed(true);
		// The world is locked here as StartHome locks it when clearing users.
		lock (TestGame.Server.World) TestGame.Server.World.Users.Values.Single().Cages[0].Dirty = false;
		TestGame.StartHome(newPlayer: false);
		Player.Do("frames 30");
		Player.Do("click collectBtn");
	}

	// the first that the player sees, nothing in front of it, waiting for the dogs to walk out of the way
	static T InSightSoon<T>(System.Func<System.Collections.Generic.IEnumerable<T>> candidates) where T : Component
	{
		// Up to 40 rounds 15 frames apart, about 600 frames, for the dogs to walk out of the line
		// of sight; null if none clears.
		for (int i = 0; i < 40; i++, Player.Do("frames 15"))
			foreach (T c in candidates())
			{
				Vector3 at = Camera.main.WorldToScreenPoint(c.GetComponent<Collider>().bounds.center);
				RaycastHit hit;
				// A z above zero keeps only points in front of the camera, and the hit must be the
				// candidate's own collider, so anything nearer blocks it.
				if (at.z > 0f && Physics.Raycast(Camera.main.ScreenPointToRay(at), out hit) && hit.collider.gameObject == c.gameObject) return c;
			}
		return null;
	}

	static ItemController Bowl()
	{
		return InSightSoon(() => DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>()).Where(i => i.itemData.itemTypeString == "food"));
	}

	[Fact]
	public void ATapOnADogOpensItsCardAndADragMovesAPlacedItemAndSendsWhereTo()
	{
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// The position sent to the server must still use a decimal point, which the assertion
		// below checks with the invariant culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a device whose numbers have a decimal comma
		try { TapAndDrag(); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	static void TapAndDrag()
	{
		StartHomeAfterTutorial();
		DogAI dog = InSightSoon(() => DataManager.GetInstanse().birdObjects.Select(d => d.GetComponent<DogAI>()));
		Player.Do("tap " + dog.name);
		Assert.True(GameScene.instance.dogInfoNewDialog.IsOpen);
		Assert.Equal(dog.dogData.name, GameScene.instance.dogInfoNewDialog.title.text);

		ItemController item = InSightSoon(() => DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>())); // the bowl or the nest, whichever no dog stands in front of
		Vector3 from = item.transform.position;
		Player.Do("hold " + item.name);
		Assert.True(GameModeManager.instance.IsDecorMode());
		Player.Do("frames 30"); // the camera settles
		Player.Do("drag " + item.name + " -80 0");
		Assert.True(Vector3.Distance(item.transform.position, from) > 0.1f);
		Player.Do("click exitDecorModeBtn");
		var kept = TestGame.Server.World.Users.Values.Single().First.Items.Cast<System.Collections.Generic.Dictionary<string, object>>().Single(i => i["user_item_id"].ToString() == item.itemData.userItemId);
		Assert.StartsWith("x:" + item.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",y:", (string)kept["position"]);
	}

	[Fact]
	public void AnItemDroppedOnAnotherGoesBackToItsLastFreeSpot()
	{
		StartHomeAfterTutorial();
		Player.Do("click LeftMultimediaButton");
		Player.Do("click decorBtn"); // decoration mode hides the dogs
		Player.Do("frames 30");
		ItemController bowl = Bowl();
		ItemController nest = DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>()).First(i => i != bowl);
		Vector3 from = bowl.transform.position;
		// The screen-space offset from the bowl to the nest, cut to whole pixels below as the drag
		// command takes it.
		Vector3 toNest = Camera.main.WorldToScreenPoint(nest.transform.position) - Camera.main.WorldToScreenPoint(bowl.transform.position);
		Player.Do("drag " + bowl.name + " " + (int)toNest.x + " " + (int)toNest.y);
		Assert.True(Vector3.Distance(bowl.transform.position, from) > 0.5f); // it went most of the way
		Bounds dropped = bowl.GetComponent<BoxCollider>().bounds, other = nest.GetComponent<BoxCollider>().bounds;
		// The boxes are apart when at least one side separates them on x or z.
		Assert.True(dropped.min.x >= other.max.x || dropped.max.x <= other.min.x || dropped.min.z >= other.max.z || dropped.max.z <= other.min.z);
		// The item's data holds the spot it went back to, not the drop point.
		Assert.Equal(bowl.transform.position.x, bowl.itemData.x);
	}

	[Fact]
	public void FeedingADogFromItsCardUpToTheTopLevelTakesTheFoodOfEachBite()
	{
		StartHomeAfterTutorial();
		DogAI dog = DataManager.GetInstanse().birdObjects.Select(d => d.GetComponent<DogAI>()).First(d => d != null);
		dog.dogData.rarityID = 2; // its top level is 10, the last level with food data
		dog.dogData.level = "9";
		PetLevelUpFood food = dog.GetComponent<PetLevelUpFood>();
		food.InitFoodForUpdate();
		food.InitEatingStep();
		DataManager.GetInstanse().userData.food = 500;
		GameScene.instance.dogInfoNewDialog.Show(dog);
		for (int i = 0; i < 3; i++) Player.Do("click growBtn");

		Assert.Equal(("10", 500 - 150), (dog.dogData.level, DataManager.GetInstanse().userData.food)); // 100 food at the rarity's 1.5
	}
}
