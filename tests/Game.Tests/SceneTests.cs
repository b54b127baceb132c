using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using data;
using manager;
using MiniJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The home scene's screens, animations and pets, on the scene the stand-in builds from GameScene.
public class SceneTests
{
	// GameScene's own Start signs in and loads the rooms; these tests run only its first steps
	// (instance, game modes) and add the scene objects it looks up: dialog queue, pause watch, input.
	static GameScene OpenGameScene()
	{
		GameScene scene = TestGame.OpenGameScene();
		GameModeManager.instance.Init(scene);
		scene.gameObject.AddComponent<DialogQueueManager>();
		scene.gameObject.AddComponent<InputController>().uiCamera = new GameObject("UI Root").AddComponent<Camera>();
		return scene;
	}

	// the config the server stand-in serves, for a level 1 player
	static void LoadConfig()
	{
		DataManager.GetInstanse().userData = new UserData { level = 1, configData = new ConfigData(TestGame.ServerConfig()) };
	}

	static object Parse(string singleQuoted) { return Json.Deserialize(singleQuoted.Replace('\'', '"')); }

	static GameObject Child(Transform parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent, false);
		return child;
	}

	// a script on its object, its widget and object fields given blank children, as the scene or prefab holds them
	static T With<T>(GameObject holder) where T : Component
	{
		T script = holder.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields())
			if (f.GetValue(script) == null && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(UIButton) || typeof(UIWidget).IsAssignableFrom(f.FieldType)))
			{
				GameObject child = Child(holder.transform, f.Name);
				f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(f.FieldType));
			}
		return script;
	}

	// a hidden dialog under the UI root as "<name>/Small", found the way GameScene.Start finds it
	static T Layout<T>(string name) where T : Dialog
	{
		GameObject small = Child(Child(InputController.GetInstance().uiCamera.transform, name).transform, "Small");
		small.SetActive(false);
		With<T>(small);
		return LayoutManager.GetInstance().GetLayoutByName<T>(name);
	}

	// a prefab (kept out of the scene, as Resources gives it) holding the script
	static T Prefab<T>(string name) where T : Component { return With<T>((GameObject)Resources.Load("Prefabs/" + name)); }

	[Fact]
	public void DialogManagerOpensQueuedAndForcedDialogsAndTheirButtonsCloseThem()
	{
		GameScene scene = OpenGameScene();
		AllCleanDialog cleaned = scene.allCleanDialogScript = Layout<AllCleanDialog>(LayoutManager.ALL_CLEAN_DIALOG);
		AlertDialog alert = scene.alertDialogScript = Layout<AlertDialog>(LayoutManager.ALERT_DIALOG);
		TestGame.RunFrames(1);
		DialogManager.GetInstance().ShowAllCleanDialog();
		Assert.False(cleaned.IsOpen); // queued: shown on the next frame
		TestGame.RunFrames(2);
		Assert.True(cleaned.IsOpen && cleaned.gameObject.activeInHierarchy);
		NGUITools.Click(cleaned.okBtn.gameObject);
		Assert.False(cleaned.IsOpen);
		bool sold = false;
		DialogManager.GetInstance().ShowAlertDialog(null, "Sell Rex?", "SELL", "CANCEL", false, () => sold = true, DialogManager.GetInstance().HideAlertDialog);
		Assert.True(alert.IsOpen && alert.gameObject.activeInHierarchy && !alert.closeButton.gameObject.activeSelf);
		Assert.Equal("Sell Rex?", alert.description.text);
		NGUITools.Click(alert.cancelButton.gameObject);
		Assert.False(alert.IsOpen || alert.gameObject.activeSelf || sold);
		// the alert is reused: a one-button alert hides cancel and drops the earlier handlers
		DialogManager.GetInstance().ShowOkDialog(null, "No network", "OK", DialogManager.GetInstance().HideAlertDialog);
		Assert.False(alert.cancelButton.gameObject.activeSelf);
		NGUITools.Click(alert.okButton.gameObject);
		Assert.False(alert.IsOpen || sold);

		// a forced alert leaves the queued dialog its turn, and its close handler runs once
		int closed = 0;
		DialogManager.GetInstance().ShowAllCleanDialog();
		DialogManager.GetInstance().ShowAlertDialog(null, "Sell Rex?", "SELL", "CANCEL", false, null, DialogManager.GetInstance().HideAlertDialog, () => closed++);
		NGUITools.Click(alert.cancelButton.gameObject);
		TestGame.RunFrames(2);
		Assert.True(cleaned.IsOpen); // the queued dialog comes once the forced one closes
		NGUITools.Click(cleaned.okBtn.gameObject);
		DialogManager.GetInstance().ShowAlertDialog(null, "Sell Bella?", "SELL", "CANCEL", false, null, DialogManager.GetInstance().HideAlertDialog);
		NGUITools.Click(alert.cancelButton.gameObject);
		Assert.Equal(1, closed);

		// an open modal alert shown again keeps its full size
		DialogManager.GetInstance().ShowOkDialog(null, "No network", "QUIT", null);
		TestGame.RunFrames(10);
		DialogManager.GetInstance().ShowAlertDialog(null, "Something went wrong", "QUIT", "RESTART", false, null, null);
		Assert.True(alert.IsReady && alert.transform.localScale == Vector3.one);
	}

	[Fact]
	public void NewsScreenFillsItsGridFromTheNewsOnceAndMarksThemSeen()
	{
		GameScene scene = OpenGameScene();
		NewsDialog news = scene.newsDialog = Layout<NewsDialog>(LayoutManager.NEWS_DIALOG);
		UIGrid grid = news.gridView.AddComponent<UIGrid>();
		news.newsItemPrefab = Prefab<NewsItem>("News Item").gameObject;
		NewsManager.GetInstance().allNews = new List<NewsData>();
		foreach (IDictionary entry in (List<object>)Parse("[{'id':2,'title':'Spring','img_url':'http://news.example/2.png','date_released':200,'tutorial_cards':2}," +
			"{'id':1,'title':'Hello','img_url':'http://news.example/1.png','date_released':100}]"))
			NewsManager.GetInstance().allNews.Add(new NewsData(entry));
		TestGame.RunFrames(1);
		scene.ShowNewsDialog();
		news.Hide();
		scene.ShowNewsDialog();
		NewsItem[] items = grid.GetComponentsInChildren<NewsItem>();
		Assert.Equal(new[] { "Spring", "Hello" }, Array.ConvertAll(items, i => i.title.text));
		Assert.Equal(new[] { true, false }, Array.ConvertAll(items, i => i.tutorialBtn.gameObject.activeSelf));
		Assert.Equal(new Vector3(grid.cellWidth, 0f, 0f), items[1].transform.localPosition);
		Assert.Equal(200, PreferenceManager.getInstance().GetPLastNewsReleaseedDate());
		Assert.False(scene.newsInfoBg.gameObject.activeSelf);
	}

	[Fact]
	public void ChestRewardCountersRiseOneAfterAnotherAndClearTheWaitWhenDone()
	{
		GameScene scene = OpenGameScene();
		LoadConfig();
		scene.coinPrefab = Prefab<CoinPrefab>("Coin Counter").gameObject;
		scene.coinPrefab.AddComponent<UIPanel>();
		ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_CHEST, new GameObject("Chest"), true);
		CoinPrefab[] counters = Object.FindObjectsOfType<CoinPrefab>();
		Assert.Equal(new[] { "+10 coin", "+1 feather" }, Array.ConvertAll(counters, c => c.text.text + " " + c.sprite.spriteName));
		Assert.Equal("10", scene.coinsLabel.text);
		Assert.True(ActionManager.getInstanse().isAnimating);
		TestGame.RunFrames(50); // the coin's 1.5 s rise is over; the feather's started 0.3 s later
		Assert.Single(Object.FindObjectsOfType<CoinPrefab>());
		TestGame.RunFrames(10);
		Assert.Empty(Object.FindObjectsOfType<CoinPrefab>());
		Assert.False(ActionManager.getInstanse().isAnimating);
		Assert.Equal(0f, ActionManager.getInstanse().tweenDelay);
	}

	[Fact]
	public void WorldTouchesAreRefusedWhileADialogOrTheLoadingScreenIsUp()
	{
		GameScene scene = OpenGameScene();
		AlertDialog alert = scene.alertDialogScript = Layout<AlertDialog>(LayoutManager.ALERT_DIALOG);
		TestGame.RunFrames(1);
		InputController input = InputController.GetInstance();
		Assert.True(input.AllowWorldTouch());
		DialogManager.GetInstance().ShowOkDialog(null, "No network", "OK", DialogManager.GetInstance().HideAlertDialog);
		Assert.Same(alert, input.GetOpenDialog());
		Assert.False(input.AllowWorldTouch() || input.AllowWorldTouch(true));
		NGUITools.Click(alert.okButton.gameObject);
		Assert.True(input.AllowWorldTouch());
		// a loading screen refuses new touches but lets a drag under way go on
		DialogManager.GetInstance().ShowLoadingScreen();
		Assert.True(!input.AllowWorldTouch() && input.AllowWorldTouch(true));
		DialogManager.GetInstance().HideLoadingScreen();
		Assert.True(input.AllowWorldTouch());
	}

	[Fact]
	public void DogActionsFollowEachOtherAsTheirTimersRunOut()
	{
		GameScene scene = OpenGameScene();
		LoadConfig();
		scene.carouselDialog = Layout<CarouselDialog>(LayoutManager.CAROUSEL_DIALOG);
		DataManager.GetInstanse().anim["labrador"] = new Object[0];
		// InitDog's steps, less the skin and bubble art the stand-in has not got
		DogAI dog = new GameObject("Dog", typeof(BoxCollider), typeof(Animator)).AddComponent<DogAI>();
		Child(dog.transform, "body").AddComponent<SkinnedMeshRenderer>();
		string timer = "{'complete_type':'timer','complete_min_value':1,'complete_max_value':1,'step_positive':5}";
		dog.dogData = new BirdData { userBirdId = "7", specie = "1", animSpeed = "normal", curBehaviourSpeed = 1f, animationBase = "labrador", onlyDogObject = true,
			actionsList = (IDictionary)Parse("{'body':{'Sit':" + timer + ",'Lie':" + timer + "}}"),
			curActionsList = new Dictionary<string, object>(), interruptionsList = new Dictionary<string, object>() };
		dog.gameScene = scene;
		dog.ownAnimations = new Object[0];
		dog.GetDogComponents();
		dog.locomotion = new Locomotion(dog, dog.GetComponent<Animator>());
		dog.GetActions();
		dog.UpdatePrioritiesTimerComplete();
		dog.WaitForSceneNavmesh();
		dog.InitAnimation();
		dog.WaitForSceneNavmeshComplete();
		TestGame.RunFrames(3); // the AI starts two frames after the dog is placed
		string first = dog.GetCurGlobalAction().actionName;
		TestGame.RunFrames(15);
		Assert.Equal(first, dog.GetCurGlobalAction().actionName);
		TestGame.RunFrames(20); // its one-second timer has run out: the other follows, never the same twice running
		Assert.NotEqual(first, dog.GetCurGlobalAction().actionName);
		Assert.True(dog.GetCurGlobalAction().actionStarted);
		TestGame.RunFrames(30);
		Assert.Equal(first, dog.GetCurGlobalAction().actionName);
	}
}
