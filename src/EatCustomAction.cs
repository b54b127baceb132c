/*
 * Walks the dog to a feeder, puts it at a free eating spot, turns it toward the feeder and plays
 * the "Eat" animation while moving food into the dog's hunger each frame. StartAction picks a
 * feeder and a free point and starts the walk. SubActionEnded then chains the move, turn and eat
 * sub-actions in that order. Update eats until hunger reaches maxValue or the feeder runs short.
 * If the feeder holds too little on arrival, a timer blocks CanDo for a few seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using item;
using util;

public class EatCustomAction : AnimAction
{
    public FeederItem feeder;
    public FeederItem.EatPoint eatPoint;
    /// <summary>
    /// Set by CanNotEat and cleared when eatResetTimer completes; while true CanDo returns false.
    /// </summary>
    public bool isBlocked;
    public Timer eatResetTimer;

    public static readonly string eatActionName = "Eat";
    /// <summary>
    /// Seconds the action stays blocked after the dog reaches a feeder holding less than its
    /// eatValue.
    /// </summary>
    public static readonly float eatResetTime = 5f;
    /// <summary>
    /// Seconds to fill hunger from 0 to maxValue; Update eats maxValue/eatTime per second, e.g.
    /// maxValue 100 gives 25 per second.
    /// </summary>
    public static readonly float eatTime = 4f;

    public EatCustomAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson) {}

    public override void StartAction()
    {
        base.StartAction();
        feeder = GetFeederItem();
        if (feeder == null)
        {
            ActionComplete(false);
            return;
        }
        // A null point means the chosen feeder has no spot for this dog, so the action fails at
        // once.
        eatPoint = GetFreePoint(feeder);
        if (eatPoint == null)
        {
            ActionComplete(false);
            return;
        }
        GoToPoint(eatPoint);
    }
    public void GoToPoint(FeederItem.EatPoint point) {
        // Ends any sub-action still running, such as an earlier walk, before the new walk is
        // forced.
        if (subAction != null && !subAction.actionEnded)
        {
            subAction.ActionComplete(true);
        }
        point.SetCandidate(dog);
        Vector3 toPoint = point.CalculateDogEatPoint(dog.radius);
        // Y is set to 0 so the walk target is on ground level whatever height the point is
        // computed at.
        dog.ForceWalk(new Vector3(toPoint.x, 0f, toPoint.z));
    }

    /// <summary>
    /// Retries a free point on the current feeder first, and only if that fails looks for another
    /// random feeder.
    /// </summary>
    public void ChooseAnotherPoint()
    {
        eatPoint = GetFreePoint(feeder);
        if (eatPoint == null)
        {
            feeder = GetFeederItem();
            if (feeder == null)
            {
                ActionComplete(false);
                return;
            }
            // This second lookup is checked for null before GoToPoint uses it.
            eatPoint = GetFreePoint(feeder);
            if (eatPoint == null)
            {
                ActionComplete(false);
                return;
            }
        }
        GoToPoint(eatPoint);
    }
    public FeederItem.EatPoint GetFreePoint(FeederItem fItem)
    {
        return fItem.GetFreePoint(dog.transform.position, dog.agent.areaMask, dog.radius, dog.dogData.eatValue);
    }

    public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        // A finished move means the dog is at the point; it is told so before the food check.
        if(subAction is MoveAction)
        {
            eatPoint.PositionReached(dog);
            // Eating goes on only if the feeder still holds at least the dog's eatValue; otherwise
            // CanNotEat blocks and ends the action.
            if (feeder.itemData.currentFullness >= dog.dogData.eatValue)
            {
                dog.PlayAction(dog.GetActionByType<TurnStandAction>(), new ActionParameters().Append(ActionParametersKeys.targetPoint, feeder.transform.position));
            } else {
                CanNotEat();
            }
        }
        else if (subAction is TurnAction) {
            // An interrupt pending when the turn ends finishes the action instead of starting the
            // eat animation.
            if (onInterrupt != null) {
                ActionComplete(false);
                return;
            }
            dog.PlayAction(dog.GetActionByName(eatActionName));
        }
        else {
            // Any other sub-action ending, including the Eat animation itself, finishes the
            // action.
            ActionComplete(false);
        }
    }
    public override void Update()
    {
        base.Update();

        AnimAction eatSubAction = subAction as AnimAction;
        // Feeds only while the Eat animation is the running sub-action and has left its
        // transition.
        if (actionStarted && eatSubAction != null && eatSubAction == dog.GetActionByName(eatActionName) && !eatSubAction.actionEnded && !eatSubAction.inTransition)
        {
            // Example: maxValue 100, eatTime 4, deltaTime 0.02 gives a bite of 0.5; with hunger at
            // 99.8 it is clamped to 0.2.
            float eat = dog.dogData.maxValue * Time.deltaTime / eatTime;
            if(dog.dogData.maxValue - dog.dogData.hunger < eat) {
               eat = dog.dogData.maxValue - dog.dogData.hunger;
            }

            // TryingToEat returns the amount the feeder could give; equal to the bite means the
            // full bite was available.
            float result = feeder.TryingToEat(eat);
            if (result == eat)
            {
                dog.dogData.hunger += eat;
                if (dog.dogData.hunger >= dog.dogData.maxValue)
                {
                    dog.dogData.hunger = dog.dogData.maxValue;
                    subAction.ActionComplete(false);
                    EventManager.TriggerEvent(manager.TutorialManager.DOG_EATING_EVENT);
                }
                GameScene.instance.birdDialogScript.setHunger(dog.dogData.hunger/dog.dogData.maxValue);
            } else {
                dog.dogData.hunger += result;
                subAction.ActionComplete(false);
                EventManager.TriggerEvent(manager.TutorialManager.DOG_EATING_EVENT);
            }
        }
    }

    public override bool CanDo(ActionParameters actionParameterss = null)
    {
        // The dog's first action on this layer is never eating.
        if (dog.isFirstAction[layerIndex]) {
            return false;
        }
        bool result = !isBlocked && GetFeederItem() != null;
        return result;
    }

    protected void CanNotEat()
    {
        isBlocked = true;
        // The timer runs through the scene's updateables; its completion handler lifts the block.
        eatResetTimer = new Timer(eatResetTime, false);
        eatResetTimer.completeTimerHandler += delegate {
            isBlocked = false;
        };
        dog.gameScene.AddUpdateable(eatResetTimer);
        ActionComplete(false);
    }
    public FeederItem GetFeederItem() {
        return dog.gameScene.GetRandomFeeder(dog.dogData.eatValue, dog.transform.position, dog.agent.areaMask, dog.radius);
    }
    public override void UpdateValue() {
        if (actionStarted) {
            // While running, value is pinned at 1. Otherwise it grows by stepPositive times the
            // missing hunger fraction, e.g. hunger 25 of 100 adds 0.75 * stepPositive.
            value = 1f;
        } else {
            value += stepPositive * (dog.dogData.maxValue - dog.dogData.hunger) / dog.dogData.maxValue; 
        }
    }

    protected override void ActionCompleteReset() {
        base.ActionCompleteReset();
        // Only when a point was claimed is it released. The dog's timer is unpaused only if both
        // hunger and happiness are above their minimums.
        if (feeder != null && eatPoint != null) {
            float hungerMin = util.Util.getDogMinHungerPercent(dog.dogData);
            if (dog.dogData.hunger > hungerMin) {
                float happynesMin = util.Util.getDogMinHappinesPercent(dog.dogData);
                if (dog.dogData.happy > happynesMin) {
                    dog.dogData.isPausedTimer = false;
                }
            }
            eatPoint.ReleasePoint(dog);
        }
        // Cleared in every case so the next start looks up a fresh feeder and point.
        eatPoint = null;
        feeder = null;
    }
    protected override void ActionCompleteDefaultEnd() {
        dog.ForceWalk(Util.GetRandomPosition(dog.agent.areaMask));
    }
}
