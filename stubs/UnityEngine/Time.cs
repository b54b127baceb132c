// Stand-in for the Unity engine's Time: frame time advanced by EngineLoop.RunFrame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { deltaTime = 0f; time = 0f; frameCount = 0; timeScale = 1f; }
	}
}
