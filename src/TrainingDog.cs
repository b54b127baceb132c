/*
 * Puts the attached Animator into "Stand" at start and whenever AnimationCompleteEvent is called.
 */
using UnityEngine;

public class TrainingDog : MonoBehaviour
{
	public TrainingGames trainigGames{get;set;}
	void Start()
	{
		GetComponent<Animator>().Play("Stand");
	}

	void Update()
	{
		
	}

	public void AnimationCompleteEvent()
	{
		GetComponent<Animator>().Play("Stand");
	}
}
