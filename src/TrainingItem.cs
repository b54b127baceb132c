using UnityEngine;

/// <summary>
/// A training card; clicking it makes it the current item of its game.
/// </summary>
public class TrainingItem : MonoBehaviour
{

	 public TrainingGames trainingGame;
	 public string name;
	 public string animationName;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void TrainingCardsClick()
	{
		trainingGame.InitCurrontTrainingItem(this);
	}

}
