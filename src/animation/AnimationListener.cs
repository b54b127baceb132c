/*
 * Callback that receives the acting AnimationController and one of its KeyFrame values.
 */
namespace animation {
	public delegate void AnimationListener(AnimationController pActor, AnimationController.KeyFrame pFrame);
}
