/*
 * A dirt object the player cleans away. Init attaches a looping smell particle effect and records
 * the base scale. MouseDown enlarges the object, and MouseUp restores its scale and starts a tween
 * that lifts and spins it. When the lift finishes, onActionCompleted stops the particles and hands
 * the object to CleanManager for removal. Start makes its collider ignore the colliders of item
 * objects whose type is UNDER_ITEM.
 */
using item;
using manager;
using UnityEngine;
using UnityEngine.EventSystems;

public class DirtItem : ItemController {
    private ParticleSystem smokeParticles;

    private GameScene gameScene;

    private Vector3 baseScale;
    void Start () {
		gameScene = GameScene.instance;
		
		//Ignore colliding with under items
		for (int i = 0; i < DataManager.GetInstanse().itemObjects.Count; i++) {
			if(DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>() != null &&
				DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>().itemData.itemTypeString.Equals(data.ItemData.UNDER_ITEM))
			{
				Physics.IgnoreCollision(GetComponent<Collider>(), DataManager.GetInstanse().itemObjects[i].GetComponent<ItemController>().GetComponent<Collider>());
			}
		}
	}

	public void Init() {
		var prefab = Resources.Load("Prefabs/Smelling Particle") as GameObject;
		// Instantiating the prefab's ParticleSystem component yields a separate copy for each dirt
		// object, so stopping one copy leaves the others running.
		smokeParticles = (ParticleSystem)Instantiate(prefab.GetComponent<ParticleSystem>());
		smokeParticles.loop = true;
		smokeParticles.Play();
		// Parenting with a zero local position makes the smoke follow the dirt.
		smokeParticles.transform.parent = gameObject.transform;
		smokeParticles.transform.localPosition = Vector3.zero;

        // MouseUp restores this scale, so Init must run before MouseUp; otherwise the default zero
        // vector would shrink the object to nothing.
        baseScale = gameObject.transform.localScale;
    }

	private bool MouseDown(){ 
        gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        return true;
	}

	public bool MouseUp() {
        gameObject.transform.localScale = baseScale;
		// iTween calls onActionCompleted on this object by its name when the 0.5 s lift ends, so
		// renaming that method stops the dirt from being removed.
		iTween.MoveTo(gameObject, iTween.Hash("y", 0.3f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "onActionCompleted", "time", 0.5f));
		// iTween's RotateBy amount counts whole turns, so the object makes 1.5 turns over 1.5 s
		// and is removed about a third of the way through the spin.
		iTween.RotateBy(gameObject, iTween.Hash("y",1.5, "easetype", iTween.EaseType.linear, "time", 1.5f));
        return true;
	}

	private bool MouseDrag(){
        return false;
	}
	private void onActionCompleted()
	{
		RemoveSmokeParticles();
		manager.CleanManager.GetInstance().RemoveDirt(gameObject);
	}
	public void RemoveSmokeParticles() {
		if (smokeParticles != null) {
			smokeParticles.Stop();
			smokeParticles.Clear ();
		}
	}
	
	void Update() {
	}

	void FixedUpdate() {
	}

    void OnTriggerStay(Collider other) {
	}
	void OnTriggerExit(Collider other) {
	}
	void OnTriggerEnter(Collider other) {
	}
}
