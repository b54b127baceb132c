// The start: plays the engine's part for the game. It points the stand-ins at a data folder,
// starts the game's server stand-in (or uses the one named by GAME_SERVER), fills the scene table
// with the game's scene scripts, loads "Loading" and runs frames, then takes typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "pet-game-player");
		string proxy = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(proxy))
			proxy = "http://127.0.0.1:" + new GameServer.Server { Log = s => Console.WriteLine("server: " + s) }.Start();
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Console.WriteLine("game server: " + proxy + ", data: " + Application.persistentDataPath);

		SceneContent.Register();
		SceneManager.LoadScene("Loading");
		Run(frames);

		Console.WriteLine("commands: frames N | click NAME | buttons | labels | quit");
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null) Do(line);
		Environment.Exit(0);
		return 0;
	}

	// Carries out one typed command.
	public static void Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
		case "frames": Run(rest == "" ? 30 : int.Parse(rest)); break;
		case "click":
			GameObject target = GameObject.Find(rest);
			Console.WriteLine(target != null && NGUITools.Click(target) ? "clicked " + rest : "nothing clickable named " + rest);
			Run(30);
			break;
		case "buttons":
			foreach (UIButton b in UnityEngine.Object.FindObjectsOfType<UIButton>()) Console.WriteLine("  " + b.name);
			break;
		case "labels":
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
				Console.WriteLine("  " + l.name + ": " + l.text);
			break;
		case "quit": Environment.Exit(0); break;
		case "": break;
		default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	// Runs frames; says so when the game reaches its home scene.
	public static void Run(int count)
	{
		string scene = SceneManager.GetActiveScene().name;
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < count && !EngineLoop.QuitRequested; i++)
		{
			// frames keep to real time, as the engine's do, so downloads finish between them
			int ahead = (int)((i * EngineLoop.DeltaTime) * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			EngineLoop.RunFrame();
			string now = SceneManager.GetActiveScene().name;
			if (now != scene) Console.WriteLine("scene: " + now);
			scene = now;
		}
		if (scene == "GameScene" && DataManager.GetInstanse().userData != null)
		{
			var user = DataManager.GetInstanse().userData;
			Console.WriteLine("home scene: coins " + user.coin + ", food " + user.food + ", feathers " + user.feather + ", level " + user.level);
		}
	}
}
