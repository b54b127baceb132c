using UnityEngine;

/// <summary>
/// Has no behaviour; obstacles are handled by RunningObstacle.
/// </summary>
public class RunningGameObstacle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
