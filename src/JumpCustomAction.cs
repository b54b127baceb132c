/*
 * Base flow for jumping onto furniture, sleeping there and jumping down; subclasses supply the
 * furniture through GetItem, which returns null here so CanDo is false. GetInteractionItem claims
 * a free match target and walks to a spot beside it. SubActionEnded then chains JumpUp, a random
 * sleep animation, JumpDown and completion. Carving is banned while the dog is up and unbanned on
 * reset, which also frees the claimed point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

public class JumpCustomAction : AnimAction
{
    protected DecorInteractionPoint matchTarget;
    protected Animator animator;
    protected JumpableItem jumpableItem;
    protected string sleepActionName;

    public JumpCustomAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson) : base(dog, scene, name, layer, dogJson, dogCurJson){}

    public override bool CanDo(ActionParameters actionParameters = null)
    {
        var jmpItem = GetItem();
        return jmpItem != null && jmpItem.GetFreeMatchTarget(dog) != null;
    }

    public override void InitAction(ActionParameters actionParameters)
    {
        base.InitAction(actionParameters);
        GetInteractionItem();
    }

    public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        if(subAction is MoveAction){
            // If another dog took the point during the walk, a new item and target are looked up
            // instead of jumping.
            if(!matchTarget.IsPointBusy(dog))
            {
                matchTarget.SetPointBusy(dog, false);
                dog.PlayAction(dog.GetActionByType<JumpUpAction>(), new ActionParameters().Append(ActionParametersKeys.interactionPoint, matchTarget));
            }
            else
            {
                GetInteractionItem();            
            }
        }
        if (subAction is JumpUpAction) {
            JumpActionEnded();
        }
        // The sleep clip that ended is the one JumpActionEnded picked; the dog then jumps down
        // from the same target.
        if (subAction.actionName == sleepActionName) {
            dog.PlayAction(dog.GetActionByType<JumpDownAction>(), new ActionParameters().Append(ActionParametersKeys.interactionPoint, matchTarget));
        }
        if (subAction is JumpDownAction) {
            ActionComplete(false);
        }
    }
    protected override void ActionCompleteReset() {
        base.ActionCompleteReset();
        if (matchTarget != null) {
            matchTarget.SetPointFree(dog);
        }
        dog.UnBanCarving();
        jumpableItem = null;
        matchTarget = null;
    }
    protected override void ActionCompleteDefaultEnd() {
        dog.ForceWalk(Util.GetRandomPosition(dog.agent.areaMask));
    }

    public override void StartInterruption()
    {
        // Interrupting while jumping up or sleeping still goes through JumpDown; in other stages
        // the action just completes.
        if(subAction is JumpUpAction || subAction.actionName == sleepActionName){
            dog.PlayAction(dog.GetActionByType<JumpDownAction>(), new ActionParameters().Append(ActionParametersKeys.interactionPoint, matchTarget));
        } else {
            ActionComplete(false);
        }
    }

    protected string GetRandomSleepAction() {
        // Range(1, 3) gives 1 or 2: 1 keeps "Sleep", 2 gives "Sleep2".
        int index = UnityEngine.Random.Range(1, 3);
        string result = "Sleep";
        if(index != 1) {
            result += index;
        }
        return result;
    }

    public override void InteractablePointIsBusy()
    {
        base.InteractablePointIsBusy();
        GetInteractionItem();
    }

    protected virtual void JumpActionEnded() {
        sleepActionName = GetRandomSleepAction();
        // Carving stays banned until ActionCompleteReset calls UnBanCarving.
        dog.BanCarving();
        dog.PlayAction(dog.GetActionByName(sleepActionName));    
    }

    protected virtual JumpableItem GetItem() {
        return null;
    }
    protected void GetInteractionItem() {
        jumpableItem = GetItem();
        if (jumpableItem != null) {
            matchTarget = jumpableItem.GetFreeMatchTarget(dog);
            if (matchTarget != null && !matchTarget.IsPointBusy(dog)) {
                // The dog is set as candidate before walking, so IsPointBusy in SubActionEnded can
                // tell if someone else took it meanwhile.
                matchTarget.SetCandidates(dog);
                NavMeshHit hit;
                Vector3 startForWalk = matchTarget.GetJumpPosition(dog, 2f);
                // The approach spot must be within 0.3 of the navmesh; otherwise the action ends
                // instead of walking.
                if(NavMesh.SamplePosition(startForWalk, out hit, 0.3f, dog.agent.areaMask)){
                    if(subAction != null && !subAction.actionEnded){
                        subAction.ActionComplete(true);
                    }
                    dog.ForceWalk(startForWalk);
                } else {
                    ActionComplete(false, false);
                }
            } else {
                ActionComplete(false, false);
            }
        } else {
            ActionComplete(false, false);
        }
    }
}
