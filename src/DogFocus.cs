/*
 * Moves this object as the look-at point for the animator's head. While idle it picks random gaze
 * points by raycasting from the head within yaw and pitch limits, eases toward them and schedules
 * the next glance with Invoke. When a look-at target is set, it follows that target instead.
 * Update moves the point and KeepFocusInView then pulls it back inside the allowed cone.
 * OnAnimatorIK, reached through Locomotion, ramps the weights and passes the point to the
 * animator. Init must run first, because the position properties read anim, chest and the offsets
 * it records.
 */
using UnityEngine;

public class DogFocus : MonoBehaviour
{
	/// <summary>
	/// Method names used by Invoke and CancelInvoke, which look methods up by name, so renaming
	/// RandomFocus or PlayIK means updating these strings.
	/// </summary>
	public const string randomFocusMethod = "RandomFocus";
	public const string stopLookAtMethod = "StopLookAt";
	public const string playIKMethod = "PlayIK";

	public const float lookAtWeight = 1f;
	public const float lookAtDif = 0.08f;

	/// <summary>
	/// Limits in degrees. Yaw is measured from the chest heading and pitch from the horizontal.
	/// Update checks them against the tween end point and KeepFocusInView enforces them on the live
	/// point.
	/// </summary>
	public const float maxLeftAngle = -50f;
	public const float maxRightAngle = 50f;
	public const float maxDownAngle = -25f;
	public const float maxUpAngle = 35f;

	/// <summary>
	/// Hold times are multiplied by focusChangeTimeCoef, so at its floor of 0.5 a glance is held
	/// 0.75 to 1.25 s after its tween.
	/// </summary>
	public const float minChangeFocusTime = 1.5f;
	public const float maxChangeFocusTime = 2.5f;
	public const float minFocusTweenTime = 0.6f;
	public const float maxFocusTweenTime = 0.7f;

	public const float lookAtPosTweenTime = 0.5f;

	/// <summary>
	/// StartLookAtTarget aims the clamp weight at 0.8 and StopLookAtTarget at 0.5; OnAnimatorIK
	/// moves toward the aim by 0.1 per call.
	/// </summary>
	public const float maxLookAtClampWeight = 0.8f;
	public const float minLookAtClampWeight = 0.5f;
	public const float lookAtClampWeightDif = 0.1f;

	/// <summary>
	/// Init multiplies the first three by the dog's scale, so they are given unscaled and hold
	/// world units afterwards; distanceForFocusDefault is scaled where it is used.
	/// </summary>
	public float maxRayPointInUnits = 3f;
	public float minRayPointInUnits = 0.5f;
	public float radiusFromChest = 0.5f;
	public float distanceForFocusDefault = 0.8f;

	private Locomotion locomotion;

	/// <summary>
	/// Yaw in degrees of the root's forward, measured from +Z toward +X; a forward of (1,0,0) gives
	/// 90.
	/// </summary>
	public float dogAngle
	{
		get
		{
			return Mathf.Atan2(anim.transform.forward.x, anim.transform.forward.z) * 180f / Mathf.PI;
		}
	}

	/// <summary>
	/// The chest bone's negative local X axis is treated as its forward direction.
	/// </summary>
	public Vector3 chestForward
	{
		get
		{
			return -chest.right;
		}
	}

	public float chestAngle
	{
		get
		{
			return Mathf.Atan2(chestForward.x, chestForward.z) * 180f / Mathf.PI;
		}
	}

	/// <summary>
	/// Rest point of the head: the recorded head offset, height and depth only, is rotated by the
	/// live chest yaw and placed on the live chest. It follows chest turns but ignores the head
	/// bone's own motion.
	/// </summary>
	public Vector3 defalutHeadPosition
	{
		get
		{
			return chest.position + Quaternion.Euler(new Vector3(0f, chestAngle, 0f)) * new Vector3(0f, defalutHeadDif.y, defalutHeadDif.z);
		}
	}

	/// <summary>
	/// Neutral gaze point, distanceForFocusDefault times the root scale ahead of the head rest
	/// point along the root yaw. It is used whenever no target transform is set.
	/// </summary>
	public Vector3 defaultFocusPosition
	{
		get
		{
			return defalutHeadPosition + Quaternion.Euler(new Vector3(0f, dogAngle, 0f)) * new Vector3(0f, 0f, distanceForFocusDefault * anim.transform.localScale.x);
		}
	}

