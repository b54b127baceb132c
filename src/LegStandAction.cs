/*
 * Plays a standing animation at the scene's birth position, facing the nest's yaw plus 135
 * degrees. It also starts a bark on the head layer and makes the dog focus on the main camera.
 * StartAction sets up the transition and completion rules itself. When a newborn dog exists,
 * completing removes shine particles and starts the scene's exit-and-close coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegStandAction : DefaultAction
{
    public LegStandAction(DogAI dogAI, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
		: base(dogAI, scene, name, layer, dogJson, dogCurJson) {}

    public override bool HasStartPosition()
    {
        return true;
    }

    public override Vector3 GetStartPosition() {
        return gameScene.bornPos;
    }

    public override bool HasStartRotation() {
        return true;
    }

    public override Quaternion GetStartRotation() {
        // Only yaw is set, e.g. a nest at 90 degrees gives the dog 225 degrees.
        return Quaternion.Euler(new Vector3(0f, manager.QuestsBreedManager.GetInstance().nest.transform.rotation.eulerAngles.y + 135, 0f));
    }

    public override void StartAction() {
		// Sets the started and transition flags directly, then plays the transitions from the
		// current animation.
		actionStarted = true;
        inTransition = true;
        IList<string> transitionTo = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
        dog.locomotion.PlayTransitions(transitionTo, layerIndex, delegate {
            inTransition = false;
            if (onInterrupt != null) {
                StartInterruption();
                return;
            }
            // Clip type ends on a timer with a random duration between the min and max values.
            // Loop type picks a random loop count, whose int maximum is exclusive, e.g. 2 and 4
            // give 2 or 3.
            if (actionCompleteType == ActionCompleteType.Clip) {
                curTime = UnityEngine.Random.Range(completeMinValue, completeMaxValue);
                timerComplete = delegate {
                    ActionComplete(false);
                };
            } else if (actionCompleteType == ActionCompleteType.Loop) {
                randomLoopCount = UnityEngine.Random.Range((int)completeMinValue, (int)completeMaxValue);
            }
            dog.locomotion.Do(actionName, layerIndex, isFocusActive, isHeadActive, false, isTailActive, 0, tailMinValue);
            dog.PlayAction(dog.GetActionByName("Bark", dog.locomotion.head_layer));
            Debug.Log("startFocus");
            dog.locomotion.StartTargetFocus(Camera.main.transform);
        });
        dog.curAnimAction[layerIndex] = this;       
	}

    protected override void ActionCompleteReset() {
        // The newborn cleanup runs before the base reset.
        if (gameScene.newBornDog != null) {
            manager.ParticlesManager.GetInstance().RemoveParticles(manager.ParticlesManager.SHINE_PARTICLES);
            gameScene.StartCoroutine(gameScene.ExitModeAndClose());
        }
        base.ActionCompleteReset();
    }

    protected override void ActionCompleteDefaultEnd() {
        dog.ForceWalk(util.Util.GetRandomPosition(dog.agent.areaMask));
    }

}
