/*
 * Moves a dog to a sit point, seats it there and later marks it as breeding. InitAction chooses
 * the sit point: a Transform passed as targetTransform, or else the quest nest. StartAction starts
 * a forced walk there and shrinks the NavMesh agent radius, saving the old value in oldRadius.
 * When the move sub-action ends, or the walk calls back CantMove, the dog is placed on the NavMesh
 * near the point, plays Sit and notifies the nest. StartBreed sets the breeding flag and restores
 * the radius. On completion the dog walks away from the nest, and the breeding flag and rest timer
 * are reset unless cannotMove is set.
 */
using UnityEngine;
using System.Collections.Generic;
using util;
using data;
using manager;

public class BreedInterruption : Interruption
{
	public static readonly float newRadius = 0.01f;
	public static readonly string sitAnimName = "Sit";
	
	public Nest nest;
	public float oldRadius;
	
	public bool cannotMove = false; 
	
	public Transform sitPointTransform;

    public BreedInterruption(
        DogAI dog,
        GameScene scene,
        string name,
        int layer)
        : base(
            dog,
            scene,
            name,
            layer)
    {

    }

	public override void InitAction(ActionParameters paramsForIniting)
    {
		// The nest is fetched lazily, so every fallback below can rely on nest being set.
		if(nest == null)
		{
			nest = QuestsBreedManager.GetInstance().nest;
		}
		
		if(paramsForIniting != null)
		{
			Dictionary<ActionParametersKeys, object> parameters = paramsForIniting.GetParameters();
			if(parameters.ContainsKey(ActionParametersKeys.targetTransform))
			{
				object targetTransformObj = parameters[ActionParametersKeys.targetTransform];
				if(targetTransformObj is Transform)
				{
					sitPointTransform = (Transform) targetTransformObj;
				}
				else
				{
					// Anything other than a Transform under targetTransform falls back to the
					// nest, as does a missing key or null parameters.
					sitPointTransform = nest.transform;
				}
			}
			else
			{
				sitPointTransform = nest.transform;			
			}
		}
		else
		{
			sitPointTransform = nest.transform;
		}

		base.InitAction(paramsForIniting);
    }

	public override void StartAction()
    {
		base.StartAction();
		
		Vector3 posToMove = sitPointTransform.position;
		// The target is flattened to y = 0 here and in both arrival paths, so they all aim at the
		// same ground point.
		posToMove.y = 0;
        dog.ForceWalk(posToMove, null, CantMove, null);
		
		// The normal radius is kept so StartBreed can put it back.
		oldRadius = dog.agent.radius;
		dog.agent.radius = newRadius;
    }
	
	public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        if (subAction is MoveAction)
        {
			Vector3 posToMove = sitPointTransform.position;
			posToMove.y = 0;
			
			// The dog is only moved if it stopped farther than its own radius from the point. For
			// example, with a radius of 0.5 and a distance of 0.8 it is moved to the nearest
			// NavMesh point within 10 units.
			if(Vector3.Distance(dog.transform.position, posToMove) > dog.radius)
			{
				NavMeshHit oldHit;
				NavMesh.SamplePosition(posToMove, out oldHit, 10, dog.agent.areaMask);
				dog.transform.position = oldHit.position;			
			}
			
			dog.PlayAction(dog.GetActionByName(sitAnimName, -1), null);
			nest.InNest();
        }
    }
	
	public void CantMove()
	{
		Vector3 posToMove = sitPointTransform.position;
		posToMove.y = 0;
		
		NavMeshHit oldHit;
		// Unlike the sub-action path, this always moves the dog onto the NavMesh, whatever its
		// distance.
		NavMesh.SamplePosition(posToMove, out oldHit, 10, dog.agent.areaMask);
		dog.transform.position = oldHit.position;			
		
		dog.PlayAction(dog.GetActionByName(sitAnimName, -1), null);
		nest.InNest();
	}
    
    public void StartBreed() {

        // Clears this layer's animation action so the Sit clip is no longer held as current.
        dog.curAnimAction[layerIndex] = null;
		
		dog.dogData.isBreeding = true;
		
		dog.agent.radius = oldRadius;
    }
	
	public override bool EndActionOnDisable()
	{
		// Only the sub-action is completed. Returning false keeps this interruption running when
		// it is disabled.
		if(subAction != null && subAction.EndActionOnDisable())
		{
			subAction.ActionComplete(true, true);
		}
		
		return false;
	}
		
	public override bool CanDo (ActionParameters actionParameters = null)
	{
		return true;
	}
	
	public override void ActionComplete (bool stopAction = false, bool actionDone = true)
	{
		base.ActionComplete (stopAction, actionDone);
		
		// The flag is cleared only after base completion, so any logic run by the base call still
		// sees this run's value.
		cannotMove = false;
	}
	
	protected override void ActionCompleteDefaultEnd ()
	{
		if(!cannotMove)
		{
			dog.dogData.isBreeding = false;
			// Restarts the rest countdown at the full rest period.
			dog.dogData.breedRestTime = dog.dogData.breedRestPeriod;
		}
		dog.ForceWalk(QuestsBreedManager.GetInstance().nest.transform.position, dog.GetRandomRotation(), Util.GetRandomPosition(dog.agent.areaMask));
		dog.gameObject.SetActive(true);
	}
}