	/// <summary>
	/// The Init offsets were divided by scale; multiplying back restores world size.
	/// </summary>
	public Vector3 defalutHeadDif
	{
		get
		{
			return (defaultHeadPosition - defaultChestPosition) * anim.transform.localScale.x;
		}
	}

	public Animator anim;

	public Transform head, chest;

	public Vector3 defaultHeadPosition, defaultChestPosition;

	public Vector3 tweenStartPosition, tweenEndPosition;

	public float dogScale;

	/// <summary>
	/// curLookAtWeight ramps between 0 and 1 in OnAnimatorIK; the clamp weight starts at the lower
	/// target 0.5.
	/// </summary>
	public float curLookAtWeight, curLookAtClampWeight = 0.5f;

	public float targetLookAtClampWeight = 0.5f;

	public float tweenStartTime, tweenEndTime;
	/// <summary>
	/// Signed count of consecutive same-side glances; RandomFocus flips the third one.
	/// </summary>
	public float focusDirection;
	public float focusChangeTimeCoef = 1;
	/// <summary>
	/// idleCount counts glances; once it passes randomCount (6 to 9), IK pauses.
	/// </summary>
	public int idleCount;
	public int randomCount;
	public bool ikActive = false;
	public bool isPaused = false;

	public bool tweenStarted = false;

	/// <summary>
	/// lookAtPos means following targetLookAtTransform, or the default point when that is null;
	/// lookAtPosTween means still easing in.
	/// </summary>
	public bool lookAtPos, lookAtPosTween;

	public float lookAtPosCurTime;

	/// <summary>
	/// Records chest and head positions divided by scale, with the head offset un-rotated by the
	/// current chest yaw so defalutHeadPosition can re-rotate it later. Then moves this object to
	/// the neutral point and creates the marker object.
	/// </summary>
	public void Init(Animator animator, Locomotion dogLocomotion)
	{
		anim = animator;

		dogScale = anim.transform.localScale.x;
		maxRayPointInUnits *= dogScale;
		minRayPointInUnits *= dogScale;
		radiusFromChest *= dogScale;
		randomCount = UnityEngine.Random.Range(6, 10);

		locomotion = dogLocomotion;

		head = anim.GetBoneTransform(HumanBodyBones.Head);

		chest = anim.GetBoneTransform(HumanBodyBones.Chest);

		defaultChestPosition = chest.position / dogScale;
		defaultHeadPosition = defaultChestPosition + Quaternion.Euler(new Vector3(0f, -chestAngle, 0f)) * (head.position - chest.position) / dogScale;

		transform.position = defaultFocusPosition;

		targetObj = new GameObject("targetPosition").transform;
	}

