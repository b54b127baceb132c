/*
 * Drives a dog character with a NavMeshAgent that is steered by the animator's root motion. Each
 * frame while moving, the agent's desired velocity is turned into a local heading. That heading is
 * fed to the animator through rate-limited Speed, AngularSpeed and Direction parameters.
 * OnAnimatorMove then pushes the animation's motion back into the agent. WalkToPosition sets the
 * target, and reaching it ramps the speed down to zero before a BallGameScene on the main camera
 * is notified.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 레이져게임에서 강아지 캐릭터를 컨트롤하기위해 쓴다.
/// </summary>
public class LaserPlayingDog : MonoBehaviour
{
	public Animator anim;

	private float curAngle;
	private float curSpeed;

	private bool moving = true;

	// Use this for initialization
	void Start ()
	{	
		anim = GetComponent<Animator> ();

		// The agent is added at Start with rotation updates turned off, so the dog's facing comes
		// only from the animator's root rotation in OnAnimatorMove.
		agent = gameObject.AddComponent<UnityEngine.NavMeshAgent>();
		agent.radius = 1;
		agent.updateRotation = false;
		agent.stoppingDistance = 0.5f;

		anim.Play (LaserPlayingDog.state_move);
	}

	// Update is called once per frame
	void Update ()
	{
		if (moving)
		{
			CalculateWalkParameters ();
		}
	}

	public UnityEngine.NavMeshAgent agent { get; set; }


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


	public const float maxSpeedPerFrame = 0.05f;
	public const int maxAnglePerFrame = 5;

	public const string param_speed = "Speed";
	public const string param_direction = "Direction";
	public const string param_angularSpeed = "AngularSpeed";

	public const string state_turn_heavy = "Turn_Heavy";
	public const string state_turn_run = "Turn_Run";
	public const string state_turn_stand = "Turn_Stand";
	public const string state_move = "Move";


	public void CalculateWalkParameters ()
	{	
		if (CheckWalkComplete ())
		{	
			DoWalk (0, 0);

			// Speed reads 0 only after DoWalk has ramped it down at 0.05 per call, for example 20
			// frames from 1. The last step lands exactly on 0 because a gap within 0.05 leaves the
			// target unchanged. The notice is sent again on every later frame while the dog stays
			// stopped.
			if (this.speed == 0 && Camera.main.GetComponent<BallGameScene> () != null) 
			{
				Camera.main.GetComponent<BallGameScene> ().WalkBackAfterComplete ();
			}
		}
		else
		{
			float speed = 1;

			// Desired velocity is moved into the dog's local space, and Atan2(x, z) gives the
			// heading in degrees off forward. Straight ahead is 0, the local right (x=1, z=0) is
			// 90, and the left is -90.
			Vector3 dir = Quaternion.Inverse (transform.rotation) * agent.desiredVelocity;
			float direction = Mathf.Atan2 (dir.x, dir.z) * 180.0f / Mathf.PI;

			DoWalk (speed, direction);
		}
	}

	public bool CheckWalkComplete ()
	{
		return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
	}

	void OnAnimatorMove ()
	{
        // The agent's velocity is set from this frame's animated displacement, so the animation,
        // not the agent, decides how fast the dog actually moves.
        agent.velocity = deltaPosition / Time.deltaTime;
        transform.rotation = rootRotation;
	}

	public void DoWalk (float speed, float direction)
	{
		AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo (0);
		
		bool isTurnState = animState.IsName (state_turn_stand) || animState.IsName (state_turn_heavy) || animState.IsName (state_turn_run);
		
		
		// local rotation angular change speed limit
		float angularChangeSpeed = direction;
		// The angle changes by at most 5 per call: with curAngle 0 and direction 30, this call
		// sends 5, the next sends 10, and it reaches 30 after six calls.
		if (angularChangeSpeed - curAngle > maxAnglePerFrame)
		{
			angularChangeSpeed = curAngle + maxAnglePerFrame;
		}
		else if (curAngle - angularChangeSpeed > maxAnglePerFrame)
		{
			angularChangeSpeed = curAngle - maxAnglePerFrame;
		}
		
		curAngle = angularChangeSpeed;
		

		if(speed - curSpeed > maxSpeedPerFrame) 
		{
			speed = curSpeed + maxSpeedPerFrame;
		}
		else if(curSpeed - speed > maxSpeedPerFrame) 
		{
			speed = curSpeed - maxSpeedPerFrame;
		}

		curSpeed = speed;


		anim.SetFloat (param_speed, speed);
		anim.SetFloat (param_angularSpeed, angularChangeSpeed);
		// Direction is frozen while a turn state plays, so a turn animation keeps the heading it
		// started with; Speed and AngularSpeed are updated on every call.
		if (!isTurnState)
		{
			anim.SetFloat (param_direction, direction);
		}
	}



	public void WalkToPosition (Vector3 pos)
	{
		agent.SetDestination(pos);
	}


	/// <summary>
	/// animation clip이 이동을 하는 상태인지 아닌지
	/// </summary>
	/// <value><c>true</c> if is move state; otherwise, <c>false</c>.</value>
	public bool isMoveState
	{
		get
		{
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo (0);
			
			return state.IsName (state_turn_heavy)
				|| state.IsName (state_turn_run)
					|| state.IsName (state_turn_stand)
					|| state.IsName (state_move);
		}
	}
	
	public void AnimationCompleteEvent ()
	{
	}
}
