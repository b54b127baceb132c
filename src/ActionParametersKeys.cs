/// <summary>
/// Keys of the values an action is started with (ActionParameters).
/// </summary>
public enum ActionParametersKeys
{
	targetPoint,
	targetTransform,
	angle,
	interactionPoint,
	isForce,
	actionType,
	minCompleteValue,
	maxCompleteValue,
	completeAction,
	failAction,
	targetReachedAction
}
