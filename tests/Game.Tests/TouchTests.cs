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
		LayOutRoom();
	}

	// the room's art is blank, so its colliders would all stand at the middle as unit boxes: they are
	// laid out as the model has them, the floor under the items and the walls at the edges
	static void LayOutRoom()
	{
		foreach (string name in new[] { "floor-collider", "floor-collider-wall" })
			Place(name, new Vector3(0f, -0.55f, 0f), new Vector3(6f, 0.1f, 6f));
		Place("wall1-collider", new Vector3(0f, 1f, -3f), new Vector3(6f, 2f, 0.1f));
		Place("wall2-collider", new Vector3(-3f, 1f, 0f), new Vector3(0.1f, 2f, 6f));
		Place("wall3-collider", new Vector3(0f, 1f, 3f), new Vector3(6f, 2f, 0.1f));
		Place("wall4-collider", new Vector3(3f, 1f, 0f), new Vector3(0.1f, 2f, 6f));
		Place("wallobstacle1", new Vector3(0f, 1f, -3f), new Vector3(1f, 2f, 0.2f));
	}

	static void Place(string name, Vector3 center, Vector3 size)
	{
		BoxCollider box = GameObject.Find(name).GetComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	[Fact]
	public void ADragMovesAPlacedItemAndSendsWhereToAndATapOnADogOpensItsCard()
	{
		StartHomeAfterTutorial();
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

		// a dog's box is the size its code starts it with, as the blank skin gives its baked mesh none
		// (the dogs walk about the floor: they are brought back to its middle)
		foreach (GameObject dog in DataManager.GetInstanse().birdObjects) { dog.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 1f); dog.GetComponent<NavMeshAgent>().Warp(Vector3.zero); }
		Player.Do("tap " + DataManager.GetInstanse().birdObjects[0].name);
		Assert.True(GameScene.instance.dogInfoNewDialog.IsOpen);
		Assert.Contains(GameScene.instance.dogInfoNewDialog.title.text, DataManager.GetInstanse().birdObjects.Select(d => d.GetComponent<DogAI>().dogData.name)); // the dogs share the middle
	}
}
