/*
 * Jumps the dog onto an interaction point. It turns toward the point, plays the jump-up clip and
 * uses Animator target matching to bring the right hand to the point's position and rotation. The
 * shadow fades out before the match window and back in after it. The point comes from the
 * interactionPoint parameter; without one StartAction starts no turn. ClipEnded completes the
 * action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpUpAction : AnimAction
{   
    private DecorInteractionPoint matchTarget;
    private Vector3 matchTargetPosition;
    private Animator animator;
    private Material shadowMaterial;

    public JumpUpAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson)
    {

    }

    public override void InitAction(ActionParameters actionParameters)
    {
        // Cached here because ActionCompleteReset calls InterruptMatchTarget on it.
        animator = dog.GetComponent<Animator>();
        if (actionParameters != null) {
            Dictionary<ActionParametersKeys, System.Object> parameters = actionParameters.GetParameters();
            if (parameters.ContainsKey(ActionParametersKeys.interactionPoint)) {
                matchTarget = (DecorInteractionPoint)parameters[ActionParametersKeys.interactionPoint];
            }
        }
        base.InitAction(actionParameters);
    }

    public override void StartAction()
    {
        base.StartAction();
        if (matchTarget != null)
        {
            Vector3 tagretPosition = matchTarget.GetInteractionPosition();
            // The turn target keeps the dog's own Y, so the dog only turns horizontally toward the
            // point.
            dog.PlayAction(dog.GetActionByType<TurnStandAction>(), new ActionParameters().Append(ActionParametersKeys.targetPoint, new Vector3(tagretPosition.x, dog.transform.position.y, tagretPosition.z)));
        }
    }

    public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        if(subAction is TurnStandAction) {
            // inTransition stays true until the callback runs; a pending interrupt is handled
            // there instead of jumping.
            inTransition = true;
            IList<string> transitionTo = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
            dog.locomotion.PlayTransitions(transitionTo, layerIndex, delegate {
                inTransition = false;
                if (onInterrupt != null) {
                    StartInterruption();
                    return;
                }
                foreach(Transform child in dog.transform) {
                    if(child.name == "shadow") {
                        shadowMaterial = child.GetComponent<MeshRenderer>().material;
                    }
                }
                // The target position is read once when the clip starts and reused on every frame
                // of the match.
                matchTargetPosition = matchTarget.GetInteractionPosition();
                dog.StartCoroutine(MatchTarget());
                dog.locomotion.Do(actionName, layerIndex, false, false, false, false);
            });
            dog.curAnimAction[layerIndex] = this;
        }
    }

    protected override void ActionCompleteReset() {
        dog.StopCoroutine(MatchTarget());
        // Passing false stops matching without snapping the dog onto the target.
        animator.InterruptMatchTarget(false);
    }

    public override void ClipEnded() {
        ActionComplete(false);
    }

    /// <summary>
    /// Empty: once started, the jump is not cut short by interruptions.
    /// </summary>
    public override void StartInterruption() {}

    private IEnumerator MatchTarget () {
        // Waits until locomotion reports the jump-up state before reading the match window from
        // the animator.
        while (!dog.locomotion.isJumpingUp){
            yield return null;
        }

        float alpha = shadowMaterial.color.a;
        float matchStart = animator.GetFloat("MatchStart");
        float matchEnd = animator.GetFloat("MatchEnd");

        while(dog.locomotion.isJumpingUp ) {

            float normalTime = dog.locomotion.bodyCurStateInfo.normalizedTime;

            // Example: matchStart 0.25 at normalized time 0.125 gives half the starting alpha.
            if (normalTime < matchStart) {
                normalTime = dog.locomotion.bodyCurStateInfo.normalizedTime/matchStart;
                shadowMaterial.color = new Color(shadowMaterial.color.r, shadowMaterial.color.g, shadowMaterial.color.b, Mathf.Lerp(alpha, 0f, normalTime));
            }

            // Example: matchEnd 0.6 at time 0.8 gives 0.2/0.4, so half alpha restored.
            if (normalTime > matchEnd) {
                normalTime = (dog.locomotion.bodyCurStateInfo.normalizedTime - matchEnd)/(1f - matchEnd);
                shadowMaterial.color = new Color(shadowMaterial.color.r, shadowMaterial.color.g, shadowMaterial.color.b, Mathf.Lerp(0f, alpha, normalTime));
            }

            // Full position weight and zero rotation weight pull the right hand onto the point
            // raised by footOffset.
            animator.MatchTarget(new Vector3(matchTargetPosition.x, matchTargetPosition.y + dog.footOffset, matchTargetPosition.z), matchTarget.GetInteractionRotation(), AvatarTarget.RightHand, new MatchTargetWeightMask(Vector3.one, 0), matchStart, matchEnd);            
            yield return null;
        }
    }
}
