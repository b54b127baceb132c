/*
 * Takes the dog off furniture. It turns toward a navmesh landing spot beside the interaction
 * point, then plays the jump-down clip. During the clip, Animator target matching moves the dog to
 * that spot while its shadow fades out and back in. InitAction reads the point from the
 * parameters, StartAction computes the landing spot, SubActionEnded starts the clip after the
 * turn, and ClipEnded completes. A variant clip with 1 appended to the name is used when the point
 * is low compared to the dog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

public class JumpDownAction : AnimAction
{    
    private DecorInteractionPoint matchTarget;
    private Vector3 landingPosition;
    private Animator animator;
    private Material shadowMaterial;

    public JumpDownAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson)
    {

    }

    public override void InitAction(ActionParameters actionParameters)
    {
        if (actionParameters != null) {
            Dictionary<ActionParametersKeys, System.Object> parameters = actionParameters.GetParameters();
            if (parameters.ContainsKey(ActionParametersKeys.interactionPoint)) {
                matchTarget = (DecorInteractionPoint)parameters[ActionParametersKeys.interactionPoint];
            }
        }
        base.InitAction(actionParameters);
        NavMeshHit hit;
        // If no navmesh is within 0.3 of the landing spot, the dog is placed via a search within
        // 10 and the action ends without animating.
        Vector3 positionToSample = matchTarget.GetJumpPosition(dog, 2.8f);
        if (!NavMesh.SamplePosition(positionToSample, out hit, 0.3f, dog.agent.areaMask)) {
            NavMesh.SamplePosition(positionToSample, out hit, 10f, dog.agent.areaMask);
            dog.transform.position = hit.position;
            ActionComplete(false);
            return;
        }
    }

    public override void StartAction()
    {
        base.StartAction();
        landingPosition = GetLandPosition();
        // The turn target keeps the dog's own Y, so the turn is horizontal only.
        dog.PlayAction(dog.GetActionByType<TurnStandAction>(), new ActionParameters().Append(ActionParametersKeys.targetPoint, new Vector3(landingPosition.x, dog.transform.position.y, landingPosition.z)));
    }

    public override void SubActionEnded(GlobalAction globalAction, bool actionDone = true)
    {
        if(subAction is TurnStandAction) {
            // inTransition stays true until the transition callback runs; a pending interrupt is
            // handled there.
            inTransition = true;
            IList<string> transitionTo = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
            dog.locomotion.PlayTransitions(transitionTo, layerIndex, delegate {
                inTransition = false;
                if (onInterrupt != null) {
                    StartInterruption();
                    return;
                }
                // The shadow child's material is faded by MatchTarget.
                foreach(Transform child in dog.transform) {
                    if(child.name == "shadow") {
                        shadowMaterial = child.GetComponent<MeshRenderer>().material;
                    }
                }
                string finalAnimActionName = actionName;
                animator = dog.GetComponent<Animator>();
                dog.StartCoroutine(MatchTarget());
                // Example: agent height 0.5 and scale Y 1 give a threshold of 0.75; an interaction
                // point below Y 0.75 picks the clip named actionName + 1.
                if(dog.agent.height * dog.transform.localScale.y * 1.5f > matchTarget.GetInteractionPosition().y) {
                    finalAnimActionName = actionName + 1;
                }
                dog.locomotion.Do(finalAnimActionName, layerIndex, false, false, false, false);
            });
            // Set as the layer's current animation action right away, before the transition
            // callback runs.
            dog.curAnimAction[layerIndex] = this;
        }
    }
    public override void ClipEnded() {
        ActionComplete(false);
    }

    /// <summary>
    /// Empty: once started, the jump down is not cut short by interruptions.
    /// </summary>
    public override void StartInterruption() {}

    private Vector3 GetLandPosition() {
        NavMeshHit hit;
        // Same sample and radius as the check in InitAction, which ends the action when it fails.
        NavMesh.SamplePosition(matchTarget.GetJumpPosition(dog, 2.8f), out hit, 0.3f, dog.agent.areaMask);
        return hit.position;
    }

    private IEnumerator MatchTarget ()
    {
        // Waits until locomotion reports one of the jump-down states before reading the match
        // window.
        while (!dog.locomotion.isJumpingDown && !dog.locomotion.isJumpingDown1){
            yield return null;
        }
        // The shadow's starting alpha is kept so the fade-in restores it.
        float alpha = shadowMaterial.color.a;
        float matchStart = animator.GetFloat("MatchStart");
        float matchEnd = animator.GetFloat("MatchEnd");    
        
        while(dog.locomotion.isJumpingDown || dog.locomotion.isJumpingDown1 ) {

            float normalTime = dog.locomotion.bodyCurStateInfo.normalizedTime;
            
            // Before matchStart the shadow fades from its alpha to 0, e.g. matchStart 0.2 at time
            // 0.1 gives half alpha.
            if (normalTime < matchStart) {
                normalTime = dog.locomotion.bodyCurStateInfo.normalizedTime/matchStart;
                shadowMaterial.color = new Color(shadowMaterial.color.r, shadowMaterial.color.g, shadowMaterial.color.b, Mathf.Lerp(alpha, 0f, normalTime));
            }

            // After matchEnd it fades back, e.g. matchEnd 0.8 at time 0.9 gives (0.1/0.2) = half
            // alpha.
            if (normalTime > matchEnd) {
                normalTime = (dog.locomotion.bodyCurStateInfo.normalizedTime - matchEnd)/(1f - matchEnd);
                shadowMaterial.color = new Color(shadowMaterial.color.r, shadowMaterial.color.g, shadowMaterial.color.b, Mathf.Lerp(0f, alpha, normalTime));
            }

            // Position weight is full and rotation weight 0, so only the left hand's position is
            // pulled to the landing spot raised by footOffset.
            animator.MatchTarget(new Vector3(landingPosition.x, landingPosition.y + dog.footOffset, landingPosition.z), dog.transform.rotation, AvatarTarget.LeftHand, new MatchTargetWeightMask(Vector3.one, 0), matchStart, matchEnd);
            yield return null;
        }
    }
}
