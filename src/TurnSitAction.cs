/*
 * A TurnAction subclass with no added behaviour; its name and JSON settings decide its animation
 * and timing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurnSitAction : TurnAction
{
	public TurnSitAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson){

	}
		
}