	public void RandomFocus()
	{
		// Drops any pending call so at most one glance is queued from here.
		CancelInvoke(randomFocusMethod);

		idleCount++;

		// After randomCount glances, nothing is rescheduled: PauseIK turns IK off and PlayIK
		// restarts glancing through ActivateIK five seconds later.
		if (idleCount > randomCount)
		{
			idleCount = 0;
			randomCount = UnityEngine.Random.Range(6, 10);
			PauseIK();
		}
		else
		{
			float xCur = chestForward.x, zCur = chestForward.z;

			float xzMagnitude = Mathf.Sqrt(xCur * xCur + zCur * zCur);

			float xzAngle = Mathf.Atan2(xCur, zCur) * 180 / Mathf.PI;

			// A lower coefficient narrows the yaw range: at coef 0.5 this is 25, so the offset is
			// drawn from -25 to 25 instead of -50 to 50.
			float randomDeviation = 100f * (1f - focusChangeTimeCoef) / 2f;

			float xzAngleDif = UnityEngine.Random.Range(maxLeftAngle + randomDeviation, maxRightAngle - randomDeviation);

			float sign = Mathf.Sign(xzAngleDif);

			// Same-side picks build a streak. Starting from 0, three right picks give 1, 2, 3, and
			// the third is mirrored to the left with the streak reset to -1. Mathf.Sign(0) is 1,
			// so a left pick from 0 starts at -1.
			if (Mathf.Sign(focusDirection) != sign)
			{
				focusDirection = sign;
			}
			else
			{
				focusDirection += sign;
			}

			if (Mathf.Abs(focusDirection) == 3)
			{
				xzAngleDif *= -1f;
				focusDirection = -sign;
			}

			xzAngle += xzAngleDif;

			xCur = Mathf.Sin(xzAngle / 180f * Mathf.PI) * xzMagnitude;
			zCur = Mathf.Cos(xzAngle / 180f * Mathf.PI) * xzMagnitude;

			// Same narrowing for pitch: at coef 0.5 this is 15, giving -10 to 20.
			randomDeviation = 60f * (1f - focusChangeTimeCoef) / 2f;

			xzAngle = UnityEngine.Random.Range(maxDownAngle + randomDeviation, maxUpAngle - randomDeviation);

			// Tilts the direction by the pitch. Height takes sin of the original horizontal
			// length, and x and z shrink by cos, so the total length equals the original
			// horizontal length.
			float yCur = Mathf.Sin(xzAngle / 180f * Mathf.PI) * xzMagnitude;

			xzMagnitude = Mathf.Cos(xzAngle / 180f * Mathf.PI);

			xCur = xCur * xzMagnitude;
			zCur = zCur * xzMagnitude;

			Ray ray = new Ray(defalutHeadPosition, new Vector3(xCur, yCur, zCur));

			// The gaze lands on the first collider hit. A hit nearer the head than radiusFromChest
			// is replaced by a point minRayPointInUnits along the ray, and a miss uses
			// maxRayPointInUnits.
			if (Physics.Raycast(ray, out RaycastHit hit))
			{
				tweenEndPosition = hit.point;

				if (Vector3.Distance(defalutHeadPosition, tweenEndPosition) < radiusFromChest)
				{
					tweenEndPosition = ray.GetPoint(minRayPointInUnits);
				}
			}
			else
			{
				tweenEndPosition = ray.GetPoint(maxRayPointInUnits);
			}

			// Tweens from wherever the point is now; clearing lookAtPos stops the target-following
			// branch in Update.
			tweenStartPosition = transform.position;
			tweenStarted = true;
			lookAtPos = false;

			float tweenTime = UnityEngine.Random.Range(minFocusTweenTime, maxFocusTweenTime);

			tweenStartTime = Time.time;
			tweenEndTime = tweenStartTime + tweenTime;

			// The next glance comes after this tween plus a random hold.
			Invoke(randomFocusMethod, tweenTime + UnityEngine.Random.Range(minChangeFocusTime, maxChangeFocusTime) * focusChangeTimeCoef);

			targetObj.transform.position = tweenEndPosition;
		}
	}

	/// <summary>
	/// Values below 0.5 become 0.5, so 0.2 gives 0.5 and 0.8 is kept; there is no upper bound.
	/// </summary>
	public void SetFocusChangeTimeCoef(float coef)
	{
		if (coef < 0.5)
		{
			focusChangeTimeCoef = 0.5f;
		}
		else
		{
			focusChangeTimeCoef = coef;
		}
	}

	public void Update()
	{
		if (ikActive)
		{
			if (tweenStarted)
			{
				if (Time.time >= tweenEndTime)
				{
					transform.position = tweenEndPosition;
					tweenStarted = false;
				}
				else
				{
					// Ease-out curve 2t - t²: halfway through the time, at t = 0.5, the point has
					// covered 0.75 of the distance.
					float tweenLerpCoef = (Time.time - tweenStartTime) / (tweenEndTime - tweenStartTime);

					tweenLerpCoef = 2f * tweenLerpCoef - tweenLerpCoef * tweenLerpCoef;

					transform.position = Vector3.Lerp(tweenStartPosition, tweenEndPosition, tweenLerpCoef);
				}

				// If the body turned so the end point now lies outside the limits or inside the
				// head radius, a fresh glance is chosen at once.
				if (GetXZAngle(tweenEndPosition) < maxLeftAngle || GetXZAngle(tweenEndPosition) > maxRightAngle
				    || GetYAngle(tweenEndPosition) < maxDownAngle || GetYAngle(tweenEndPosition) > maxUpAngle
				    || (tweenEndPosition - defalutHeadPosition).magnitude < radiusFromChest)
				{
					RandomFocus();
				}
			}

			if (lookAtPos)
			{
				// Each frame covers deltaTime over the remaining time of the gap. For example, 0.1
				// s into 0.5 s, a 0.02 s frame covers 5% of the gap, so the point arrives about on
				// time even if the target moves. Once a frame outlasts the remaining time, the
				// tween ends and the clamped Lerp lands on the target.
				if (lookAtPosTween)
				{
					float deltaTime = Time.deltaTime;
					float lookAtPosCurTime2 = lookAtPosTweenTime - lookAtPosCurTime;

					float lerpCoef;
					if (deltaTime > lookAtPosCurTime2)
					{
						lookAtPosTween = false;
					}

					lerpCoef = deltaTime / lookAtPosCurTime2;

					transform.position = Vector3.Lerp(transform.position, (targetLookAtTransform != null ? targetLookAtTransform.position : defaultFocusPosition), lerpCoef);

					lookAtPosCurTime += Time.deltaTime;
				}
				else
				{
					transform.position = targetLookAtTransform != null ? targetLookAtTransform.position : defaultFocusPosition;
				}

				targetObj.transform.position = targetLookAtTransform != null ? targetLookAtTransform.position : defaultFocusPosition;
			}

			// Runs after every move, so anything written above may be pulled back inside the cone.
			KeepFocusInView();
		}
	}

