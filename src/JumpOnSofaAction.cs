/*
 * Jump-on-furniture action for a sofa. After jumping up the dog turns toward a point at its left
 * before a random sleep animation starts, and the base flow then jumps it down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

public class JumpOnSofaAction : JumpCustomAction {

    public JumpOnSofaAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson) {}

    public override void SubActionEnded(GlobalAction subAction, bool actionDone = true)
    {
        // The base runs first; it ignores TurnStandAction, so only the sleep start below reacts to
        // the turn ending.
        base.SubActionEnded(subAction, true);
        if (subAction is TurnStandAction) {
            sleepActionName = GetRandomSleepAction();
            dog.PlayAction(dog.GetActionByName(sleepActionName));
        }
    }

    /// <summary>
    /// Replaces the base's immediate sleep with a turn; the sleep starts when the turn ends in
    /// SubActionEnded.
    /// </summary>
    protected override void JumpActionEnded() {
        dog.BanCarving();
        // The turn target is a world position one unit to the dog's local left.
        dog.PlayAction(dog.GetActionByType<TurnStandAction>(), new ActionParameters().Append(ActionParametersKeys.targetPoint, (dog.transform.position - dog.transform.right)));
    }
    protected override JumpableItem GetItem() {
        return gameScene.GetRandomSofa(dog);
    }
}
