/*
 * Sends the dog to a free sleep point on a random bedding item and plays a sleep animation there,
 * or sleeps in place when no point is free. The action completes when that sleep animation
 * sub-action ends. Reset releases the claimed point, and the default end walks the dog to a random
 * spot.
 */
using UnityEngine;
using System.Collections;
using util;

public class SleepCustomAction : AnimAction
{
	private BeddingItem currentBeddingItem;

	private DecorInteractionPoint currentInteractionPoint;

	private  string sleepActionName;


	public SleepCustomAction (DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson)
	{
	}

	public override void InitAction(ActionParameters actionParameters)
	{
		base.InitAction (actionParameters);
		GetBeddingItem ();
	}

	public override void SubActionEnded (GlobalAction subAction, bool actionDone = true)
	{

		if (subAction is MoveAction)
		{
			// The point is claimed only on arrival; if another dog took it in the meantime, a new
			// bedding item is chosen.
			if (!currentInteractionPoint.IsPointBusy (dog))
			{
				currentInteractionPoint.SetPointBusy (dog,false);
				sleepActionName = GetRandomSleepAction();
				dog.PlayAction (dog.GetActionByName (sleepActionName), null);
			}
			else
			{
				GetBeddingItem();
			}
		}

		// Matched by name, so only the sleep animation chosen here ends this action.
		if (subAction.actionName == sleepActionName)
		{
			ActionComplete (false, true);
		}

	}

	private string GetRandomSleepAction()
	{
		// Integer Range excludes 3, giving "Sleep" for 1 and "Sleep2" for 2.
		int value = Random.Range (1, 3);
		string Sleep = "Sleep";

		if (value != 1)
		{
			Sleep += value;
		}

		return Sleep;
	}

	private void GetBeddingItem()
	{
		currentBeddingItem = gameScene.GetRandomBeddingItem (dog);

		if (currentBeddingItem != null)
		{
			currentInteractionPoint = currentBeddingItem.GetFreeSleepPoint (dog);

			if (currentInteractionPoint != null && !currentInteractionPoint.IsPointBusy (dog)) {
				currentInteractionPoint.SetCandidates(dog);
				// Any sub-action still running, such as an earlier walk, is ended before the new
				// walk starts.
				if (subAction != null && !subAction.actionEnded)
				{
					subAction.ActionComplete(true);
				}
				dog.ForceWalk (currentInteractionPoint.GetInteractionPosition (), null, null);
				return;
			}
		}

		if (subAction != null && !subAction.actionEnded)
		{
			subAction.ActionComplete(true);
		}
		dog.StopMoving (() => {
			sleepActionName = GetRandomSleepAction();
			dog.PlayAction (dog.GetActionByName (sleepActionName), null);
		});
	}

	protected override void ActionCompleteReset ()
	{
		base.ActionCompleteReset ();
		if (currentInteractionPoint != null) {
			currentInteractionPoint.SetPointFree (dog);
		}
		currentBeddingItem = null;
		currentInteractionPoint = null;
	}

	protected override void ActionCompleteDefaultEnd ()
	{
		dog.ForceWalk (Util.GetRandomPosition (dog.agent.areaMask), null, null);
	}
}
