/*
 * Breeding mode. While active it hides the full-screen button and main view and disables the
 * nest's collider.
 */
using UnityEngine;

public class BreedMode : GameMode {
	private Nest nest;

	public BreedMode (GameScene gameScene) : base(gameScene) {
		objectsToHideOnStart.Add(gameScene.fullScreenBtn.gameObject);
		operationsOnStart = () => {
			gameScene.showMainViewFlag = false;
			this.nest = manager.QuestsBreedManager.GetInstance ().nest;
			if(this.nest != null){
				this.nest.GetComponent <Collider>().enabled = false;
			}
		};
		operationsOnEnd = () => {
			gameScene.showMainViewFlag = true;
			// The nest is fetched again instead of reusing the one from start, and a null nest is
			// skipped.
			this.nest = manager.QuestsBreedManager.GetInstance ().nest;
			if(this.nest != null){
				this.nest.GetComponent <Collider>().enabled = true;
			}
		};
	}
}
