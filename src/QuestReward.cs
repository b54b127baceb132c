/*
 * Renders a single reward cell whose look depends on the reward type in RewardData. Currency and
 * experience rewards show a built-in sprite with the amount, while chests, creatures and items
 * show a downloaded image with an optional count badge. Cards switch to a card layout with a
 * rarity frame, a gene sprite, a star row and a card image. Chest and card images are requested
 * from Update on the frame after Init sets a flag, while creature and item images are requested
 * inside Init. The completion callbacks put the loaded texture from DataLoader's cache into the
 * UITextures.
 */
using UnityEngine;
using System;

using util;
using manager;
using data;
using loader;

public class QuestReward : MonoBehaviour {

	public UISprite rewardImage;
	public UITexture rewardTexture;
	public UITexture CardRewardTexture;
	public UITexture ItemRewardTexture;
	public UILabel rewardLabel;

	/// <summary>
	/// Set by InitChestImageLoad and cleared by Update after the chest image request is made.
	/// </summary>
	private bool downloadImage;
	private ChestData chestData;
	private string imgUrl = string.Empty;
	private string path = string.Empty;
	private ShopBirdData dogData;
	/// <summary>
	/// Card counterpart of downloadImage; downloadCardImageUrl is kept so ImgCardDownloadComplete
	/// can match the completed path against it.
	/// </summary>
	private bool downloadCardImage;
	private string downloadCardImageUrl;

	/// <summary>
	/// Token id that SetTokenImage shows as the question-mark sprite.
	/// </summary>
	private int DefaultTokenId = -1;
	
	public Color commonColor;
	public Color uncommonColor;
	public Color epicColor;
	public Color legendaryColor;
	public Color rareColor;

	public static readonly string CARD_COMMON = "card_common_mini";
	public static readonly string CARD_UNCOMMON = "card_uncommon_mini";
	public static readonly string CARD_RARE = "card_rare_mini";
	public static readonly string CARD_EPIC = "card_epic_mini";
	public static readonly string CARD_LEGENDARY = "card_legendary_mini";

	public static readonly string CARD_COMMON_DISABLED = "card_common_mini_disabled";
	public static readonly string CARD_UNCOMMON_DISABLED = "card_uncommon_mini_disabled";
	public static readonly string CARD_RARE_DISABLED = "card_rare_mini_disabled";
	public static readonly string CARD_EPIC_DISABLED = "card_epic_mini_disabled";
	public static readonly string CARD_LEGENDARY_DISABLED = "card_legendary_mini_disabled";

	public UISprite CardBgDynamic;
	public UISprite DefaultDynamic;
	public UISprite CardBgInner;
	public UILabel rarity;

	public GameObject DefaultContainer;
	public GameObject CardContainer;
	public Color lightRarityTextColor;
	public Color darkRarityTextColor;
	public UISprite geneImage;
	public UIGrid starGrid;
	public GameObject starPrefab;
	public UISprite cardCountBg;
	public UILabel cardCountLabel;

	public UISprite defaultCountBg;
	public UILabel defaultCountLabel;

	void Start()
	{
	}
	public void Init(RewardData data)
	{
		// Clears the chest URL and path from a previous reward and hides DefaultDynamic; the chest
		// branch never shows it again, so chests appear without it.
		path = string.Empty;
		imgUrl = string.Empty;
		HideDefaultDynamic();

		// Every non-card branch calls ShowDefaultContainer, which also hides the card count badge.
		if (data.type.Equals(RewardManager.TYPE_EXP))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "reward_exp";
			rewardLabel.text = data.valueObject.count.ToString();
		}

