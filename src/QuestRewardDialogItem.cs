/*
 * Simpler reward cell that shows a sprite and an amount label for exp, coin and diamond rewards,
 * or loads an image into rewardTexture for chest, creature and card rewards. Creature and card
 * images are requested from Init, while the chest image is requested from Update one frame later.
 * ImgDownloadComplete then puts the cached texture in place.
 */
using UnityEngine;
using System;

using util;
using manager;
using data;
using loader;

public class QuestRewardDialogItem : MonoBehaviour {
	
	public UISprite rewardImage;
	public UILabel rewardLabel;
	public UITexture rewardTexture;

	private bool downloadImage;
	private ChestData chestData;
	private string imgUrl = string.Empty;
	private string path = string.Empty;

	private int DefaultTokenId = -1;

	void Start()
	{
	}
	public void Init(RewardData data)
	{
		// Clears the chest URL and path left from a previous reward before a branch is chosen.
		path = string.Empty;
		imgUrl = string.Empty;
		
		if (data.type.Equals(RewardManager.TYPE_EXP))
		{
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "reward_exp";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		else if (data.type.Equals(RewardManager.TYPE_COIN))
		{
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "coin";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		else if (data.type.Equals(RewardManager.TYPE_DIAMOND))
		{
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "feather";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		else if (data.type.Equals(RewardManager.TYPE_CHEST))
		{
			rewardTexture.gameObject.SetActive(true);
			rewardImage.gameObject.SetActive(false);
			// Unlike QuestReward, this cell puts chest and card amounts into rewardLabel.
			rewardLabel.text = data.valueObject.count.ToString();
			ChestData chestData = ChestManager.GetInstance().GetChestDataById(data.valueObject.id);
			if (chestData != null)
			{
				InitChestImageLoad(chestData.Url, chestData.Path);
			}
		}
		else if (data.type.Equals(RewardManager.TYPE_CREATURE))
		{
			rewardTexture.gameObject.SetActive(true);
			rewardImage.gameObject.SetActive(false);
			rewardLabel.text = data.valueObject.count.ToString();
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", data.valueObject.id.ToString() ),
				Util.getLoadPathByType("dog_big"), 
				new AssetManager.DownloadCompleted(ImgDownloadComplete));
		}
		else if (data.type.Equals(RewardManager.TYPE_CARD))
		{
			// A found card gives a label made of its name, a space and the amount; an unknown card
			// id shows the amount alone.
			CardData cardData = ShopDataManager.GetInstance().GetCardById(data.valueObject.id);
			rewardTexture.gameObject.SetActive(true);
			rewardImage.gameObject.SetActive(false);
			rewardLabel.text = (cardData != null ? cardData.cardName + " " : string.Empty) + data.valueObject.count.ToString();
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", data.valueObject.id.ToString() ),
												Util.getLoadPathByType("dog"), 
				                                new AssetManager.DownloadCompleted(ImgDownloadComplete));
		}
	}
	
	public void InitChestImageLoad(string imgUrl, string path)
	{
		downloadImage = true;
		this.imgUrl = imgUrl;
		this.path = path;
	}
	
	public void ImgDownloadComplete(string path)
	{
		// True for a destroyed component under Unity's overloaded ==, so late downloads are
		// dropped; a missing rewardTexture is looked up on this object before giving up.
		if (this == null)
		{
			return;
		}
		
		if (rewardTexture == null)
		{
			rewardTexture = GetComponent<UITexture>();
			if (rewardTexture == null)
			{
				return;
			}
		}
		
		rewardTexture.mainTexture = DataLoader.getInstance().textures[path];
	}
	
	public void SetTokenImage(int tokeId) 
	{
		// An id of -1 shows the question-mark token, and any other id shows the matching gene
		// sprite, such as "gene_2" for 2.
		if (tokeId == DefaultTokenId) 
		{
			rewardImage.spriteName = "questionToken";
		} 
		else 
		{
			rewardImage.spriteName = "gene_" + tokeId;
		}
	}

	void Update ()
	{
		// Sends the chest image request set up by InitChestImageLoad once, then clears the flag.
		if (downloadImage)
		{
			AssetManager.GetInstance().LoadImage(imgUrl, path, new AssetManager.DownloadCompleted(ImgDownloadComplete));
			downloadImage = false;
		}
	}
}
