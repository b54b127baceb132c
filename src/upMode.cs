/// <summary>
/// Has an empty start action and no lists, so starting it only ends the prior mode.
/// </summary>
public class UpMode : GameMode {

	public UpMode(GameScene gameScene) : base(gameScene) {
		operationsOnStart = () => {
		};
	}
}
