/*
 * Plays a dog animation action once the dog has stopped moving and any transition clips have
 * played, then ends it by timer or by loop count. A pending interruption is checked at each stage:
 * before the transitions, after them, and when clips end. An interruption either ends the action
 * at once or blends to the parent category's default animation over interruptionTweenTime. In the
 * blend case the action completes when AnimAction's timer expires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefaultAction : AnimAction
{
    public DefaultAction(DogAI dogAI, GameScene scene,string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dogAI,scene,name,layer,dogJson,dogCurJson){}

    public static readonly float interruptionTweenTime = 0.2f;

    public override void StartAction() {
        base.StartAction();
        if (dog.IsMoving()) {
            dog.StopMoving(()=> {
                StartAfterStoping();
            });
        } else {
            StartAfterStoping();
        }
    }

    private void StartAfterStoping()
    {
        if (onInterrupt != null)
        {
            StartInterruption();
        }
        else
        {
            // While inTransition is set, StartInterruption does nothing; the transition callback
            // checks onInterrupt again after clearing it.
            inTransition = true;
            dog.SetStaticObject();
            IList<string> transitionNames = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
            dog.locomotion.PlayTransitions(transitionNames, layerIndex, delegate
            {
                inTransition = false;
                if (onInterrupt != null)
                {

                    StartInterruption();
                }
                else
                {
                    StartActionAnim();
                    float minValue = completeMinValue;
                    float maxValue = completeMaxValue;

                    if (overrideMinMaxValues)
                    {
                        minValue = overrideMinValue;
                        maxValue = overrideMaxValue;
                    }

                    // Non-positive bounds, such as -1 overrides, skip both the timer and the loop
                    // count, so the action does not end itself.
                    if (minValue > 0 && maxValue > 0)
                    {
                        if (actionCompleteType == ActionCompleteType.Timer)
                        {
                            curTime = Random.Range(minValue, maxValue);
                            timerComplete = () =>
                            {
                                ActionComplete(false, true);
                            };
                        }
                        else if (actionCompleteType == ActionCompleteType.Loop)
                        {
                            // Integer Range excludes its upper bound, hence the +1: bounds 2 and 4
                            // give 2, 3 or 4 loops.
                            randomLoopCount = UnityEngine.Random.Range((int)minValue, (int)maxValue + 1);
                        }
                    }
                    dog.locomotion.Do(actionName, layerIndex, isFocusActive, isHeadActive, true, isTailActive, 0, tailMinValue, 1);
                }
            });
            dog.curAnimAction[this.layerIndex] = this;
        }
    }

    public override void StartInterruption() {
        if (!inTransition) {
            // Requires parentAction to be set, which ActionCategory's constructor does for each of
            // its children.
            AnimAction parentsDefaultAction = parentAction.defaultAction;
            if (parentsDefaultAction == null || parentsDefaultAction == this) { // 当前的action是最父亲节点，且没有进入动画
                ActionComplete(false, true);
            } else {
                dog.locomotion.Do(parentsDefaultAction.actionName, this.layerIndex, false, false, false, false, interruptionTweenTime, 0, 1f);
                // Completion comes from AnimAction.Update counting curTime down over the same 0.2
                // seconds as the blend.
                curTime = interruptionTweenTime;
                timerComplete = () => {
                    ActionComplete(false, true);
                };
            }
        }
    }

    public override void ClipEnded () {
		// Once an interruption is pending, loop counting stops and the interruption path decides
		// when the action ends.
		if (onInterrupt != null)
		{
			return;
		}
			
		if (actionCompleteType == ActionCompleteType.Loop)
		{
			if (++curLoopCount == randomLoopCount)
				ActionComplete (false, true);
		}
	}
}
