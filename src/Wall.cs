/*
 * Makes this collider a trigger with a kinematic Rigidbody frozen in place, and puts its index in
 * GameScene.wallMouseOver while the mouse is over it.
 */
using UnityEngine;

public class Wall : MonoBehaviour {
	private Rigidbody rigidbody ;
	public int wallindex;
	// Use this for initialization
	void Start () {
		// The index is the one digit after the tag's length in the name. For tag "Wall" and name
		// "Wall3", it is 3.
		wallindex =int.Parse( gameObject.name.Substring(gameObject.tag.Length,1));
		GetComponent<Collider>().isTrigger =true; 
		if (rigidbody ==null ){
			rigidbody =gameObject.AddComponent<Rigidbody>();
			rigidbody.isKinematic =true;
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			rigidbody.useGravity =false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnMouseOver(){
		GameScene.wallMouseOver =  wallindex;
	}
}
