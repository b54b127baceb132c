/*
 * Shows one reward entry. Init reads the reward type and shows either a named sprite (exp, coin,
 * diamond, food, bone) or a texture (chest, creature, card), and writes the count into the label.
 * Texture images are loaded through AssetManager.LoadImage, with ImgDownloadComplete as the
 * callback; the callback reads the finished texture from DataLoader's texture table by path. Chest
 * images are not requested inside Init. Init stores the url and path through InitChestImageLoad,
 * and the next Update starts the load. SetTokenImage works apart from Init and only changes the
 * sprite name.
 */
using UnityEngine;
using loader;
using manager;
using util;
using data;

public class ChestRewardItem : MonoBehaviour {
	public UISprite rewardImage;
	public UILabel rewardLabel;
	public UITexture rewardTexture;
	/// <summary>
	/// InitChestImageLoad sets this flag and Update clears it, so each chest request starts one
	/// image load, on the frame after it was made.
	/// </summary>
	private bool downloadImage = false;
	private ChestData chestData;
	private string imgUrl = string.Empty;
	private string path = string.Empty;
	/// <summary>
	/// Token id for "no token"; SetTokenImage shows a placeholder sprite for it.
	/// </summary>
	private int DefaultTokenId = -1;

	void Start () {
		
	}
	
	/// <summary>
	/// Each matched branch turns on one of the sprite or the texture, turns the other off, and sets
	/// the label to the reward count. A type that matches no branch leaves all three widgets as
	/// they were.
	/// </summary>
	public void Init(RewardData data) {
		this.path = string.Empty;
		this.imgUrl = string.Empty;
		
		if (data.type.Equals(RewardManager.TYPE_EXP)) {
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			
			rewardImage.spriteName = "exp";
			this.rewardLabel.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_COIN)) {
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);

			rewardImage.spriteName = "coin";
			this.rewardLabel.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_DIAMOND)) {
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
			
            rewardImage.spriteName = "feather";
            this.rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_FOOD)) {
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			
			rewardImage.spriteName = "hungerIcon";
			this.rewardLabel.text = data.valueObject.count.ToString();
		} else if(data.type.Equals(RewardManager.TYPE_BONE)) {
			rewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			
			rewardImage.spriteName = "bone";
			this.rewardLabel.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_CHEST)) {
			// When the chest id is unknown, the texture is still shown, but no image load is
			// queued for it.
			this.rewardTexture.gameObject.SetActive(true);
			this.rewardImage.gameObject.SetActive(false);
			this.rewardLabel.text = data.valueObject.count.ToString();
			ChestData chestData = ChestManager.GetInstance().GetChestDataById(data.valueObject.id);
			if (chestData != null) {
				InitChestImageLoad(chestData.Url, chestData.Path);
			}
		} else if (data.type.Equals(RewardManager.TYPE_CREATURE)) {
			this.rewardTexture.gameObject.SetActive(true);
			this.rewardImage.gameObject.SetActive(false);
			this.rewardLabel.text = data.valueObject.count.ToString();            
			// Creature and card images are requested at once, with the "dog_big" or "dog" type
			// keys. The callback fills the texture when the load finishes.
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", data.valueObject.id.ToString()), Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
        }else if (data.type.Equals(RewardManager.TYPE_CARD)) {
            CardData cardData = ShopDataManager.GetInstance().GetCardById(data.valueObject.id);
            this.rewardTexture.gameObject.SetActive(true);
            this.rewardImage.gameObject.SetActive(false);
            // Example: a card named Rex with count 2 gives "Rex 2"; with no card data the label is
            // just "2".
            this.rewardLabel.text = (cardData != null ? cardData.cardName + " " : string.Empty) + data.valueObject.count.ToString();
            AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", data.valueObject.id.ToString()), Util.getLoadPathByType("dog"), ImgDownloadComplete);
        }
	}

	public void InitChestImageLoad(string imgUrl, string path) {
		this.downloadImage = true;
		this.imgUrl = imgUrl;
		this.path = path;
	}

	/// <summary>
	/// AssetManager.LoadImage calls this when a load finishes. Unity's overloaded equality makes
	/// this == null true once the component is destroyed, so a load that ends after the item is
	/// gone does nothing. If rewardTexture is unset, the method falls back to a UITexture on the
	/// same object.
	/// </summary>
	public void ImgDownloadComplete(string path) {
		if (this == null) {
			return;
		}
		if (this.rewardTexture == null) {
			this.rewardTexture = this.GetComponent<UITexture>();
			if (this.rewardTexture == null) {
				return;
			}
		}
		this.rewardTexture.mainTexture = DataLoader.getInstance().textures[path];
	}

	/// <summary>
	/// DefaultTokenId (-1) shows the question token. Any other id becomes "gene_" plus the id; for
	/// example, 3 gives gene_3.
	/// </summary>
	public void SetTokenImage(int tokeId) {
		if(tokeId == DefaultTokenId) {
			this.rewardImage.spriteName = "questionToken";
		} else {
			this.rewardImage.spriteName = "gene_"+tokeId;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The chest load starts here, one frame after Init. The flag is cleared right after, so
		// the load is not requested again on every frame.
		if(downloadImage) {
			AssetManager.GetInstance().LoadImage(imgUrl, path, ImgDownloadComplete);
			downloadImage = false;
		}
	}
}
