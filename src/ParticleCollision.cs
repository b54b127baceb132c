/*
 * Bounces the scene's coin icon whenever one of this object's particles collides with something.
 */
using UnityEngine;
using util;

public class ParticleCollision : MonoBehaviour {

	void OnParticleCollision (GameObject other) {
		Util.BounceIcon (GameScene.instance.coinIcon);	
	}

	
}
