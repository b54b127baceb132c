using UnityEngine;
using Xunit;

// What the scene files would hold (player/SceneContent.cs): parts and button targets, through the start.
public class SceneContentTests
{
	[Fact]
	public void TheFriendsScreenOpensFromTheMenuAndItsCommunityTabListsAnotherPlayerFromTheServer()
	{
		TestGame.StartHome();
		lock (TestGame.Server.World) TestGame.Server.World.NewUserRecord(0).Name = "Bob";
		Player.Do("click LeftMultimediaButton");
		Player.Do("click friendsBtn"); // a player without a name is asked for one first
		GameScene.instance.renameUserScript.input.value = "Ann";
		Player.Do("click renameBtn");
		FriendsDialog friends = GameScene.instance.friendsDialogScript;
		Assert.Equal((true, false), (friends.profileTabScript.gameObject.activeSelf, friends.requestPanelScript.gameObject.activeSelf)); // it opens on the profile
		Player.Do("click communityToggle");

		Assert.True(friends.IsOpen);
		Assert.Contains(Object.FindObjectsOfType<FriendItem>(), f => f.userName.text == "Bob");
	}
}
