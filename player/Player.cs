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

		Console.WriteLine("commands: frames N | click NAME [N] | buttons | labels | tap NAME | hold NAME | drag NAME DX DY | type NAME TEXT | scene NAME | quit");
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
			// "click NAME N": the Nth active object of that name
			int space = rest.LastIndexOf(' '), nth = 1;
			string name = space > 0 && int.TryParse(rest.Substring(space + 1), out nth) ? rest.Substring(0, space) : rest;
			GameObject target = Named(name).Skip(Math.Max(nth, 1) - 1).FirstOrDefault();
			Console.WriteLine(target != null && NGUITools.Click(target) ? "clicked " + rest : "nothing clickable named " + rest);
			Run(30);
			break;
		case "buttons":
			var shown = UnityEngine.Object.FindObjectsOfType<UIButton>().Select(b => b.name).ToList();
			for (int i = 0; i < shown.Count; i++)
			{
				int count = shown.Count(b => b == shown[i]), index = shown.Take(i + 1).Count(b => b == shown[i]);
				Console.WriteLine("  " + shown[i] + (count > 1 ? " " + index : ""));
			}
			break;
		case "tap": Touch(rest, 0, 0, 1); break;
		case "hold": Touch(rest, 0, 0, 30); break;
		case "drag":
			string[] d = rest.Split(' ');
			var number = System.Globalization.CultureInfo.InvariantCulture;
			if (d.Length < 3 || !float.TryParse(d[d.Length - 2], System.Globalization.NumberStyles.Float, number, out float dx) || !float.TryParse(d[d.Length - 1], System.Globalization.NumberStyles.Float, number, out float dy))
				Console.WriteLine("drag NAME DX DY");
			else
				Touch(string.Join(" ", d.Take(d.Length - 2)), dx, dy, 10);
			break;
		case "type":
			string[] nameAndText = rest.Split(new[] { ' ' }, 2);
			UIInput input = Named(nameAndText[0]).Select(g => g.GetComponent<UIInput>()).FirstOrDefault(i => i != null);
			if (input == null) { Console.WriteLine("no input field named " + nameAndText[0]); break; }
			// a player selects the field, clears it and types letter by letter; NGUI runs onChange on each change
			input.isSelected = true;
			input.value = "";
			foreach (char c in nameAndText.Length > 1 ? nameAndText[1] : "") input.value += c;
			input.isSelected = false;
			Console.WriteLine("typed into " + nameAndText[0] + ": " + input.value);
			Run(1);
			break;
		case "scene":
			SceneManager.LoadScene(rest);
			Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
			Run(30);
			break;
		case "labels":
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
				Console.WriteLine("  " + l.name + ": " + l.text);
			break;
		case "quit":
			// a device pauses the game as the player leaves it
			EngineLoop.SendToAll("OnApplicationPause", true);
			Run(30);
			Environment.Exit(0);
			break;
		case "": break;
		default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	// The active objects of that name, in the engine's order.
	static System.Collections.Generic.IEnumerable<GameObject> Named(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name);
	}

	// Presses on the named object's screen point (the middle of its collider, else its position),
	// moves the pointer by dx, dy pixels over the given frames, then releases.
	static void Touch(string name, float dx, float dy, int frames)
	{
		GameObject target = Named(name).FirstOrDefault();
		if (target == null || Camera.main == null) { Console.WriteLine("nothing in the room named " + name); return; }
		Collider collider = target.GetComponent<Collider>();
		Vector3 from = Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : target.transform.position);
		Input.SetMousePosition(from);
		Input.SetMouseButton(0, true);
		Frames(1);
		for (int i = 1; i <= frames; i++)
		{
			Input.SetMousePosition(from + new Vector3(dx, dy, 0f) * i / frames);
			Frames(1);
		}
		Input.SetMouseButton(0, false);
		Console.WriteLine("touched " + name);
		Run(30);
	}

	// Runs frames; says so when the game reaches its home scene.
	public static void Run(int count)
	{
		Frames(count);
		if (SceneManager.GetActiveScene().name == "GameScene" && DataManager.GetInstanse().userData != null)
		{
			var user = DataManager.GetInstanse().userData;
			Console.WriteLine("home scene: coins " + user.coin + ", food " + user.food + ", feathers " + user.feather + ", level " + user.level);
		}
	}

	static void Frames(int count)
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
	}
}