		if (data.type.Equals(RewardManager.TYPE_FOOD))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "hungerIcon";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		else if (data.type.Equals(RewardManager.TYPE_COIN))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "coin";
			rewardLabel.text = data.valueObject.count.ToString();
		}

		else if (data.type.Equals(RewardManager.TYPE_BONE))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "bone";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		
		else if (data.type.Equals(RewardManager.TYPE_DIAMOND))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(true);
			rewardImage.spriteName = "feather";
			rewardLabel.text = data.valueObject.count.ToString();
		}
		else if (data.type.Equals(RewardManager.TYPE_CHEST))
		{
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(true);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(false);
			// The chest amount goes to the count badge, which is shown only for counts above 1,
			// instead of to rewardLabel.
			rewardLabel.text = string.Empty;
			ChestData chestData = ChestManager.GetInstance().GetChestDataById(data.valueObject.id);
			if (chestData != null)
			{
				InitChestImageLoad(chestData.Url, chestData.Path);
				ShowDefaultCount(data.valueObject.count);
			}
		}
		else if (data.type.Equals(RewardManager.TYPE_CREATURE))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(true);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(false);
			rewardLabel.text = data.valueObject.count.ToString();
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", data.valueObject.id.ToString() ),
				Util.getLoadPathByType("dog_big"), 
				new AssetManager.DownloadCompleted(ImgDownloadComplete));
		}
		else if (data.type.Equals(RewardManager.TYPE_ITEM))
		{
			ShowDefaultDynamic();
			ShowDefaultContainer();
			rewardTexture.gameObject.SetActive(false);
			ItemRewardTexture.gameObject.SetActive(true);
			rewardImage.gameObject.SetActive(false);
			rewardLabel.text = string.Empty;
			ShowDefaultCount(data.valueObject.count);
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("item", data.valueObject.id.ToString() ),
				Util.getLoadPathByType("item"), 
				new AssetManager.DownloadCompleted(ImgDownloadComplete));
		}
		else if (data.type.Equals(RewardManager.TYPE_CARD))
		{
			ShowDefaultDynamic();
			ShowCardContainer();
			// The card id is resolved to its shop creature. Its rarity picks the frame and the
			// star count, its gene picks the gene sprite, and its URL is stored for the deferred
			// card image load.
			ShopBirdData bird = ShopDataManager.GetInstance().GetDogByCardId(data.valueObject.id);
			dogData = bird;
			SetCardDynamicBgColorByRarityId(bird);
			rewardTexture.gameObject.SetActive(true);
			ItemRewardTexture.gameObject.SetActive(false);
			rewardImage.gameObject.SetActive(false);
			InitCardImageLoad();
			SetGeneImage(bird);
			SetCardDynamicBgColorByRarityId(bird);
			CreateStarView(bird);
			ShowCardCount(data.valueObject.count);
		}
	}

	public void ShowDefaultDynamic () {
		DefaultDynamic.gameObject.SetActive(true);
	}

	public void HideDefaultDynamic () {
		DefaultDynamic.gameObject.SetActive(false);
	}

	public void ShowCardBgDynamic () {
		CardBgDynamic.gameObject.SetActive(true);
	}

	public void HideCardBgDynamic () {
		CardBgDynamic.gameObject.SetActive(false);
	}

	public void ShowCardCount(int cardCount) {

		// Counts of 1 or less change nothing, so the badge keeps whatever state it had before.
		if (cardCount > 1) {
			cardCountBg.gameObject.SetActive(true);
			cardCountLabel.text=cardCount.ToString();
		}
	}

	public void ShowDefaultCount (int defaultCount) {
		if (defaultCount > 1) {
			defaultCountBg.gameObject.SetActive(true);
			defaultCountLabel.text=defaultCount.ToString();
		}
	}

	public void HideDefaultCount () {
		defaultCountBg.gameObject.SetActive (false);
	}

	public void HideCardCount () {
		cardCountBg.gameObject.SetActive(false);
	}

	public void SetGeneImage(ShopBirdData shopBirdData) {
		// A geneId of 4 gives the sprite name "gene_4".
		geneImage.spriteName = "gene_" + shopBirdData.geneId;
	}

	/// <summary>
	/// Rebuilds the star row: a RarityId of 3 clears the grid and adds three star prefabs, and 0 or
	/// less leaves it empty.
	/// </summary>
	public void CreateStarView(ShopBirdData shopBirdData) {
		ClearStarView ();
		for (int x=0;x<shopBirdData.RarityId;x++) {
			CreateStarItem ();
		}
	}

	public void ClearStarView() {
		while (starGrid.transform.childCount > 0) {
			NGUITools.Destroy (starGrid.transform.GetChild (0).gameObject);
		}
	}

	public void CreateStarItem() {
		// Logs the message and stack trace of a failed AddChild before rethrowing; Reposition lays
		// out the grid after each added star.
		try{
			NGUITools.AddChild (starGrid.gameObject, starPrefab);
		}catch(Exception e){
			UnityEngine.Debug.Log(e.Message);
			UnityEngine.Debug.Log(e.StackTrace);
			throw e;
		}
		starGrid.Reposition();
	}

	public void ShowDefaultContainer () {
		DefaultContainer.SetActive(true);
		HideCardCount();
	}

	public void ShowCardContainer () {
		CardContainer.SetActive(true);
	}

	/// <summary>
	/// Maps RarityId 1 to 5 onto the common to legendary frame sprites; any other value keeps the
	/// previous sprite.
	/// </summary>
	public void SetCardDynamicBgColorByRarityId (ShopBirdData birdData) {
		if (birdData.RarityId == 1) {
			CardBgDynamic.spriteName = CARD_COMMON;
		} else if (birdData.RarityId == 2) {
			CardBgDynamic.spriteName = CARD_UNCOMMON;
		} if (birdData.RarityId == 3) {
			CardBgDynamic.spriteName = CARD_RARE;
		} if (birdData.RarityId == 4) {
			CardBgDynamic.spriteName = CARD_EPIC;
		} if (birdData.RarityId == 5) {
			CardBgDynamic.spriteName = CARD_LEGENDARY;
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
		// Unity's overloaded == is true for a destroyed component, so a download that finishes
		// after this cell is gone is ignored.
		if (this == null)
		{
			return;
		}

		if (rewardTexture == null && ItemRewardTexture == null)
		{
			rewardTexture = GetComponent<UITexture>();
			if (rewardTexture == null && ItemRewardTexture == null)
			{
				return;
			}
		}

		// The callback's path is the key into DataLoader's texture cache, and the same texture
		// goes on both the reward UITexture and the item UITexture.
		rewardTexture.mainTexture = DataLoader.getInstance().textures[path];
		ItemRewardTexture.mainTexture = DataLoader.getInstance().textures[path];
	}

	public void SetTokenImage(int tokeId) 
	{
		// An id of -1 shows the question-mark token; any other id, for example 7, shows "gene_7".
		if (tokeId == DefaultTokenId) 
		{
			rewardImage.spriteName = "questionToken";
		} 
		else 
		{
			rewardImage.spriteName = "gene_" + tokeId;
		}


	}

	public void ImgCardDownloadComplete(string path)
	{

		string downloadCompletePath = null;
		string needDownloadImagePath = null;

		// Compares the part of each string from the last '/' onward, so ".../cards/12.png" and
		// "/cache/12.png" both give "/12.png". A different file name, or either value being null,
		// drops the callback, so a completion for another file is ignored.
		if (downloadCardImageUrl != null && path != null) {
			downloadCompletePath = downloadCardImageUrl.Substring (downloadCardImageUrl.LastIndexOf("/"));
			needDownloadImagePath = path.Substring (path.LastIndexOf("/"));
		}

		if (downloadCompletePath == null || needDownloadImagePath == null
			|| !(downloadCompletePath.Equals(needDownloadImagePath)))
			return;
		
		if (CardRewardTexture == null && this != null)
		{
			CardRewardTexture = GetComponent<UITexture>();
			if (CardRewardTexture == null)
			{
				return;
			}
		}

		// The card image is drawn through a masked unlit shader, with the avatarMask texture from
		// Resources as its mask; a new material is made for each completed load.
		Material mat = new Material(Shader.Find("Unlit/Transparent Masked"));
		mat.SetTexture("_MainTex", DataLoader.getInstance().textures[path]);
		mat.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
		CardRewardTexture.material = mat;
	}

	public void InitCardImageLoad() {
		downloadCardImage = true;
		downloadCardImageUrl = dogData.Url;
		// Blanks the old card picture until the new one arrives.
		if (CardRewardTexture != null)
			CardRewardTexture.mainTexture  = null;
	}

	void Update ()
	{
		// Each flag triggers one LoadImage request and is cleared right away, so each
		// InitChestImageLoad or InitCardImageLoad call leads to exactly one request.
		if (downloadImage)
		{
			AssetManager.GetInstance().LoadImage(imgUrl, path, new AssetManager.DownloadCompleted(ImgDownloadComplete));
			downloadImage = false;
		}
		if (downloadCardImage) {
			// The request URL is built from the creature's BirdId, while ImgCardDownloadComplete
			// matches against its stored Url by file name.
			AssetManager.GetInstance().LoadImage( Util.getLoadUrlByType( "dog",dogData.BirdId ), Util.getLoadPathByType("dog"), new AssetManager.DownloadCompleted(ImgCardDownloadComplete));
			downloadCardImage = false;
		}
	}
	
	
	
	
}
