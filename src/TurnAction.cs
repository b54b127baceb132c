/*
 * Turns the dog toward a given point, a given yaw angle or a random direction biased toward the
 * scene object, then plays the turn animation and ends after a random number of loops. StartAction
 * plays transitions and waits for movement to stop. TurnStart then picks the direction. InitAction
 * supplies the target, and ActionCompleteReset clears it so the next run without parameters turns
 * randomly.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 狗转方向的基类
/// </summary>
public class TurnAction : AnimAction
{
	public const string state_turn_start = "TurnStart";

	/// <summary>
	/// action 对应的动画名
	/// </summary>
	protected string animName;

	protected bool isPointGiven;
	protected bool isDirectionGiven;
	protected Vector3 targetPoint;
	protected float targetDirection;

	public TurnAction(DogAI dog, GameScene scene, string name, int layer, IDictionary dogJson,IDictionary dogCurJson) : base(dog,scene,name,layer,dogJson,dogCurJson){

	}

	/// <summary>
	/// Paired bands for random turns: within 20 degrees with weight 10, 20 to 60 with 3, 60 to 120
	/// with 2 and 120 to 180 with 1, out of a total of 16.
	/// </summary>
	private static readonly float[] cameraViewAngles = { 20f, 60f, 120f, 180f };
	private static readonly float[] cameraViewPriors = { 10f, 3f, 2f, 1f };

    public override void InitAction(ActionParameters paramsForIniting) {
        if (paramsForIniting != null) {
            Dictionary<ActionParametersKeys, object> dict = paramsForIniting.GetParameters();
            // A target point wins; the angle is read only when no point key exists, and it must be
            // boxed as float.
            if (dict.ContainsKey(ActionParametersKeys.targetPoint)) {
                object value = dict[ActionParametersKeys.targetPoint];
                if (value is Vector3) {
                    this.targetPoint = (Vector3)value;
                    this.isPointGiven = true;
                }
            } else if (dict.ContainsKey(ActionParametersKeys.angle)) {
                object value = dict[ActionParametersKeys.angle];
                if (value is float) {
                    this.targetDirection = Convert.ToSingle(value);
                    this.isDirectionGiven = true;
                }
            }
        }
        base.InitAction(paramsForIniting);
    }

    public override void StartAction() {
        base.StartAction();

        inTransition = true;
        dog.SetStaticObject();
        IList<string> transitionNames = dog.GetTransitionsFromCurAnimAction(this, layerIndex);
		dog.locomotion.PlayTransitions (transitionNames, layerIndex, delegate {
            inTransition = false;
            if (onInterrupt != null) {
                StartInterruption();
            } else if (dog.IsMoving()) {
                dog.StopMoving(TurnStart);
            } else {
                TurnStart();
            }
        });
        dog.curAnimAction[this.layerIndex] = this;
    }

    public virtual void TurnStart()
    {
        if(onInterrupt != null)
        {
            ActionComplete(false, true);
        }
        else
        {
            StartActionAnim();
			animName = actionName;
            // The loop count uses the JSON bounds, not InitAction overrides; the +1 makes the
            // upper bound inclusive.
            randomLoopCount = UnityEngine.Random.Range((int)completeMinValue, (int)completeMaxValue + 1);
            if (isPointGiven || isDirectionGiven) { // 如果制定了朝向点或朝向，则按指定方向执行
                TurnGivenDirection();
            } else { // 否则，按随机朝向执行
                TurnRandomDirection();
            }
        }
    }

    public virtual void TurnGivenDirection() {
        if (isPointGiven) {
            TurnStart(GetDirection(targetPoint));
        } else {
            TurnStart(targetDirection);
        }
    }

    public virtual void TurnRandomDirection() {
        float camDir = GetDirection(gameScene.transform.position);
        float sumPiors = 0;
        for (int i = 0; i < cameraViewPriors.Length; i++) {
            sumPiors += cameraViewPriors[i];
        }
        // Example: randomVal 11.5 passes band 0 (leaving 1.5 and prevAngle 20) and lands in band
        // 1, where an offset of -15 becomes -20 - 15 = -35 degrees.
        float randomVal = UnityEngine.Random.Range(0, sumPiors);
        float prevAngle = 0;
        for (int i = 0; i < cameraViewPriors.Length; i++) {
            if (randomVal < cameraViewPriors[i]) {
                float maxOffset = cameraViewAngles[i] - prevAngle;
                float offset = UnityEngine.Random.Range(-maxOffset, maxOffset);
                // Shifting by the previous band edge in the offset's own sign keeps the result
                // inside this band's ring, on either side.
                offset = Mathf.Sign(offset) * prevAngle + offset;
                camDir += offset;
				// Wraps the yaw into the range -180 to 180.
				for (; camDir > 180; camDir -= 360)
				{
				}
				for (; camDir < -180; camDir += 360)
				{
				}
                break;
            } else {
                randomVal -= cameraViewPriors[i];
                prevAngle = cameraViewAngles[i];
            }
        }
        TurnStart(camDir);
    }

    public virtual void TurnStart(float direction)
    {
		dog.locomotion.SetDirection(direction);
		dog.locomotion.Do(animName, layerIndex, isFocusActive, isHeadActive, true, isTailActive, 0, tailMinValue, 1);
    }

    /// <summary>
    /// Returns signed yaw in degrees relative to the dog's facing: 0 straight ahead, 90 directly
    /// right, -90 left, ±180 behind.
    /// </summary>
    public float GetDirection(Vector3 targetPos) {
        Vector3 localSpaceTarget = Quaternion.Inverse(dog.transform.rotation) * (targetPos - dog.transform.position);
        return Mathf.Atan2(localSpaceTarget.x, localSpaceTarget.z) * 180 / Mathf.PI;
    }

	public override void ClipEnded ()
	{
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

    protected override void ActionCompleteReset() {
        base.ActionCompleteReset();
        // Cleared so a later run without parameters does not reuse the old target.
        isPointGiven = false;
        isDirectionGiven = false;
    }
}
