/// <summary>
/// An action or category that DogAI can choose: its value is its weight in the choice, and its
/// parent is the category it belongs to (null for a layer's root).
/// </summary>
public interface IAnimAction : IAction
{
	ActionCategory parentAction { get; set; }

	float value { get; set; }

	void UpdateValue();
}
