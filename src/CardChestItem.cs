/*
 * Fills one reward card: the bird behind the card id sets the colours and rarity text, the count
 * label shows "x" and the amount, and the picture loads asynchronously into DogTexture through
 * ImgDownloadComplete.
 */
using UnityEngine;
using data;
using DG.Tweening;
using util;
using manager;

public class CardChestItem : MonoBehaviour {

	public UILabel Name;
	public UILabel Rarity;
	public UILabel countLabel;
	public UISprite DynamicBg;
	public UISprite TitleBg;
	public UITexture DogTexture;

	public Color commonColor;
	public Color uncommonColor;
	public Color epicColor;
	public Color legendaryColor;
	public Color rareColor;

	public Color TitleCommonColor;
	public Color TitleUncommonColor;
	public Color TitleEpicColor;
	public Color TitleLegendaryColor;
	public Color TitleRareColor;

	void Start () {
	}

    void Update()
    {

    }

    /// <summary>
    /// The card id must resolve in ShopDataManager, since the lookup result is used without a null
    /// check. For example, a reward of 3 cards shows "x3".
    /// </summary>
    public void Init(RewardData rewardData)
    {
        ShopBirdData shopBirdData = ShopDataManager.GetInstance().GetDogByCardId(rewardData.valueObject.id);
        SetCardDynamicBgColorByRarityId(shopBirdData);

        AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", rewardData.valueObject.id.ToString()), Util.getLoadPathByType("dog"), ImgDownloadComplete);
        countLabel.text = "x" + rewardData.valueObject.count.ToString();
    }

    /// <summary>
    /// Rarity ids 1 to 5 map to common, uncommon, rare, epic and legendary. The background, title
    /// background and count share one colour, while the name uses the matching title colour. Any
    /// other id leaves the colours and texts as they were.
    /// </summary>
    public void SetCardDynamicBgColorByRarityId(ShopBirdData shopBirdData)
    {
        if (shopBirdData.RarityId == 1)
        {
            DynamicBg.color = commonColor;
            TitleBg.color = commonColor;
			countLabel.color = commonColor;
			Name.color = TitleCommonColor;
            Rarity.text = StringsConstants.RARITY_COMMON;
            Name.text = shopBirdData.Title;
        }
        else if (shopBirdData.RarityId == 2)
        {
            DynamicBg.color = uncommonColor;
            TitleBg.color = uncommonColor;
			countLabel.color = uncommonColor;
			Name.color = TitleUncommonColor;
            Name.text = shopBirdData.Title;
            Rarity.text = StringsConstants.RARITY_UNCOMMON;
        }

        if (shopBirdData.RarityId == 3)
        {
            DynamicBg.color = rareColor;
            TitleBg.color = rareColor;
			countLabel.color = rareColor;
			Name.color = TitleRareColor;
            Name.text = shopBirdData.Title;
            Rarity.text = StringsConstants.RARITY_RARE;
        }

        if (shopBirdData.RarityId == 4)
        {
            DynamicBg.color = epicColor;
            TitleBg.color = epicColor;
			countLabel.color = epicColor;
			Name.color = TitleEpicColor;
            Name.text = shopBirdData.Title;
            Rarity.text = StringsConstants.RARITY_EPIC;
        }

        if (shopBirdData.RarityId == 5)
        {
            DynamicBg.color = legendaryColor;
            TitleBg.color = legendaryColor;
			countLabel.color = legendaryColor;
			Name.color = TitleLegendaryColor;
            Name.text = shopBirdData.Title;
            Rarity.text = StringsConstants.RARITY_LEGENDARY;
        }
    }

    /// <summary>
    /// Can run after the item is destroyed; Unity's overloaded == then makes this equal null, so
    /// the callback returns without touching the object.
    /// </summary>
    public void ImgDownloadComplete(string path)
    {
        if (this == null)
        {
            return;
        }
        // Falls back to a UITexture on this object when the field isn't assigned, and stops if
        // neither exists.
        if (DogTexture == null)
        {
            DogTexture = GetComponent<UITexture>();
            if (DogTexture == null)
            {
                return;
            }
        }
        // Reads the texture that the loader stored under the same path.
        DogTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }
}
