/*
 * Shows a reward's chest image. Init looks up the chest by the reward value's id and, if it
 * exists, records its URL and path. The next Update starts the load once, and the callback takes
 * the loaded texture from DataLoader by path.
 */
using UnityEngine;
using manager;
using loader;

public class SuccessRewardItem : MonoBehaviour
{

	RewardData rewardData;
	public UITexture chestTexture;
	bool downloadImageChest = false;
	string imgUrlChest = string.Empty;
	string pathChest = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (downloadImageChest) {
			AssetManager.GetInstance ().LoadImage (imgUrlChest, pathChest, ImgDownloadCompleteChest);
			downloadImageChest = false;
		}
	}
	
	public void ImgDownloadCompleteChest (string path)
	{
		// Falls back to a UITexture on this object; if there is none, the loaded image is ignored.
		if (chestTexture == null) {
			chestTexture = GetComponent<UITexture> ();
			if (chestTexture == null) {
				return;
			}
		}
		chestTexture.mainTexture = DataLoader.getInstance ().textures [path];
	}

	public void Init(RewardData data)
	{
		rewardData = data;
		ChestData chest = ChestManager.GetInstance ().GetChestDataById (rewardData.valueObject.id);

		if (chest != null) {
			InitChestImageLoad (chest.Url, chest.Path);
		}
	}
	
	public void InitChestImageLoad(string imgUrl, string path)
	{
		downloadImageChest = true;
		imgUrlChest = imgUrl;
		pathChest = path;
	}
	
}
