/*
 * Holds the obstacle action names and records this object's offset from the dog at start.
 */
using UnityEngine;

public class RunningGame : MonoBehaviour {

	/// Up.
	public static readonly string ACTION_UP = "up";
	/// Down.
	public static readonly string ACTION_DOWN = "down";

	public Vector3 offset;

	public GameObject dog;

	public GameObject currontObstacle;

	void Start () {
		offset = this.transform.position - dog.transform.position;
	}

	void Update () {
	
	}

	void LateUpdate(){

	}



}
