/*
 * Chooses how the dog goes to sleep. It tries jumping onto a bed or a sofa in random order and
 * falls back to SleepCustomAction when neither can run. A sub-action that ends unfinished triggers
 * a fresh choice; one that ends done completes this action.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using util;

public class SleepManagerAction : AnimAction
{
	private BeddingItem currentBeddingItem;

	private DecorInteractionPoint currentInteractionPoint;

	private  string sleepActionName;

	public SleepManagerAction (DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson)
	{
	}

	public override void InitAction(ActionParameters actionParameters)
	{

		base.InitAction (actionParameters);

	}

	public List<GlobalAction> GetJumpableActionList()
	{
		return new List<GlobalAction> {
			dog.GetActionByType<JumpOnBedAction> (),
			dog.GetActionByType<JumpOnSofaAction>()
		};
	}
		
	public override void StartAction()
	{
		base.StartAction ();
		GetSleepAction ();
	}


	public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
	{
		// A fresh choice may pick the same jump again if it can still run.
		if (!actionDone)
		{
			GetSleepAction ();
		}
		else
		{
			ActionComplete(false, true);
		}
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
		// Default ending: walk to a random position within the agent's area mask.
		dog.ForceWalk (Util.GetRandomPosition (dog.agent.areaMask), null, null);
	}

	private void GetSleepAction()
	{
		List<GlobalAction> jumApblList = GetJumpableActionList ();

		// Each failed candidate is removed, so the loop checks at most two actions.
		while (jumApblList.Count > 0)
		{
			GlobalAction action = jumApblList [UnityEngine.Random.Range (0, jumApblList.Count)];

			if (action.CanDo ())
			{
				dog.PlayAction (action);
				return;
			}
			else
			{
				jumApblList.Remove (action);
			}
		}

		dog.PlayAction (dog.GetActionByType<SleepCustomAction> ());
	}


	public override void InteractablePointIsBusy()
	{
		base.InteractablePointIsBusy ();
	}
}
