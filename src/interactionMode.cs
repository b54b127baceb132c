/// <summary>
/// Interaction mode: if started during a close-up view it runs CloseUpStarted at once, and its
/// close-up hooks toggle the main view flag and the full-screen button.
/// </summary>
public class InteractionMode : GameMode {

	public InteractionMode (GameScene gameScene) : base(gameScene) {
		operationsOnStart = () => {
			if(manager.GameModeManager.instance.IsCloseUpView()){
				CloseUpStarted();
			}
		};
	}

	public override void CloseUpStarted(){
		base.CloseUpStarted ();
		gameScene.showMainViewFlag = false;
		gameScene.fullScreenBtn.gameObject.SetActive (false);
	}

	public override void CloseUpEnded(){
		base.CloseUpEnded ();
		gameScene.showMainViewFlag = true;
		gameScene.fullScreenBtn.gameObject.SetActive (true);
	}
}
