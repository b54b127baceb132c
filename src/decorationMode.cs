/*
 * Decoration mode. It shows the exit button, home label and wall buttons, hides the room,
 * camera-rotate, quests, oven and chest controls, and hands start and end work to
 * GameScene.DecorationStart and DecorationEnd.
 */
using util;
using UnityEngine;

public class DecorationMode : GameMode {

	public DecorationMode (GameScene gameScene) : base(gameScene) {
		objectsToShowOnStart.Add(gameScene.exitDecorModeBtn.gameObject);
		objectsToShowOnStart.Add(gameScene.homeLabel.gameObject);
		objectsToShowOnStart.Add(gameScene.wallButtonsContainer);
		objectsToHideOnStart.Add(gameScene.RoomButtonsContainer);
		objectsToHideOnStart.Add(gameScene.cameraRotateButtonsContainer);
		objectsToHideOnStart.Add(gameScene.questsBtn.gameObject);
		objectsToHideOnStart.Add(gameScene.ovenButton.gameObject);
		objectsToHideOnStart.Add (gameScene.chestButton.gameObject);

		operationsOnStart = gameScene.DecorationStart;
		operationsOnEnd = gameScene.DecorationEnd;
	}
	public override bool CanStartMode () {
		// Refused while viewing a friend's cage, with a toast in its place.
		if (Global.currentViewMode == Global.ViewMode.viewModeFriend) {
			Util.ShowToastMassage (StringsConstants.cantDragInFriendsCage, Color.white, UtilConstants.TOAST_TIME);
			return false;
		}
		return true;
	}
}
