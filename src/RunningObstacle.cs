/*
 * Sends a RunningDog that enters this trigger onto the detour path named obstacle plus id for
 * avoidTime seconds.
 */
using UnityEngine;

public class RunningObstacle : MonoBehaviour {
	public string type = RunningGame.ACTION_UP;
	public int id;
	public float time;
	public float avoidTime;
	public string animation;
	private bool avoided;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.GetComponent<RunningDog>() != null && this.gameObject.GetComponent<RunningObstacle>() != null) {
			// The avoided flag limits this to the first entry by a dog.
			if(!avoided){
				avoided = true;
				other.gameObject.GetComponent<RunningDog>().AvoidObstacle(this.id,avoidTime);
			}

		}
		
	}
	void OnTriggerExit(Collider other) {
		
	}

}
