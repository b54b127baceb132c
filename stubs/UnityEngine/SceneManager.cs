// Stand-in for the Unity engine's SceneManager: loads scenes from EngineLoop.Scenes.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName, null); }
		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }
	}
}
