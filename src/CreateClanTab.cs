using UnityEngine;

/// <summary>
/// Tab behaviour with no logic yet.
/// </summary>
public class CreateClanTab : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
