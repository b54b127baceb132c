/*
 * Drives a dog's Animator across its Body, Tail and Head layers. It starts named states,
 * preferring variants prefixed with the current body action name. It ramps speed and turn angle in
 * DoWalk, and its Update blends tail and head layer weights, tail value and move type toward their
 * goals. It creates and owns a DogFocus, forwarding look-at and IK calls to it. SetParams resets
 * focus, head and tail goals on each body-layer state change. Transition chains start in
 * PlayTransitions and advance in ClipEndEvent through CanPlayTransition; once nothing more can
 * play, they fire a stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Locomotion
{
	public const string body_layer_str = "Body";
	public const string tail_layer_str = "Tail";
	public const string head_layer_str = "Head";

	public const string param_tail = "Tail";
	public const string param_turn = "TurnParam";
	public const string param_speed = "Speed";
	public const string param_direction = "Direction";
	public const string param_angularSpeed = "AngularSpeed";
	public const string param_move_type = "MoveType";

	public const string state_turn_move = "Turn_Move";
	public const string state_turn_run = "Turn_Run";
	public const string state_idle = "Idle";
	public const string state_move_idle1 = "Move_Idle1";
	public const string state_move_idle2 = "Move_Idle2";
	public const string state_move_idle3 = "Move_Idle3";
	public const string state_move_idle4 = "Move_Idle4";
	public const string state_move = "Move";
	public const string state_run = "Run";
	public const string state_turn_idle = "Turn_Idle";
	public const string state_turn_complete = "TurnComplete";

	/// <summary>
	/// Per-call caps for DoWalk: speed moves at most 0.06, angle at most 2.
	/// </summary>
	public const float maxSpeedPerFrame = 0.06f;
	public const int maxAnglePerFrame = 2;
	/// <summary>
	/// Per-Update steps; at 0.05, tail weight goes from 0 to 1 in 20 updates.
	/// </summary>
	public const float tailWeightDif = 0.05f;
	public const float tailValueDif = 0.05f;
	public const float headWeightDif = 0.1f;
	public const float moveTypeDif = 0.1f;

	public const bool walkHeadLayer = false;
	public const bool walkTailLayer = true;
	public const bool walkFocus = true;

	/// <summary>
	/// Indices looked up by name in the constructor; the per-layer arrays below are indexed by
	/// them.
	/// </summary>
	public int body_layer, tail_layer, head_layer;

	Animator anim;

	float animSpeed;

	float curAngle = 0;
	float curSpeed = 0;

	/// <summary>
	/// Directions of the last reversal, used by DoWalk to damp changes of direction.
	/// </summary>
	float angleSign = 1;
	float speedSign = 0;

	private float targetMoveType = 0;

	/// <summary>
	/// Per layer, the state names still left in a transition chain, trimmed from the front as clips
	/// play.
	/// </summary>
	IList<string>[] curTransitionsList;

	public bool[] inTransition;
	public Action[] transitionsCompleteListener;

	/// <summary>
	/// Holds the callback being fired, so the listener slot is cleared before the call and the
	/// callback may register a new chain.
	/// </summary>
	public Action delegate_cur;

	public DogFocus focus;

	public DogAI dogAI;

	/// <summary>
	/// Goals that Update approaches step by step.
	/// </summary>
	public float targetTailValue = 0;

	public bool targetMoveTail = false;

	public bool targetHeadLayer = false;

	//Properties
	public int layerCount
	{
		get
		{
			return anim.layerCount;
		}
	}

	public float speed
	{
		get
		{
			return anim.GetFloat(param_speed);
		}
	}

	public Vector3 deltaPosition
	{
		get
		{
			return anim.deltaPosition;
		}
	}

	public Quaternion rootRotation
	{
		get
		{
			return anim.rootRotation;
		}
	}

	public AnimatorStateInfo bodyCurStateInfo
	{
		get
		{
			return anim.GetCurrentAnimatorStateInfo(body_layer);
		}
	}

	/// <summary>
	/// Locomotion states. DoWalk forces Idle outside them, and inside them SetWalk and SetTrot
	/// leave the change to the ramp in Update.
	/// </summary>
	public bool isMoveState
	{
		get
		{
			AnimatorStateInfo bodyStateInfo = bodyCurStateInfo;

			return bodyStateInfo.IsName(state_turn_move) || bodyStateInfo.IsName(state_turn_run) || bodyStateInfo.IsName(state_idle) || bodyStateInfo.IsName(state_turn_idle) || bodyStateInfo.IsName(state_move) || bodyStateInfo.IsName(state_run)
			    || bodyStateInfo.IsName(state_move_idle1) || bodyStateInfo.IsName(state_move_idle2) || bodyStateInfo.IsName(state_move_idle3) || bodyStateInfo.IsName(state_move_idle4);
		}
	}

	public bool isWalking
	{
		get
		{
			AnimatorStateInfo bodyStateInfo = bodyCurStateInfo;

			return bodyStateInfo.IsName(state_move) || bodyStateInfo.IsName(state_run);
		}
	}

	public bool isInTurn
	{
		get
		{
			AnimatorStateInfo bodyStateInfo = bodyCurStateInfo;

			return bodyStateInfo.IsName(state_turn_idle) || bodyStateInfo.IsName(state_turn_move) || bodyStateInfo.IsName(state_turn_run);
		}
	}

	public bool isBodyInTransition
	{
		get
		{
			return anim.IsInTransition(body_layer);
		}
	}

	public bool isJumpingUp
	{
		get
		{
			return bodyCurStateInfo.IsName("JumpUp");
		}
	}

	public bool isJumpingDown
	{
		get
		{
			return bodyCurStateInfo.IsName("JumpDown");
		}
	}

	public bool isJumpingDown1
	{
		get
		{
			return bodyCurStateInfo.IsName("JumpDown1");
		}
	}

	//Functions
	public Locomotion(DogAI ai, Animator animator)
	{
		dogAI = ai;

		anim = animator;

		GetAnimSpeed();

		body_layer = anim.GetLayerIndex(body_layer_str);
		tail_layer = anim.GetLayerIndex(tail_layer_str);
		head_layer = anim.GetLayerIndex(head_layer_str);

		transitionsCompleteListener = new Action[layerCount];

		curTransitionsList = new IList<string>[layerCount];

		inTransition = new bool[layerCount];

		string tmpUserBirdId;

		if (ai.dogData != null)
		{
			tmpUserBirdId = ai.dogData.userBirdId;
		}
		else
		{
			tmpUserBirdId = string.Empty;
		}

		focus = new GameObject(tmpUserBirdId + "_dogFocus").AddComponent<DogFocus>();

		focus.Init(anim, this);
	}

	/// <summary>
	/// "slow" gives 0.8, "fast" 1.2 and anything else 1, all times curBehaviourSpeed, so "fast" at
	/// 0.5 gives 0.6.
	/// </summary>
	public void GetAnimSpeed()
	{
		if (dogAI.dogData == null)
		{
			animSpeed = 1;
			return;
		}

		if (dogAI.dogData.animSpeed.Equals("slow"))
		{
			animSpeed = 0.8f;
		}
		else if (dogAI.dogData.animSpeed.Equals("fast"))
		{
			animSpeed = 1.2f;
		}
		else
		{
			animSpeed = 1;
		}

		animSpeed *= dogAI.dogData.curBehaviourSpeed;
	}

	/// <summary>
	/// PauseAnim freezes the animator; PlayAnim restores the computed speed, not 1.
	/// </summary>
	public void PauseAnim()
	{
		anim.speed = 0;
	}

	public void PlayAnim()
	{
		anim.speed = animSpeed;
	}

	/// <summary>
	/// Meant to be called repeatedly. The angle moves toward direction by at most 2 per call, or
	/// 2/3 on a call that reverses against angleSign; from 0 toward 10 the angle goes 2, 4, 6 and
	/// so on.
	/// </summary>
	public void DoWalk(float speed, float direction, bool complete = false)
	{
		if (!isMoveState)
		{
			Do(state_idle, body_layer, true, false, true, true, 0, 0, 0.5f);
		}

		float newAngle = direction;
		float sign = newAngle == curAngle ? 0 : Mathf.Sign(newAngle - curAngle);
		float dif = maxAnglePerFrame;

		if (sign != 0 && sign == -angleSign)
		{
			angleSign = sign;
			dif /= 3;
		}

		if (newAngle - curAngle > dif)
		{
			newAngle = curAngle + dif;
		}
		else if (curAngle - newAngle > dif)
		{
			newAngle = curAngle - dif;
		}

		// Quarter of the walk cycle: normalizedTime 0.6 gives round(2.4) = 2, and 0.9 gives
		// round(3.6) = 4, which wraps to 0.
		if (isWalking)
		{
			float normTime = (bodyCurStateInfo.normalizedTime % 1);

			float curStateTime = Mathf.Round(normTime * 4) % 4;

			anim.SetFloat(param_turn, curStateTime);
		}

		curAngle = newAngle;

		// A reversal against the stored speedSign sets the step to 0, holding speed for that call.
		// Otherwise speed moves at most 0.06 per call, so 0 to 0.3 takes five calls.
		float speedSign = speed == curSpeed ? 0 : Mathf.Sign(speed - curSpeed);
		float speedDif = maxSpeedPerFrame;
		if (speedSign != 0 && speedSign == -(this.speedSign))
		{
			this.speedSign = speedSign;
			speedDif = 0;
		}

		if (speed - curSpeed > speedDif)
		{
			speed = curSpeed + speedDif;
		}
		else if (curSpeed - speed > speedDif)
		{
			speed = curSpeed - speedDif;
		}

		curSpeed = speed;

		anim.SetFloat(param_speed, speed);

		anim.SetFloat(param_angularSpeed, newAngle);

		// Outside turns and transitions, focus is on at coefficient 0.5 and Direction gets the
		// unramped value. During them focus is off and curAngle resets to 0, so the angle ramps up
		// again afterwards.
		if (!isInTurn && !isBodyInTransition)
		{
			SetParams(true, false, true, true, 0, 0.5f);

			anim.SetFloat(param_direction, direction);
		}
		else
		{
			SetParams(false, false, true, true, 0, 1);

			curAngle = 0;
		}
	}

	/// <summary>
	/// For the body layer, SetParams runs and curActionName stays empty. Other layers first try the
	/// state "&lt;body action&gt;-&lt;stateName&gt;" with no crossfade, then fall back to stateName
	/// with the given tween time.
	/// </summary>
	public void Do(string stateName, int layerIndex, bool isFocusActive, bool isHeadActive, bool playHeadActions, bool isTailActive, float stateChangeTweenTime = 0f, float tailMinValue = 0, float focusChangeTimeCoef = 1)
	{
		string curActionName = string.Empty;

		if (layerIndex == body_layer)
		{
			SetParams(isFocusActive, isHeadActive, playHeadActions, isTailActive, tailMinValue, focusChangeTimeCoef);
		}
		else
		{
			if (dogAI.curAnimAction[body_layer] != null)
			{
				curActionName = dogAI.curAnimAction[body_layer].parentAction.actionName;
			}
		}

		if (!curActionName.Equals(string.Empty))
		{
			string addedStateName = curActionName + '-' + stateName;

			if (anim.HasState(layerIndex, Animator.StringToHash(addedStateName)))
			{
				PlayAnimation(addedStateName, layerIndex, 0.0f);

				return;
			}
		}

		PlayAnimation(stateName, layerIndex, stateChangeTweenTime);
	}

	/// <summary>
	/// The head layer snaps to weight 1, while fading out is left to Update. A head action starts
	/// only when the weight was below 1, so repeated calls do not restart it. The tail value is
	/// re-rolled only when the tail switches on, drawn between tailMinValue and 1.
	/// </summary>
	public void SetParams(bool isFocusActive, bool isHeadActive, bool playHeadActions, bool isTailActive, float tailMinValue = 0, float focusChangeTimeCoef = 1)
	{
		targetHeadLayer = isHeadActive;

		if (targetHeadLayer)
		{
			if (anim.GetLayerWeight(head_layer) < 1)
			{
				anim.SetLayerWeight(head_layer, 1);

				if (playHeadActions)
				{
					dogAI.StartNewAction(head_layer);
				}
			}
		}

		if (isFocusActive)
		{
			focus.ActivateIK();
			focus.SetFocusChangeTimeCoef(focusChangeTimeCoef);
		}
		else
		{
			focus.DisactivateIK();
		}

		if (!targetMoveTail && isTailActive)
		{
			targetTailValue = UnityEngine.Random.Range(tailMinValue, 1);
		}

		targetMoveTail = isTailActive;
	}

	public void SetDirection(float direction)
	{
		anim.SetFloat(param_direction, direction);
	}

	/// <summary>
	/// The target is always stored; it is written at once only outside move states, otherwise
	/// Update steps 0.1 per call, so walk to trot takes 10 calls.
	/// </summary>
	public void SetWalk()
	{
		targetMoveType = 0;

		if (isMoveState)
		{
			return;
		}

		anim.SetFloat(param_move_type, targetMoveType);
	}

	public void SetTrot()
	{
		targetMoveType = 1;

		if (isMoveState)
		{
			return;
		}

		anim.SetFloat(param_move_type, targetMoveType);
	}

	public void Update()
	{
		// Reports completion on every Update while the body stays in TurnComplete.
		if (bodyCurStateInfo.IsName(state_turn_complete))
		{
			dogAI.AnimationCompleteEvent(body_layer_str);
		}

		float curTailLayerWeight = anim.GetLayerWeight(tail_layer);

		if (targetMoveTail && curTailLayerWeight < 1)
		{
			curTailLayerWeight = curTailLayerWeight + tailWeightDif > 1 ? 1 : curTailLayerWeight + tailWeightDif;
		}
		else if (!targetMoveTail && curTailLayerWeight > 0)
		{
			curTailLayerWeight = curTailLayerWeight - tailWeightDif < 0 ? 0 : curTailLayerWeight - tailWeightDif;
		}

		anim.SetLayerWeight(tail_layer, curTailLayerWeight);

		// Tail value steps 0.05 toward its target, never overshooting when rising.
		float curTailValue = anim.GetFloat(param_tail);

		if (curTailValue != targetTailValue)
		{
			if (curTailValue < targetTailValue)
			{
				curTailValue = curTailValue + tailValueDif > targetTailValue ? targetTailValue : curTailValue + tailValueDif;
			}
			else if (curTailValue > targetTailValue)
			{
				curTailValue = curTailValue - tailValueDif < 0 ? 0 : curTailValue - tailValueDif;
			}

			anim.SetFloat(param_tail, curTailValue);
		}

		float curHeadLayerWeight = anim.GetLayerWeight(head_layer);

		// Head weight fades by 0.1 per Update; on reaching 0, the current head action is completed
		// and the layer's actions reset.
		if (!targetHeadLayer && curHeadLayerWeight > 0)
		{
			curHeadLayerWeight = curHeadLayerWeight - headWeightDif < 0 ? 0 : curHeadLayerWeight - headWeightDif;

			GlobalAction curHeadAction = dogAI.GetCurGlobalAction(head_layer);

			if (curHeadLayerWeight == 0 && curHeadAction != null)
			{
				curHeadAction.ActionComplete(true, true);

				dogAI.ResetLayerActions(head_layer);
			}
		}

		anim.SetLayerWeight(head_layer, curHeadLayerWeight);

		float curMoveType = anim.GetFloat(param_move_type);

		if (curMoveType != targetMoveType)
		{
			if (curMoveType < targetMoveType)
			{
				curMoveType += moveTypeDif;
				if (curMoveType > targetMoveType)
				{
					curMoveType = targetMoveType;
				}
			}
			else if (curMoveType > targetMoveType)
			{
				curMoveType -= moveTypeDif;
				if (curMoveType < targetMoveType)
				{
					curMoveType = targetMoveType;
				}
			}

			anim.SetFloat(param_move_type, curMoveType);
		}
	}

	public bool HasState(string animName, int layerIndex)
	{
		return anim.HasState(layerIndex, Animator.StringToHash(animName));
	}

	/// <summary>
	/// CrossFadeInFixedTime takes the tween in seconds. Body-layer changes also refresh the
	/// collider. A missing state logs an error and returns false without playing anything.
	/// </summary>
	public bool PlayAnimation(string animName, int layerIndex, float stateChangeTweenTime = 0)
	{
		if (anim.HasState(layerIndex, Animator.StringToHash(animName)))
		{
			anim.CrossFadeInFixedTime(animName, stateChangeTweenTime, layerIndex);

			if (layerIndex == body_layer)
			{
				dogAI.UpdateCollider();
			}

			return true;
		}

		Debug.LogError($"there is no \"{animName}\" state in controller");
		return false;
	}

	public void OnAnimatorIK(int layerIndex)
	{
		focus.OnAnimatorIK(layerIndex);
	}

	public void StartTargetFocus(Transform lookAtTarget)
	{
		focus.StartLookAtTarget(lookAtTarget);
	}

	public void StopTargetFocus()
	{
		focus.StopLookAtTarget();
	}

	/// <summary>
	/// Copies the list so trimming never touches the caller's. If no clip can start, the callback
	/// fires immediately.
	/// </summary>
	public void PlayTransitions(IList<string> transitionsList, int layerIndex, Action transitionsComplete)
	{
		curTransitionsList[layerIndex] = new List<string>(transitionsList);
		transitionsCompleteListener[layerIndex] = transitionsComplete;

		if (!CanPlayTransition(layerIndex) && transitionsCompleteListener[layerIndex] != null)
		{
			inTransition[layerIndex] = false;
			delegate_cur = transitionsCompleteListener[layerIndex];
			transitionsCompleteListener[layerIndex] = null;
			delegate_cur();
		}
	}

	/// <summary>
	/// Looks for a state named "&lt;first&gt;_&lt;later&gt;", trying the farthest later entry first
	/// and the action-prefixed name before the plain one. For [A,B,C] it tries A_C, then A_B. If
	/// A_B exists, A is removed, and the next ClipEndEvent tries B_C. If no state starts at A, A is
	/// dropped and B is tried. A single remaining entry is dropped and false is returned.
	/// </summary>
	public bool CanPlayTransition(int layerIndex)
	{
		string curActionName = string.Empty;

		if (layerIndex != body_layer && dogAI.curAnimAction[body_layer] != null)
		{
			curActionName = dogAI.curAnimAction[body_layer].parentAction.actionName;
		}

		IList<string> transitions = curTransitionsList[layerIndex];

		if (transitions == null)
		{
			return false;
		}

		while (transitions.Count != 0)
		{
			for (int i = transitions.Count - 1; i > 0; i--)
			{
				string transitionName;

				if (!curActionName.Equals(string.Empty))
				{
					transitionName = curActionName + '-' + transitions[0] + '_' + transitions[i];

					if (anim.HasState(layerIndex, Animator.StringToHash(transitionName)))
					{
						StartTransition(layerIndex, transitionName);

						for (int j = i - 1; j >= 0; j--)
						{
							transitions.RemoveAt(j);
						}

						return true;
					}
				}

				transitionName = transitions[0] + '_' + transitions[i];

				if (anim.HasState(layerIndex, Animator.StringToHash(transitionName)))
				{
					StartTransition(layerIndex, transitionName);

					for (int j = i - 1; j >= 0; j--)
					{
						transitions.RemoveAt(j);
					}

					return true;
				}
			}

			transitions.RemoveAt(0);
		}

		return false;
	}

	/// <summary>
	/// Body-layer transitions switch off focus, head and tail before the clip plays.
	/// </summary>
	public void StartTransition(int layerIndex, string transitionName)
	{
		inTransition[layerIndex] = true;

		if (layerIndex == body_layer)
		{
			SetParams(false, false, false, false, 0, 1);
		}

		PlayAnimation(transitionName, layerIndex, 0);
	}

	/// <summary>
	/// Called at the end of each transition clip to advance the chain. When nothing is left, it
	/// fires the stored callback once and clears it.
	/// </summary>
	public void ClipEndEvent(int layerIndex)
	{
		if (!CanPlayTransition(layerIndex) && transitionsCompleteListener[layerIndex] != null)
		{
			inTransition[layerIndex] = false;
			delegate_cur = transitionsCompleteListener[layerIndex];
			transitionsCompleteListener[layerIndex] = null;
			delegate_cur();
		}
	}

	/// <summary>
	/// Wraps the text in rich-text color and bold tags for the console.
	/// </summary>
	public void DebugLogColor(string text, string color)
	{
		Debug.Log($"<color={color}><b>{text}</b></color>");
	}
}
