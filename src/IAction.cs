/// <summary>
/// A node of a dog's action tree, on one animation layer.
/// </summary>
public interface IAction
{
	GameScene gameScene { get; set; }

	DogAI dog { get; set; }

	string actionName { get; set; }

	int layerIndex { get; set; }
}
