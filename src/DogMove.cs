/*
 * Steers an animated dog toward a target point through Locomotion, passing it a speed and a
 * heading angle each frame. Once the dog arrives and has stopped, it picks a new random target
 * within ±10 on x and z. A marker object named xxx is moved to each target.
 */
using UnityEngine;

public class DogMove : MonoBehaviour {

	private bool moving = true;
	private bool stopping;

	#region Locomotion_Variable
	public Locomotion locomotion { get; set; }

	public Vector3 targetPosition;
	public GameObject xxx;
	#endregion


	#region funciton
	void Start () {
		xxx = new GameObject ("xxx");

		if(locomotion == null){

			Animator gameobjectAnimator = GetComponent<Animator>();
			
			
			gameobjectAnimator.runtimeAnimatorController = Resources.Load("Animation/Controller/DogController 0") as RuntimeAnimatorController;

			// The animator controller is loaded from Resources only when no Locomotion was
			// assigned before Start.
			this.locomotion = new Locomotion(new DogAI(), gameobjectAnimator);
			
		}
		this.targetPosition = new Vector3(Random.Range(-10.0f, 10.0f), 0, Random.Range(-10.0f, 10.0f));
		xxx.transform.position = targetPosition;
	}

	public void DoActionMove(Vector3 position){
		this.moving = true;
		targetPosition = position;
	}

	/// Update.
	void Update () {
		if (moving) {
			CalculateWalkParameters ();
		}
	}

	public void CalculateWalkParameters(){
		if (CheckWalkComplete ()) {
			this.locomotion.DoWalk (0, 0, false);
			// Inside the radius, a stop is requested each frame; a new target is chosen only once
			// locomotion reports speed 0.
			if(locomotion.speed ==0){
				Debug.Log("Complete");
				this.targetPosition = new Vector3(Random.Range(-10.0f, 10.0f), 0, Random.Range(-10.0f, 10.0f));
				xxx.transform.position = targetPosition;
			}

		}else {
			const float MAX_SPEED = 1f;
			// Yaw of the dog's facing in degrees: 0 when facing +z, 90 when facing +x.
			float charYAngle = (Mathf.Atan2 (this.transform.forward.x, this.transform.forward.z) * 180 / Mathf.PI);

			Vector3 vect = (this.targetPosition - this.transform.position);
			// Heading relative to the dog's facing, in degrees. Facing +z with the target on +x
			// gives 90. It is wrapped into ±180.
			float targetAngle = Mathf.DeltaAngle(charYAngle, Mathf.Atan2(vect.x, vect.z) * 180 / Mathf.PI);
			
			this.locomotion.DoWalk (MAX_SPEED, targetAngle, false);
		}
	}
	
	public bool CheckWalkComplete(){
		Vector3 vect = (this.targetPosition - this.transform.position);
		// Horizontal distance only; height is ignored. An offset of (0.6, 5, 0.7) gives about
		// 0.92, which counts as arrived.
		float distance = Mathf.Sqrt (vect.x * vect.x + vect.z * vect.z);
		
		return distance < 1;
	}
	#endregion

}
