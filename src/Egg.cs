/*
 * Holds a bird data record; its Start and Update do nothing.
 */
using UnityEngine;

public class Egg : MonoBehaviour {

    public data.BirdData dogData { get; set; }

    void Start () 
	{
	
	}
	

	void Update () 
	{
	
	}
}
