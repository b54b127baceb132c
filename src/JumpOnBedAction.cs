/*
 * Jump-on-furniture action whose furniture is a random bed from the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

public class JumpOnBedAction : JumpCustomAction {

    public JumpOnBedAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson, IDictionary dogCurJson)
        : base(dog, scene, name, layer, dogJson, dogCurJson){}

    protected override JumpableItem GetItem() {
        return gameScene.GetRandomBed(dog);
    }
}
