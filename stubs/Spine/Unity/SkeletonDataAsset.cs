// Stand-in for the Spine engine part's skeleton and atlas assets: hold the exported files and read the skeleton once, until Reset.
using Spine;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
	public AtlasAsset[] atlasAssets;
	public MyTextAsset skeletonJSON;
	public float scale = 0.01f;

	SkeletonData skeletonData;
	AnimationStateData stateData;

	public void Reset()
	{
		skeletonData = null;
		stateData = null;
	}

	internal SkeletonData GetSkeletonData()
	{
		if (skeletonData == null) skeletonData = SkeletonData.Read(skeletonJSON == null ? null : skeletonJSON.text, scale);
		return skeletonData;
	}

	public AnimationStateData GetAnimationStateData()
	{
		if (stateData == null) stateData = new AnimationStateData(GetSkeletonData());
		return stateData;
	}
}

public class AtlasAsset : ScriptableObject
{
	public MyTextAsset atlasFile;
	public Material[] materials;

	// drops a read atlas; nothing is drawn here, so no atlas is ever read
	public void Reset() { }
}