	/// <summary>
	/// Bearing of the point from the head rest point relative to the chest yaw, wrapped by www; a
	/// bearing of 170 with the chest at -170 gives 340, which wraps to -20.
	/// </summary>
	public float GetXZAngle(Vector3 point)
	{
		Vector3 newPoint = point - defalutHeadPosition;

		return www(Mathf.Atan2(newPoint.x, newPoint.z) * 180 / Mathf.PI - chestAngle);
	}

	/// <summary>
	/// Elevation of the point above the head's horizontal, as the asin of height over distance.
	/// </summary>
	public float GetYAngle(Vector3 point)
	{
		Vector3 newPoint = point - defalutHeadPosition;

		return www(Mathf.Asin(newPoint.y / Mathf.Sqrt(newPoint.x * newPoint.x + newPoint.y * newPoint.y + newPoint.z * newPoint.z)) * 180 / Mathf.PI);
	}

	/// <summary>
	/// Works on the offset from the head rest point. First it rotates the horizontal part onto the
	/// nearer yaw limit, keeping its length. Next it sets the elevation to the pitch limit, keeping
	/// the total length. Finally it pushes the offset out to radiusFromChest.
	/// </summary>
	public void KeepFocusInView()
	{
		float xzAngle = GetXZAngle(transform.position);
		float yAngle = GetYAngle(transform.position);

		Vector3 normalizeFocusVector = transform.position - defalutHeadPosition;

		if (xzAngle < maxLeftAngle || xzAngle > maxRightAngle)
		{
			float maxAngle = xzAngle < maxLeftAngle ? maxLeftAngle : maxRightAngle;

			Vector3 curVector2 = normalizeFocusVector;

			float curMagnitude2 = Mathf.Sqrt(curVector2.x * curVector2.x + curVector2.z * curVector2.z);

			float xzAngleCur = chestAngle + maxAngle;

			normalizeFocusVector.x = Mathf.Sin(xzAngleCur / 180f * Mathf.PI) * curMagnitude2;
			normalizeFocusVector.z = Mathf.Cos(xzAngleCur / 180f * Mathf.PI) * curMagnitude2;
		}

		if (yAngle < maxDownAngle || yAngle > maxUpAngle)
		{
			float maxAngle = yAngle < maxDownAngle ? maxDownAngle : maxUpAngle;

			Vector3 curVector2 = normalizeFocusVector;

			float curMagnitude2 = Mathf.Sqrt(curVector2.x * curVector2.x + curVector2.y * curVector2.y + curVector2.z * curVector2.z);

			normalizeFocusVector.y = Mathf.Sin(maxAngle / 180f * Mathf.PI) * curMagnitude2;

			// Rescaling x and z by cos(limit)/cos(current) keeps the vector's length once y is
			// replaced; clamping 50° to 35° scales them by 0.819/0.643 ≈ 1.27.
			float lerpCoef = Mathf.Cos(maxAngle / 180f * Mathf.PI) / Mathf.Cos(yAngle / 180f * Mathf.PI);

			normalizeFocusVector.x *= lerpCoef;
			normalizeFocusVector.z *= lerpCoef;
		}

		if (normalizeFocusVector.magnitude < radiusFromChest)
		{
			normalizeFocusVector *= (radiusFromChest / normalizeFocusVector.magnitude);
		}

		normalizeFocusVector += defalutHeadPosition;

		transform.position = normalizeFocusVector;
	}

