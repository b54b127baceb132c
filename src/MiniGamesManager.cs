/*
 * Lazily created singleton that turns a given dog GameObject into a mini-game dog. Each Init
 * method stores the dog in miniGameDog, destroys its DogAI component and attaches the behaviour
 * for one mini-game: check point, training or laser play.
 */
using UnityEngine;
using data;
using util;


public class MiniGamesManager {
	
	private static MiniGamesManager instanse = null;
	public GameObject miniGameDog{get;set;}
	
	private MiniGamesManager()
	{
	}
	
	public static MiniGamesManager GetInstanse()
	{
		if (instanse == null) 
		{
			instanse = new MiniGamesManager();
		}
		
		return instanse;
	}
	
	public void InitCheckPointObject(GameObject dog)
	{
		miniGameDog = dog;
		// Unity's Destroy takes effect at the end of the current frame, so DogAI and the newly
		// added component both exist on the dog until then.
		GameObject.Destroy(miniGameDog.GetComponent<DogAI>());
		miniGameDog.AddComponent<CheckPointDog>();
	}

	public void InitTrainigDog(GameObject dog)
    {
		miniGameDog = dog;
		GameObject.Destroy(miniGameDog.GetComponent<DogAI>());
		miniGameDog.AddComponent<TrainingDog>();
	}
	
	public void InitLaserPlayingDog(GameObject dog)
	{
		miniGameDog = dog;
		GameObject.Destroy(miniGameDog.GetComponent<DogAI>());
		miniGameDog.AddComponent<LaserPlayingDog>();
	}
}
