/*
 * Renders one reward entry. Init resets the stored image URL and path, then picks a layout by
 * reward type. Plain types show a built-in sprite with the reward count. Creatures hide the sprite
 * and request the creature's large image, and the download callback fills rewardTexture. A
 * separate card layout colours its backgrounds and rarity label from a bird's RarityId.
 * InitChestImageLoad queues a download that Update starts on the next frame.
 */
using loader;
using manager;
using UnityEngine;
using util;
using data;

public class RewardItem : MonoBehaviour
{
    public UISprite rewardImage;
    public UILabel rewardLabel;

    public UITexture rewardTexture;
    public UITexture CardRewardTexture;

    private string imgUrl = string.Empty;
    private string path = string.Empty;

    private int DefaultTokenId = -1;
    private bool downloadImage = false;
    private ChestData chestData;

    public Color commonColor;
    public Color uncommonColor;
    public Color epicColor;
    public Color legendaryColor;
    public Color rareColor;

    public UISprite CardBgDynamic;
    public UISprite CardBgInner;
    public UILabel rarity;

    public GameObject DefaultContainer;
    public GameObject CardContainer;

    public Color lightRarityTextColor;
    public Color darkRarityTextColor;

    void Start() {
    }

    /// <summary>
    /// A type that none of the branches match changes nothing except clearing path and imgUrl.
    /// Containers and images keep whatever state they had before.
    /// </summary>
    public void Init(RewardData data) {
        path = string.Empty;
        imgUrl = string.Empty;
        // Exp, coin, diamond, food and bone share one layout: sprite visible, texture hidden and
        // the label set to the count. Only the sprite name differs between them.
        if (data.type.Equals(RewardManager.TYPE_EXP)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = "exp";
            rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_COIN)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = "coin";
            rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_DIAMOND)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = "feather";
            rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_FOOD)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = "hungerIcon";
            rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_BONE)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = "bone";
            rewardLabel.text = data.valueObject.count.ToString();
        } else if (data.type.Equals(RewardManager.TYPE_CREATURE)) {
            ShowDefaultContainer();
            rewardTexture.gameObject.SetActive(true);
            rewardImage.gameObject.SetActive(false);
            rewardLabel.text = data.valueObject.count.ToString();
            // The image key is the creature's numeric id as text, resolved through the dog_big URL
            // and path scheme. The label still shows the count.
            AssetManager.GetInstance().LoadImage(
               Util.getLoadUrlByType("dog_big", data.valueObject.id.ToString()),
              Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
        }
    }

    /// <summary>
    /// Both methods only activate their container and never hide the other one, so a reused item
    /// needs each container's state set explicitly.
    /// </summary>
    public void ShowDefaultContainer() {
        DefaultContainer.SetActive(true);
    }

    public void ShowCardContainer() {
        CardContainer.SetActive(true);
    }

    /// <summary>
    /// Maps RarityId 1 to 5 to the common, uncommon, rare, epic and legendary colours. Common uses
    /// the dark text colour and the rest use the light one. Any other id leaves the previous
    /// colours and text in place.
    /// </summary>
    public void SetCardDynamicBgColorByRarityId(ShopBirdData birdData) {
        if (birdData.RarityId == 1) {
            CardBgDynamic.color = commonColor;
            CardBgInner.color = commonColor;
            rarity.text = StringsConstants.RARITY_COMMON;
            rarity.color = darkRarityTextColor;
        } else if (birdData.RarityId == 2) {
            CardBgDynamic.color = uncommonColor;
            CardBgInner.color = uncommonColor;
            rarity.text = StringsConstants.RARITY_UNCOMMON;
            rarity.color = lightRarityTextColor;
        }

        if (birdData.RarityId == 3) {
            CardBgDynamic.color = rareColor;
            CardBgInner.color = rareColor;
            rarity.text = StringsConstants.RARITY_RARE;
            rarity.color = lightRarityTextColor;
        }

        if (birdData.RarityId == 4) {
            CardBgDynamic.color = epicColor;
            CardBgInner.color = epicColor;
            rarity.text = StringsConstants.RARITY_EPIC;
            rarity.color = lightRarityTextColor;
        }

        if (birdData.RarityId == 5) {
            CardBgDynamic.color = legendaryColor;
            CardBgInner.color = legendaryColor;
            rarity.text = StringsConstants.RARITY_LEGENDARY;
            rarity.color = lightRarityTextColor;
        }
    }

    /**
     * Init loading image
     */
    public void InitChestImageLoad(string imgUrl, string path) {
        downloadImage = true;
        this.imgUrl = imgUrl;
        this.path = path;
    }

    public void ImgDownloadComplete(string path) {
        // Unity overloads == so that a destroyed component compares equal to null. This check
        // returns early for callbacks that arrive after the item has been destroyed.
        if (this == null)
            return;

        if (rewardTexture == null) {
            rewardTexture = GetComponent<UITexture>();
            if (rewardTexture == null) return;
        }
        // Reads the downloaded texture from the loader's dictionary using the path passed to this
        // callback, not the path field.
        rewardTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    public void SetTokenImage(int tokeId) {
        // A tokeId of -1 shows the placeholder sprite. Any other id selects the sprite named gene_
        // followed by the id; for example, 7 gives gene_7.
        if (tokeId == DefaultTokenId) {
            rewardImage.spriteName = "questionToken";
        } else {
            rewardImage.spriteName = "gene_" + tokeId;
        }
    }

    void Update() {
        // Starts one download each time the flag is set, using the imgUrl and path stored by
        // InitChestImageLoad. The result arrives in ImgDownloadComplete.
        if (downloadImage) {
            AssetManager.GetInstance().LoadImage(imgUrl, path, ImgDownloadComplete);
            downloadImage = false;
        }
    }
}
