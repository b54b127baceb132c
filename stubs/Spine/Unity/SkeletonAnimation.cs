// Stand-in for the Spine engine part's SkeletonAnimation: holds a skeleton and its animation state and advances them each frame; draws nothing.
using Spine;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public Spine.AnimationState state;
	public Skeleton skeleton;
	public bool loop;
	public bool calculateNormals;
	string animationName;

	public Skeleton Skeleton { get { return skeleton; } }

	// setting a name plays it on track 0 when the skeleton has it; the name is kept either way
	public string AnimationName
	{
		get { return animationName; }
		set
		{
			animationName = value;
			if (state != null && value != null && state.data.skeletonData.FindAnimation(value) != null) state.SetAnimation(0, value, loop);
		}
	}

	public void Initialize(bool overwrite)
	{
		if ((skeleton != null && !overwrite) || skeletonDataAsset == null) return;
		skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData());
		if (state == null) state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
		if (state.GetCurrent(0) == null) AnimationName = animationName;
	}

	void Update()
	{
		if (skeleton == null) return;
		state.Update(Time.deltaTime);
		state.Apply(skeleton);
	}
}
