using System.Linq;
using global::item;
using manager;
using UnityEngine;
using Xunit;

public class TouchTests
{
	// a player past the tutorial back in the home scene, the daily reward taken
	static void StartHomeAfterTutorial()
	{
		TestGame.StartHome();
		PreferenceManager.getInstance().SetTutorialPassed(true);
		TestGame.StartHome(newPlayer: false);
		Player.Do("frames 30");
		Player.Do("click collectBtn");
	}

	[Fact]
	public void ATapOnADogOpensItsCardAndADragMovesAPlacedItemAndSendsWhereTo()
	{
		StartHomeAfterTutorial();
		Player.Do("tap " + DataManager.GetInstanse().birdObjects[0].name);
		Assert.True(GameScene.instance.dogInfoNewDialog.IsOpen);
		Assert.Contains(GameScene.instance.dogInfoNewDialog.title.text, DataManager.GetInstanse().birdObjects.Select(d => d.GetComponent<DogAI>().dogData.name)); // the dogs share the middle

		ItemController bowl = DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>()).First(i => i.itemData.itemTypeString == "food");
		Vector3 from = bowl.transform.position;
		Player.Do("hold " + bowl.name);
		Assert.True(GameModeManager.instance.IsDecorMode());
		Player.Do("frames 30"); // the camera settles
		Player.Do("drag " + bowl.name + " -80 0");
		Assert.True(Vector3.Distance(bowl.transform.position, from) > 0.1f);
		Player.Do("click exitDecorModeBtn");
		var kept = TestGame.Server.World.Users.Values.Single().First.Items.Cast<System.Collections.Generic.Dictionary<string, object>>().Single(i => i["user_item_id"].ToString() == bowl.itemData.userItemId);
		Assert.StartsWith("x:" + bowl.transform.position.x, (string)kept["position"]);
	}

	[Fact]
	public void AnItemDroppedOnAnotherGoesBackToItsLastFreeSpot()
	{
		StartHomeAfterTutorial();
		ItemController bowl = DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>()).First(i => i.itemData.itemTypeString == "food");
		ItemController nest = DataManager.GetInstanse().itemObjects.Select(i => i.GetComponent<ItemController>()).First(i => i != bowl);
		Vector3 from = bowl.transform.position;
		Player.Do("hold " + bowl.name);
		Player.Do("frames 30");
		Vector3 toNest = Camera.main.WorldToScreenPoint(nest.transform.position) - Camera.main.WorldToScreenPoint(bowl.transform.position);
		Player.Do("drag " + bowl.name + " " + (int)toNest.x + " " + (int)toNest.y);
		Assert.True(Vector3.Distance(bowl.transform.position, from) > 0.5f); // it went most of the way
		Bounds dropped = bowl.GetComponent<BoxCollider>().bounds, other = nest.GetComponent<BoxCollider>().bounds;
		Assert.True(dropped.min.x >= other.max.x || dropped.max.x <= other.min.x || dropped.min.z >= other.max.z || dropped.max.z <= other.min.z);
		Assert.Equal(bowl.transform.position.x, bowl.itemData.x);
	}
}
