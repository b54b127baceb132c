using UnityEngine;

/// <summary>
/// Text and bytes of a Spine atlas or skeleton file, which the game sets itself when it builds
/// the Spine assets in code.
/// </summary>
public class MyTextAsset
{
	public string text;
	public byte[] bytes;
	public string name;

	public MyTextAsset()
	{
	}

	public MyTextAsset(TextAsset asset)
	{
		text = asset.text;
		bytes = asset.bytes;
		name = asset.name;
	}
}
