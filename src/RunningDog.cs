/*
 * Runs the dog along the iTween paths 1Path to 3Path in turn, each over 10 seconds, chaining them
 * through the oncomplete callback, then plays Sit. An obstacle can break in with a detour path,
 * after which the chain resumes.
 */
using UnityEngine;
using System.Collections.Generic;
public class RunningDog : MonoBehaviour {
	public string pathName = "Path";
	public int index = 1;
	public readonly int pathCount = 3;
	public List<int> tweenTime = new List<int> ();
	// Use this for initialization
	void Start () {
		GetComponent<Animator> ().SetFloat ("Speed", 1f);
		// Root motion is off so that iTween alone moves the dog.
		GetComponent<Animator> ().applyRootMotion = false;
		GetComponent<Animator> ().Play ("Run");
		MovePath ();
	}
	public void MovePath(){
		iTween.Stop (this.gameObject);
		if (index > pathCount) {
			GetComponent<Animator> ().Play ("Sit");
		} else {
			iTween.MoveTo (this.gameObject, iTween.Hash ("oncomplete", "MovePath", "path", iTweenPath.GetPath (index+this.pathName), "orienttopath", true, "easetype", iTween.EaseType.linear, "time", 10));
		}
		// Increments even when sitting. Since index already points past the running path, a detour
		// started during 2Path resumes with 3Path.
		index++;
	}
	void OnTriggerEnter(Collider other) {
						if (other.gameObject.GetComponent<RunningObstacle> () == null) {
								Debug.Log ("----aaaatrigger enter " + other.gameObject.transform.GetChild (0).name);
								
						}
						
	}
	void OnTriggerExit(Collider other) {
		
	}
	public void AvoidObstacle(int obstacleId,float avoidTime){
		iTween.Stop (this.gameObject);
		iTween.MoveTo (this.gameObject, iTween.Hash ("oncomplete", "MovePath", "path", iTweenPath.GetPath ("obstacle"+obstacleId), "orienttopath", true, "easetype", iTween.EaseType.linear, "time", avoidTime));

	}
	// Update is called once per frame
	void Update () {
	}
	public void AnimationCompleteEvent()
	{
	}	

}
