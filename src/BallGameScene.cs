/*
 * Plays a fetch game: a left click kicks the ball with an impulse, the dog walks after the ball
 * while it is in play, and a coroutine later stops the ball, allows the next kick and moves the
 * ball back to its start.
 */
using UnityEngine;
using System.Collections;

public class BallGameScene : MonoBehaviour {

	public GameObject playingDog;
	public GameObject ball;
	public GameObject stick;
	public GameObject bone;

	private Vector3 ballStartPos;
	private Vector3 dogPos;
	private Vector3 walkPos;
	private bool canPut;


	// Use this for initialization
	void Start () {
		ballStartPos = new Vector3 (0,0.1f,-12.5f);
		dogPos = playingDog.transform.position;
		canPut = true;
	}
	
	

	public void putBall ()
	{
		if (canPut) {
			canPut = false;
			ball.GetComponent<Rigidbody> ().AddForce (Vector3.up *1.5f+Vector3.forward*2, ForceMode.Impulse);
			// Cancels a previous StopBall, so a kick made during its second wait also drops that
			// pending reset to the start position.
			StopAllCoroutines();
			StartCoroutine(StopBall());
			}
	
	}

	// Update is called once per frame
	void Update () {
	

		if (Input.GetMouseButtonDown (0)) {
			putBall();
				}
		walkPos = new Vector3 (ball.transform.position.x, dogPos.y, ball.transform.position.z - 0.5f);

		if (!canPut && ball.transform.position != ballStartPos) {
			playingDog.GetComponent<LaserPlayingDog>().WalkToPosition(walkPos);
		}
	}

	IEnumerator StopBall ()
	{

		yield return new WaitForSeconds (3.5f);
		ball.GetComponent<Rigidbody> ().Sleep ();
		canPut = true;
		yield return new WaitForSeconds (3.5f);
		ball.transform.position = ballStartPos;
	}


	public void WalkBackAfterComplete(){
		playingDog.GetComponent<LaserPlayingDog>().WalkToPosition(dogPos);
	}

}
