// Stand-in for the Unity engine's Application, SystemInfo and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string dataPath;

		// the run sets it (or GAME_DATA_PATH); by default a folder under the temp folder
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "pet-game-data");
				return dataPath;
			}
			set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); }
		}
		public static string version { get { return "1.0"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.SendToAll("OnApplicationQuit");
			EngineLoop.QuitRequested = true;
		}

		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			EngineLoop.RequestScene(name, op);
			return op;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Stand-in PC"; } }
		// a stable id for this machine and user, as Unity derives one from the device
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}
}
