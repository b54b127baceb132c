using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using data;
using manager;
using MiniJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Buying in the shop from the start, and the services that are not rebuilt (store, video ads)
// through the game's own paths against the server stand-in.
public class ServerAndServiceTests
{
	// A game scene whose own Start (sign-in, rooms) is skipped: only its GlobalScene part runs,
	// which gives the HTTP client its scene and the queue that replies are handed to.
	static GameScene OpenGameScene()
	{
		GameScene scene = TestGame.OpenGameScene();
		((GlobalScene)scene).Start(); // GameScene.Start hides it: this runs the base part only
		scene.mainViewPanel.AddComponent<UIPanel>(); // faded in by its Update
		return scene;
	}

	// Runs frames and the disabled scene's own update, which runs the replies queued for it.
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) { TestGame.RunFrames(1); GameScene.instance.Update(); }
	}

	// Runs frames until done() holds (a reply has come and been handled), at most 5 s.
	static void WaitFor(Func<bool> done)
	{
		for (var clock = Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < 5000; Thread.Sleep(5)) Frames(1);
		Assert.True(done());
	}

	// Sends a request as the game does and runs frames until its reply has come.
	static IDictionary Ask(Action<HttpClientManager.RequestObject> send)
	{
		object reply = null;
		var request = new HttpClientManager.RequestObject();
		request.onSuccess += json => reply = json;
		send(request);
		WaitFor(() => reply != null);
		return (IDictionary)reply;
	}

	// The user info, asked as LoadingScene asks it: newUser's id "-1", or GetUserInfo's known id.
	static UserData UserInfo(string userId)
	{
		int[] size = { 800, 480 };
		if (userId == null) return new UserData(Ask(r => HttpClientManager.getInstance().getUserInfo(null, "-1", null, -1, -1, -1L, size, null, "en", true, r)));
		return new UserData(Ask(r => HttpClientManager.getInstance().getUserInfo(userId, null, null, 0, 0, 0L, size, null, "en", false, r)));
	}

	// A new player, kept as LoadingScene.GetUserInfoSuccess and GetResources keep it.
	static UserData NewPlayer()
	{
		UserData user = DataManager.GetInstanse().userData = UserInfo(null);
		HttpClientManager.getInstance().SetSyncUserCageId(user.cageData.userCageId);
		HttpClientManager.getInstance().cageOwnerId = user.cageData.userId;
		HttpClientManager.getInstance().userId = user.id;
		return user;
	}

	[Fact]
	public void ASofaBoughtInTheShopStandsInTheRoomAndItsPriceLeavesTheCoinsLabel()
	{
		TestGame.StartHome();
		Player.Do("click LeftMultimediaButton");
		Player.Do("click shopBtn");
		Player.Do("click decorButton");
		Assert.Null(GameObject.Find("cardBuyButton")); // a dog card's widgets stay hidden in an item's cell
		Player.Do("click buyBtn"); // the sofa's cell opens its buy dialog
		Player.Do("click buyBtn 1"); // the dialog's: the sofa is placed in the room to confirm
		Player.Do("click confirmBtn");

		Assert.Equal("850", GameScene.instance.coinsLabel.text);
		Assert.Contains(DataManager.GetInstanse().itemObjects, o => o.GetComponent<item.ItemController>().itemData.itemId == "3");
		GameServer.User kept = TestGame.Server.World.Users.Values.Single();
		Assert.Equal(850, kept.Money);
		Assert.Contains(kept.First.Items.Cast<System.Collections.Generic.Dictionary<string, object>>(), i => i["item_id"].ToString() == "3");
	}

	[Fact]
	public void AFeatherPackIsCreditedOnlyWhenTheStorePaysAndTheServerTakesTheTransaction()
	{
		GameScene scene = OpenGameScene();
		UserData user = NewPlayer();
		Purchaser.GetInstance().Init(scene);
		// as BuyFeathersDialog's first row buys
		Purchaser.kProductIDNonConsumable = user.configData.feather_skus[0];
		Purchaser.dollarPrice = user.configData.paymentPackagesFeathers[0][1];
		Purchaser.GetInstance().BuyNonConsumable();
		Frames(5);
		Assert.Equal((20, 0), (user.feather, ActionManager.getInstanse().sendingFeather));
		UnityPurchasing.PurchasesPaid = true;
		try
		{
			Purchaser.GetInstance().BuyNonConsumable();
			WaitFor(() => user.feather == 30);
			Assert.Equal(10, ActionManager.getInstanse().sendingFeather);
		}
		finally { UnityPurchasing.PurchasesPaid = false; }
	}

	[Fact]
	public void AskingForAVideoWhenNoneIsReadyShowsTheNoVideoToastAndGivesNothing()
	{
		GameScene scene = OpenGameScene();
		UserData user = NewPlayer();
		scene.gameObject.AddComponent<InputController>().uiCamera = new GameObject("UI Root").AddComponent<Camera>();
		EngineLoop.PrefabContent["Prefabs/Toast"] = toast => EngineLoop.AddFilled(toast, typeof(ToastLabel));
		try
		{
			// a video network offered by the ad list, under the served daily limit
			AdvertManager.GetInstance().Init((IList)Json.Deserialize("[{\"ad_id\":\"1\",\"name\":\"vungle\"}]"));
			Frames(330); // its 10 s wait for a cached ad runs out
			Assert.False(AdvertManager.GetInstance().AdExists());
			new GameObject("Buy Feathers").AddComponent<BuyFeathersDialog>().WatchVideo();
			Assert.Equal(StringsConstants.NO_VIDEO_AVAILABLE, UnityEngine.Object.FindObjectsOfType<ToastLabel>().Single().longLabel.text);
			Assert.Equal((20, 0), (user.feather, ActionManager.getInstanse().sendingFeather));
		}
		finally { EngineLoop.PrefabContent.Remove("Prefabs/Toast"); }
	}
}
