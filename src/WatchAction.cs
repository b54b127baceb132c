/*
 * Makes the dog go to a free watch point on a watchable item, turn toward the item and sit
 * watching it. CanDo and InitAction read the same optional parameters, isForce and actionType. A
 * forced watch searches harder for an item, turns it on, takes the point even if occupied, and may
 * move the dog directly. The steps run as sub-actions: a walk, then TurnStandAction, then Sit,
 * whose start focuses the head and, unless forced, starts the completion timer. Reset releases the
 * point and the head focus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using util;

public class WatchAction : AnimAction
{
	private WatchableItem currentWatchableItem;

	private DecorInteractionPoint currWatchPoint;

	private bool isForce;

	/// <summary>
	/// The item type to search for; each InitAction resets it to WatchableItem.
	/// </summary>
	private Type actionType;

	public WatchAction (DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson)
	{
	}

	public override bool CanDo (ActionParameters actionParameters = null)
	{
		bool force = false;
		Type type = typeof(WatchableItem);

		if (actionParameters != null) {
			Dictionary<ActionParametersKeys,object> paramMap = actionParameters.GetParameters ();
			if (paramMap.ContainsKey (ActionParametersKeys.isForce)) {
				force = Convert.ToBoolean (paramMap [ActionParametersKeys.isForce]);
			}

			if (paramMap.ContainsKey (ActionParametersKeys.actionType)) {
				type = (Type)paramMap [ActionParametersKeys.actionType];
			}
		}
		WatchableItem item = gameScene.GetRandomWatchableItemByType (type, dog, false, true);
		if (item != null) {
			DecorInteractionPoint point = item.GetFreeWatchPoint (dog, false);
			if (point != null) {
				// Unforced watches also require a nav path to within two dog radii of the point.
				if (!force) {
					return Util.CanReachPosition (dog.transform.position, dog.agent.areaMask, point.GetInteractionPosition (), dog.radius * 2);
				}
				return true;
			}
		}
		// Forced: any item found with the force flag is enough, even without a free point.
		if (force) {
			return gameScene.GetRandomWatchableItemByType (type, dog, force, true) != null;
		}
		return false;
	}

	public override void InitAction (ActionParameters actionParameters)
	{
		actionType = typeof(WatchableItem);
		if (actionParameters != null) {
			Dictionary<ActionParametersKeys,object> paramMap = actionParameters.GetParameters ();
			if (paramMap.ContainsKey (ActionParametersKeys.isForce)) {
				isForce = Convert.ToBoolean (paramMap [ActionParametersKeys.isForce]);
			}

			if (paramMap.ContainsKey (ActionParametersKeys.actionType)) {
				actionType = (Type)paramMap [ActionParametersKeys.actionType];
			}
		}
		base.InitAction (actionParameters);
	}

	public override void StartAction ()
	{
		base.StartAction ();
		InitWatchableItemAndWatchPoint ();
	}

	public override void SubActionStarted (GlobalAction subAction)
	{
		if (subAction.actionName == "Sit")
		{
			dog.locomotion.StartTargetFocus (currentWatchableItem.watchTarget);
			// Forced watches set no timer, so they last until something else ends them.
			if (!isForce)
			{
				curTime = UnityEngine.Random.Range (completeMinValue, completeMaxValue);
				timerComplete = () => {
					ActionComplete (false, true);
				};
			}
		}
	}

	public override void SubActionEnded (GlobalAction subAction, bool actionDone = true)
	{
		if (subAction is MoveAction) {
			if (!currWatchPoint.IsPointBusy (dog)) {
				if (isForce) {
					Teleport ();
				} else if (Vector3.Distance (dog.transform.position, currWatchPoint.GetInteractionPosition ()) < dog.radius * 2) {
					dog.PlayAction (dog.GetActionByType<TurnStandAction> (), new ActionParameters ().Append (ActionParametersKeys.targetPoint, currentWatchableItem.transform.position));
					currWatchPoint.SetPointBusy (dog, isForce);
				} else {
					ActionComplete (false, true);
				}
			} else {
				ActionComplete (false, true);
			}
		}
		// Each step starts the next: a finished turn leads to Sit, and the end of Sit releases the
		// head focus.
		if (subAction is TurnStandAction)
		{
			dog.PlayAction (dog.GetActionByName ("Sit"));
		}
		if (subAction.actionName == "Sit")
		{
			dog.locomotion.StopTargetFocus ();
		}
			
	}

	private void Teleport ()
	{
		NavMeshHit hit;

		float distance = Vector3.Distance (dog.transform.position, currWatchPoint.GetInteractionPosition ());

		// Far away (over four radii): snap to the nearest nav mesh position within 10 units of the
		// point.
		if (distance > dog.radius * 4)
		{
			NavMesh.SamplePosition (currWatchPoint.GetInteractionPosition (), out hit, 10, dog.agent.areaMask);
			dog.transform.position = hit.position;
		} else {
			RaycastHit rHit;
			// Between two and four radii, the dog moves only when the line from its head to the
			// watch target hits something other than the item; closer than that, it stays where it
			// is.
			if (distance > dog.radius * 2 && Physics.Raycast (dog.locomotion.focus.head.position, currentWatchableItem.GetWatchTarget () - dog.locomotion.focus.head.position, out rHit, Vector3.Distance (currentWatchableItem.GetWatchTarget (), dog.locomotion.focus.head.position)) && rHit.transform != currentWatchableItem.transform)
			{
				if (NavMesh.SamplePosition (currWatchPoint.GetInteractionPosition (), out hit, 10, dog.agent.areaMask))
				{
					dog.transform.position = hit.position;
				}
			}
		}

		dog.PlayAction (dog.GetActionByType<TurnStandAction> (), new ActionParameters ().Append (ActionParametersKeys.targetPoint, currentWatchableItem.transform.position));
		currWatchPoint.SetPointBusy (dog, isForce);
	}

	public override void InteractablePointIsBusy ()
	{
		base.InteractablePointIsBusy ();
		// Another free point on the same item is tried first; only when none remains is a new item
		// searched for.
		currWatchPoint = currentWatchableItem.GetFreeWatchPoint (dog, false);
		if (currWatchPoint != null)
		{
			currWatchPoint.SetCandidates (dog);
			if (subAction != null && !subAction.actionEnded) {
				subAction.ActionComplete (true);
			}

			dog.ForceWalk (currWatchPoint.GetInteractionPosition (), null, Teleport, null);
		}
		else
		{
			InitWatchableItemAndWatchPoint ();
		}
	}

	public bool TryToGetPointFromRandomItem (bool force = false, bool checkOn = true)
	{
		currentWatchableItem = gameScene.GetRandomWatchableItemByType (actionType, dog, force, checkOn);

		if (currentWatchableItem != null)
		{
			currWatchPoint = currentWatchableItem.GetFreeWatchPoint (dog, force);

			if (currWatchPoint != null)
			{
				// Forced: the item is switched on and the point is freed and claimed at once;
				// otherwise the dog only registers as a candidate and claims the point on arrival.
				if (isForce)
				{
					InitIfIsForce ();
				} else {
					currWatchPoint.SetCandidates (dog);
				}
				if (subAction != null && !subAction.actionEnded) {
					subAction.ActionComplete (true);
				}
					
				// Teleport is handed to the walk as a callback; it is the same routine
				// SubActionEnded uses for forced arrivals.
				dog.ForceWalk (currWatchPoint.GetInteractionPosition (), null, Teleport, null);
				return true;
			}
		}
		return false;
	}

	private void InitWatchableItemAndWatchPoint()
	{
		if (!TryToGetPointFromRandomItem ())
		{
			if (isForce)
			{
				// Forced fallbacks, in order: the search with checkOn false, then with force true;
				// only if both fail does the action end.
				if (!TryToGetPointFromRandomItem (false, false) && !TryToGetPointFromRandomItem (true, true))
				{
					ActionComplete (false, true);
					Debug.LogError ("there is no watchable in scene");
				}
			}
			else
			{
				ActionComplete (false, true);
				Debug.LogError ("there is no watchable in scene");
			}
		}
	}

	private void InitIfIsForce ()
	{
		if (!currentWatchableItem.IsWatchableItemOn ())
			currentWatchableItem.TurnWatchableItemOn ();

		currWatchPoint.ForcePointFree ();
		currWatchPoint.SetPointBusy (dog, isForce);

	}

	public override void AIEnabledSetPosAndRotation ()
	{
		dog.transform.position = currWatchPoint.GetInteractionPosition ();
		// The look target is set to the dog's own height, so the dog rotates only around the
		// vertical axis.
		dog.transform.LookAt (new Vector3 (currentWatchableItem.transform.position.x, dog.transform.position.y, currentWatchableItem.transform.position.z));
	}

	public override void AnimStarted ()
	{
		if (subAction != null) {
			subAction.ActionComplete (false, true);
		}
		dog.PlayAction (dog.GetActionByName ("Sit"));
	}

	public override bool EndActionOnDisable ()
	{
		// Returns false for forced watches, so they are not ended on disable.
		return !isForce;
	}

	protected override void ActionCompleteReset ()
	{
		base.ActionCompleteReset ();
		if (currWatchPoint != null) {
			currWatchPoint.SetPointFree (dog);
		}
		isForce = false;
		currWatchPoint = null;
		currentWatchableItem = null;
		dog.locomotion.StopTargetFocus ();

	}

	protected override void ActionCompleteDefaultEnd ()
	{
		dog.ForceWalk (Util.GetRandomPosition (dog.agent.areaMask), null, null);
	}
}
