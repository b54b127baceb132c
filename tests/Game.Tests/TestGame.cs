using System;
using System.IO;
using manager;
using UnityEngine;

// Shared set-up: a fresh engine and fresh managers, as the game's own restart gives them.
public static class TestGame
{
	// The game's server stand-in, one for the run. .NET reads http_proxy once per process, so it is
	// started and set on the first use of TestGame (every test's Reset), before any request.
	public static GameServer.Server Server { get; } = new GameServer.Server();

	static TestGame() { Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Start()); }

	public static void Reset()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pet-game-tests", Environment.ProcessId.ToString());
		EngineLoop.Reset();
		EngineLoop.SceneContent.Clear(); // StartHome registers the start's scene content anew
		EngineLoop.PrefabContent.Clear();
		GlobalScene.ClearGameData();
		DataManager.ClearInstance();
	}

	// the scene the stand-in builds from GameScene, its own Start (sign-in, rooms) kept from running
	public static GameScene OpenGameScene()
	{
		Reset();
		EngineLoop.Scenes["GameScene"] = typeof(GameScene);
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
		GameScene scene = GameScene.instance = Camera.main.GetComponent<GameScene>();
		scene.enabled = false;
		UnityEngine.Object.DestroyImmediate(scene.OpenedBirdController.gameObject); // set only when a dog is opened
		scene.gameObject.AddComponent<AppPaused>();
		return scene;
	}

	// the config the server stand-in serves (copied beside the tests), as the game reads its JSON
	public static System.Collections.Generic.Dictionary<string, object> ServerConfig()
	{
		return (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "tables", "config.json")));
	}

	// the start as the player runs it: a new player on a device the game has not run on (or, with
	// newPlayer false, the same device again), from the loading scene to the home scene with the
	// start's scene content; typed commands then go through Player.Do
	public static void StartHome(bool newPlayer = true)
	{
		Reset();
		if (newPlayer)
		{
			PlayerPrefs.DeleteAll();
			if (Directory.Exists(Path.Combine(Application.persistentDataPath, "dog_json"))) Directory.Delete(Path.Combine(Application.persistentDataPath, "dog_json"), true); // the behaviours a run cached
			lock (Server.World) Server.World.Users.Clear();
		}
		SceneContent.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
		Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene", 60);
		RunFrames(2);
	}

	// runs frames in real time (the server's answers take some) until the condition holds, for the given seconds at most
	public static void Until(Func<bool> condition, double seconds = 20)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < seconds)
		{
			EngineLoop.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
	}

	public static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.RunFrame();
	}
}
