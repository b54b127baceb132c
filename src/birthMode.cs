/*
 * Hatching mode. While active it blocks dialogs, hides the full-screen button and main view, and
 * closes any open SemiDialog.
 */
using UnityEngine;

public class BirthMode : GameMode {
	public BirthMode (GameScene gameScene) : base(gameScene) {
		this.blockDialogs = true;
		objectsToHideOnStart.Add(gameScene.fullScreenBtn.gameObject);
		operationsOnStart = () => {
			gameScene.showMainViewFlag = false;
			if(SemiDialog.GetCurDialog () != null){
				SemiDialog.GetCurDialog ().Hide ();
			}
			// The skip button shows only with no tutorial or past step 14, and operationsOnEnd
			// hides it in every case.
			if(manager.TutorialManager.instance == null || manager.TutorialManager.instance.currentStepIndex > 14){
				gameScene.hatchSkipBtn.gameObject.SetActive (true);
			}
		};
		operationsOnEnd = () => {
			gameScene.showMainViewFlag = true;
			gameScene.hatchSkipBtn.gameObject.SetActive (false);
		};
	}	
}
