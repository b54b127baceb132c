/*
 * Handles a tap on the dog: it stops, turns to face the main camera, and plays "Tap". Once "Tap"
 * starts, breathing plays on the head layer and the head focuses on the camera. The action ends
 * after timeForWaiting seconds of idleTime, and each completed turn restarts that wait.
 */
using UnityEngine;

public class TapInterruption : Interruption {

	public float idleTime = 0;
	public static readonly  float timeForWaiting = 5f;

	public TapInterruption (DogAI dog, GameScene scene, string name, int layer) : base (dog, scene, name, layer) {

	}

	public override void StartAction()
	{
		base.StartAction ();

		if (dog.IsMoving ())
		{
			dog.StopMoving (StartTap);
		}
		else
		{
			StartTap ();
		}
	}

	public void StartTap()
	{
		dog.PlayAction (dog.GetActionByType<TurnStandAction> (), 
			new ActionParameters ().Append (ActionParametersKeys.targetPoint, Camera.main.transform.position));
	}

	public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
	{

		if (subAction is TurnStandAction)
		{
			// Both bounds of -1 become completion overrides; DefaultAction skips its timer and
			// loop count when bounds are non-positive.
			dog.PlayAction (dog.GetActionByName("Tap"),
				new ActionParameters ().
				Append(ActionParametersKeys.minCompleteValue, -1f).
				Append(ActionParametersKeys.maxCompleteValue, -1f));

			idleTime = timeForWaiting;

		}
	}

	public override void SubActionStarted (GlobalAction subAction){
		base.SubActionStarted (subAction);
		if (subAction.actionName.Equals("Tap"))
		{
			dog.PlayAction (dog.GetActionByName("Breath", dog.locomotion.head_layer),
				new ActionParameters ().
				Append(ActionParametersKeys.minCompleteValue, -1f).
				Append(ActionParametersKeys.maxCompleteValue, -1f));
			dog.locomotion.StartTargetFocus (Camera.main.transform);
		}
	}
		
	public void NoInteraction()
	{
		ActionComplete (false, true);
	}

	public override void Update()
	{
		base.Update ();
		// A value of zero or less means no wait is running.
		if (idleTime > 0)
		{
			idleTime -= Time.deltaTime;
			if (idleTime <= 0)
			{
				NoInteraction ();
			}
		}
	}
}
