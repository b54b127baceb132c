using System;
using System.IO;
using manager;
using UnityEngine;

// Shared set-up: a fresh engine and fresh managers, as the game's own restart gives them.
public static class TestGame
{
	public static void Reset()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pet-game-tests");
		EngineLoop.Reset();
		GlobalScene.ClearGameData();
		DataManager.ClearInstance();
	}

	public static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.RunFrame();
	}
}
