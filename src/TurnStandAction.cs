/*
 * Runs the same turn sequence as TurnAction, except that a random turn appends either nothing or
 * "1" to the animation name, picking between two clips with equal chance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TurnStandAction : TurnAction
{
	public TurnStandAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson){

	}

	public static readonly string[] randomAnimNames = { string.Empty, "1" };

	public override void TurnStart() {
		if (onInterrupt != null) {
			ActionComplete (false, true);
		} else {
			StartActionAnim ();
			animName = actionName;
			randomLoopCount = UnityEngine.Random.Range((int)completeMinValue, (int)completeMaxValue + 1);
			if (isPointGiven || isDirectionGiven) { // 如果制定了朝向点或朝向，则按指定方向执行
				TurnGivenDirection();
			} else { // 否则，按随机朝向执行
				// Given directions always use the plain name; only random turns vary it.
				animName += randomAnimNames[UnityEngine.Random.Range(0, randomAnimNames.Length)];
				TurnRandomDirection();
			}
		}
	}
}