	/// <summary>
	/// Wraps degrees into -180..180 by whole turns, so 270 gives -90 and -190 gives 170; the loops
	/// handle values several turns out.
	/// </summary>
	public float www(float x)
	{
		while (x < -180)
		{
			x += 360;
		}

		while (x > 180)
		{
			x -= 360;
		}

		return x;
	}

	/// <summary>
	/// The argument-free CancelInvoke drops both a pending glance and a pending PlayIK. Following
	/// happens in Update only while ikActive is true, and this method does not set it.
	/// </summary>
	public void StartLookAtTarget(Transform target)
	{
		CancelInvoke();

		isPaused = false;

		targetLookAtClampWeight = maxLookAtClampWeight;
		lookAtPos = true;
		lookAtPosTween = true;
		tweenStarted = false;
		lookAtPosCurTime = 0;

		targetLookAtTransform = target;
	}

	public Transform targetLookAtTransform;

	public Transform targetObj;

	/// <summary>
	/// The clamp weight aims low even when nothing was being followed. Random glancing resumes only
	/// if IK is active.
	/// </summary>
	public void StopLookAtTarget()
	{
		targetLookAtClampWeight = minLookAtClampWeight;

		if (!lookAtPos)
		{
			return;
		}

		lookAtPos = false;

		targetLookAtTransform = null;

		if (ikActive)
		{
			RandomFocus();
		}
	}

	/// <summary>
	/// Does nothing if already paused. DisactivateIK runs before isPaused is set, so the resume
	/// scheduled here is not cancelled by it.
	/// </summary>
	public void PauseIK()
	{
		if (isPaused)
		{
			return;
		}

		DisactivateIK();

		isPaused = true;

		Invoke(playIKMethod, 5f);
	}

	public void PlayIK()
	{
		isPaused = false;
		ActivateIK();
	}

	public void OnDestroy()
	{
		DisactivateIK();
	}

	/// <summary>
	/// Calling this during a pause also cancels the scheduled PlayIK and clears the pause.
	/// </summary>
	public void DisactivateIK()
	{
		CancelInvoke(randomFocusMethod);

		if (isPaused)
		{
			CancelInvoke(playIKMethod);
			isPaused = false;
		}

		ikActive = false;
	}

	/// <summary>
	/// Refused while paused; starts glancing unless a target is being followed.
	/// </summary>
	public void ActivateIK()
	{
		if (isPaused || ikActive)
		{
			return;
		}

		ikActive = true;

		if (!lookAtPos)
		{
			RandomFocus();
		}
	}

	/// <summary>
	/// Look weight moves 0.08 per call, so a full fade takes 13 calls. Once it reaches 0, the point
	/// parks at the neutral position so the next fade-in starts there. Clamp weight steps 0.1
	/// toward its aim; going from 0.5 to 0.8 takes three calls.
	/// </summary>
	public void OnAnimatorIK(int layerIndex)
	{
		if (ikActive)
		{
			if (curLookAtWeight < 1f)
			{
				curLookAtWeight += lookAtDif;
				if (curLookAtWeight > 1f)
				{
					curLookAtWeight = 1f;
				}
			}
		}
		else
		{
			if (curLookAtWeight > 0f)
			{
				curLookAtWeight -= lookAtDif;

				if (curLookAtWeight < 0f)
				{
					curLookAtWeight = 0f;
				}
			}
			else
			{
				transform.position = defaultFocusPosition;
			}
		}

		if (targetLookAtClampWeight > curLookAtClampWeight)
		{
			curLookAtClampWeight += lookAtClampWeightDif;
			if (curLookAtClampWeight > targetLookAtClampWeight)
			{
				curLookAtClampWeight = targetLookAtClampWeight;
			}
		}
		else if (targetLookAtClampWeight < curLookAtClampWeight)
		{
			curLookAtClampWeight -= lookAtClampWeightDif;

			if (curLookAtClampWeight < targetLookAtClampWeight)
			{
				curLookAtClampWeight = targetLookAtClampWeight;
			}
		}

		// Body weight 0, head weight fixed at maxLookAtClampWeight, eyes 1, clamp weight from the
		// ramp.
		anim.SetLookAtWeight(curLookAtWeight, 0f, maxLookAtClampWeight, 1f, curLookAtClampWeight);

		anim.SetLookAtPosition(transform.position);
	}
}
