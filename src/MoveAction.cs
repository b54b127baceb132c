/*
 * Walks the dog on the navmesh, either to a target from the targetPoint parameter (a forced walk
 * at trot) or wandering with walk or trot chosen by weight and re-chosen every 6 to 12 seconds.
 * InitAction stores the target and callbacks on the dog. StartAction waits for the animation
 * transition, sets the gait and calls PrepareMove, which starts the agent, two frames later if it
 * was off. The dog's callbacks then drive the action: TargetPositionReached counts loops,
 * WalkComplete finishes, CannotMove redirects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveAction : AnimAction
{
    public static readonly float randomMoveMinTime = 6f;
    public static readonly float randomMoveMaxTime = 12f;
    /// <summary>
    /// Extra weight for the gait that matches the dog's moveSpeed.
    /// </summary>
    public static readonly float speedPriorCoef = 5f;
    /// <summary>
    /// Extra trot weight for dogs whose age is not adult.
    /// </summary>
    public static readonly float agePriorCoef = 5f;

    public const string slowMove = "slow";
    public const string fastMove = "fast";

    public bool forceWalk;

    /// <summary>
    /// Seconds until the gait is chosen again; 0 turns the countdown off in Update.
    /// </summary>
    private float randomMoveTime;
    private float walkCoef;
    private float trotCoef;
    /// <summary>
    /// Update calls left before StartMoving; set to 2 when the agent was off.
    /// </summary>
    private int movingFrameCount; 
        
    public Vector3 targetPosition;


    public System.Action delegate_targetPositionReached;

    public System.Action delegate_walkComplete;
		
	public System.Action delegate_cannotMove;

	public int areaMask;

	public NavMeshAgent agent;

	public Locomotion locomotion;

	public NavMeshObstacle agentObstacle;

    private float walkPrior = 100f;
    private float trotPrior = 100f;

	public MoveAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson) {

		agent = dog.agent;
		areaMask = agent.areaMask;
		locomotion = dog.locomotion;
        agentObstacle = dog.agentObstacle;
        // Only one coefficient is set; the other stays 0, which SetRandomMove treats as 1.
        switch (dog.dogData.moveSpeed)
        {
            case slowMove:
                walkCoef = speedPriorCoef;
                break;
            case fastMove:
                trotCoef = speedPriorCoef;
                break;
        }
    }

    public override void InitAction(ActionParameters paramsForIniting)
    {
        if (paramsForIniting != null)
        {
            Dictionary<ActionParametersKeys, System.Object> parameters = paramsForIniting.GetParameters();
            if (parameters.ContainsKey(ActionParametersKeys.targetPoint))
            {
                System.Object o = parameters[ActionParametersKeys.targetPoint];
                // Only a Vector3 value turns the action into a forced walk.
                if (o is Vector3)
                {
                    forceWalk = true;
                    targetPosition = (Vector3)o;

                    Action action;
					if(parameters.ContainsKey(ActionParametersKeys.completeAction)){
                        action = (Action)parameters[ActionParametersKeys.completeAction];

                        // A null callback falls back to WalkComplete; a missing key leaves the
                        // field as it was.
                        delegate_walkComplete = action == null ? WalkComplete : action;
					}
					if(parameters.ContainsKey(ActionParametersKeys.failAction)){
						action = (Action)parameters[ActionParametersKeys.failAction];
						
                        delegate_cannotMove = action == null ? CannotMove : action;
					}
                    if (parameters.ContainsKey(ActionParametersKeys.targetReachedAction))
                    {
                        action = (Action)parameters[ActionParametersKeys.targetReachedAction];

                        delegate_targetPositionReached = action;
                    }
					// All three callbacks go to the dog, including ones still null when their keys
					// were missing.
					dog.SetMoveParams(targetPosition, delegate_walkComplete, delegate_cannotMove, delegate_targetPositionReached);
                }
            }
        }
        base.InitAction(paramsForIniting);
    }

    public override void StartAction()
    {
		base.StartAction();
		
        inTransition = true;

		IList<string> transitionTo = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
		locomotion.PlayTransitions(transitionTo, layerIndex, delegate {
            inTransition = false;
            // An interrupt that arrived during the transition ends the action before moving.
            if (onInterrupt != null) {
                ActionComplete(false);
                return;
            }
            StartActionAnim ();
            
            if (forceWalk) {
                // A forced walk has one target, so the first TargetPositionReached does not
                // restart.
                randomLoopCount = 1;
                locomotion.SetTrot();
                PrepareMove();
            } else {

                float minValue = completeMinValue;
                float maxValue = completeMaxValue;

                if (overrideMinMaxValues)
                {
                    minValue = overrideMinValue;
                    maxValue = overrideMaxValue;
                }

				// Int Range excludes the maximum, e.g. 3 and 6 give 3 to 5 loops; if either bound
				// is not positive, randomLoopCount is left as it was.
				if (minValue > 0f && maxValue > 0f) {
                    randomLoopCount = UnityEngine.Random.Range((int)minValue, (int)maxValue);
                }
                dog.SetDefaultMoveParams(WalkComplete, CannotMove, TargetPositionReached);
                SetRandomMove();
				PrepareMove();
			}
		});
        dog.curAnimAction[layerIndex] = this;       
	}
    public void SetRandomMove() {
        float walkCoef = this.walkCoef;
        float trotCoef = this.trotCoef;
        if (dog.dogData.age != data.BirdData.adult) {
            trotCoef += agePriorCoef;
        }
        if (walkCoef == 0f) { walkCoef = 1f; }
        if (trotCoef == 0f) { trotCoef = 1f; }

        // Example: slow adult gives walk 500 and trot 100, so walk about 5 in 6; slow non-adult
        // gives 500 against 500; fast adult gives 100 against 500.
        float walkWeight = walkPrior * walkCoef;
        float trotWeight = trotPrior * trotCoef;
        float mult = walkWeight + trotWeight;
        float p = UnityEngine.Random.Range(0, mult);
        if (p < walkWeight) {
            locomotion.SetWalk();
        } else {
            locomotion.SetTrot();
        }
        randomMoveTime = UnityEngine.Random.Range(randomMoveMinTime, randomMoveMaxTime);
    }

    public void PrepareMove() {
		// The obstacle is turned off before the agent moves. If the agent is off, animation pauses
		// and the counter starts the move two Update calls later.
		agentObstacle.enabled = false;
        if (agent.enabled)
        {
		    StartMoving();
        } else {
			locomotion.PauseAnim();
            movingFrameCount = 2;
		}
	}
    public void StartMoving(){
        locomotion.PlayAnim();
        agent.enabled = true;
        dog.Move(true);
    }

    public override void Update()
    {
        base.Update();
        if (movingFrameCount > 0) {
            movingFrameCount--;
            if (movingFrameCount == 0) {
                StartMoving();
            }
        }
        if (randomMoveTime > 0f) {
            randomMoveTime -= Time.deltaTime;
            if (randomMoveTime <= 0f) {
                SetRandomMove();
            }
        }
    }

    public bool IsMoving()
    {
        return dog.IsMoving();
    }

    public void TargetPositionReached() {
        // Pre-increment: with randomLoopCount 3, the first and second reaches set new default
        // targets and the third does not.
        if (++curLoopCount != randomLoopCount) {
            dog.SetDefaultMoveParams(WalkComplete, CannotMove, TargetPositionReached);
            PrepareMove();
        }
    }
    public void WalkComplete() {
        ActionComplete(false);
    }
    public void CannotMove()
    {
        // Ends the dog's current global action, which may be a parent of this one, and sends the
        // dog to a random spot.
        dog.GetCurGlobalAction().ActionComplete(true);
        dog.ForceWalk(util.Util.GetRandomPosition(areaMask));
    }

    public override void OnDisable()
    {
        base.OnDisable();
        dog.Move(false);
    }

    public override bool CanInterrupt(Interruption interruption)
    {
        return interruption is BreedInterruption || !forceWalk;
    }

    public override void StartInterruption()
    {
        // During a transition the interrupt is left to the transition callback, which ends the
        // action then.
        if(!inTransition) {
            ActionComplete(false);
        }
    }
    protected override void ActionCompleteReset() {
        base.ActionCompleteReset();
        // Clears the stored callbacks and forced flag so a later start wanders unless given a new
        // target.
        dog.ResetMoveParams();
        forceWalk = false;
        randomMoveTime = 0f;
	}
	
    protected override void ActionCompleteDefaultEnd() {
        dog.PlayAction(dog.GetActionByType<TurnStandAction>());
    }
}
