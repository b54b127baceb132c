/*
 * Shows one reward inside the pack dialog or the card dialog. Coin, exp, feather, food and bone
 * rewards appear as a sprite with a count. A card reward appears as a dog card with a rarity
 * background, a gene sprite and stars, and an item reward appears as a card showing only the item
 * name. Init(CardData) puts the item in single-card mode and Init(RewardData, int) puts it in pack
 * mode; that mode decides what a tap, the move-to-inventory button, Escape and the nurture button
 * do. Claiming or dismissing removes the item from whichever dialog is open. Images load
 * asynchronously and arrive through ImgDownloadComplete.
 */
using UnityEngine;
using data;
using manager;
using loader;
using util;
using Facebook.Unity;
using System;
using item;

public class PackRewardItem : MonoBehaviour {
	
	public GameObject newDogCardContainer;
	public UILabel newLabel;
	public GameObject alreadyHaveDogContainer;
	public GameObject buttonsContainer;
	public UIButton nurtureBtn;
	public UILabel nurtureLabel;
	public UISprite rewardImage;
	public UISprite rewardCountImage;
	public UISprite cardBg;
	public UILabel rewardCount;

	public GameObject SimpleRewardContainer;
	
	public GameObject CardContainer;
	public UITexture cardTexture;
	public UITexture itemTexture;
	public UILabel dogName;
	public UISprite dogGeneImage;
	public UILabel dogSpecie;
	public UIGrid starGrid;
	public GameObject starPrefab;
	
	/// <summary>
	/// Card background sprite names, chosen by SetCardDynamicBgColorByRarityId for RarityId 1 to 5.
	/// </summary>
	public static readonly string CARD_COMMON = "card_common";
	public static readonly string CARD_UNCOMMON = "card_uncommon";
	public static readonly string CARD_RARE = "card_rare";
	public static readonly string CARD_EPIC = "card_epic";
	public static readonly string CARD_LEGENDARY = "card_legendary";
	
	
	
	/// <summary>
	/// Sprite names for simple rewards; Init assigns each one to both rewardImage and
	/// rewardCountImage.
	/// </summary>
	public static readonly string EXP_IMAGE = "exp";
	public static readonly string COIN_IMAGE = "coin";
	public static readonly string DIAMOND_IMAGE = "feather";	
	public static readonly string FOOD_IMAGE = "hungerIcon";
	public static readonly string BONE_IMAGE = "bone";
	
	private GameScene gameScene;

	/// <summary>
	/// A deferred image request. InitDogImageLoad stores it and the next Update sends it, so the
	/// request always starts from the frame loop.
	/// </summary>
	private string imgUrlDog = string.Empty;
	private string pathDog = string.Empty;
	private bool downloadImageDog = false;
	
	public int index;
	public RewardData rewardData;
	
	public UserData userData;
	public ShopBirdData curShopDogData;
	
	/// <summary>
	/// True after Init(CardData) and false after Init(RewardData, int). It picks CardItemClick or
	/// PackItemClick for the move-to-inventory button and for Escape.
	/// </summary>
	private bool isSingleCardMode;
/* isButtonsContainerVisible set when the buttons container is visible */
	private bool isButtonsContainerVisible;
	
	public UILabel alreadyaveDogLabel;
	
	public UIButton moveToInventoryBtn;
	public UILabel moveToInventoryBtnLabel;
	
	void Start () {
		alreadyaveDogLabel.text = StringsConstants.UNLOCKED;
		moveToInventoryBtnLabel.text = StringsConstants.MOVE_TO_INVENTORY;
		gameScene = GameScene.instance;
		
		
		// The whole item is a button. Each open dialog's static isCanClick flag is cleared on the
		// first tap that passes, so further taps do nothing until that flag is set again
		// elsewhere.
		EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, () =>{ 
			if (gameScene.packDialog != null && gameScene.packDialog.IsOpen) {
				if (PackDialog.isCanClick) {
					PackDialog.isCanClick = false;
					InitCardClick(rewardData);
				}
			}
			
			if (gameScene.cardDialog != null && gameScene.cardDialog.IsOpen) {
				if (CardDialog.isCanClick) {
					CardDialog.isCanClick = false;
					InitCardClick(rewardData);
				}
			}
		});
		
		// Dismisses without nurturing. In single-card mode the card is only removed; in pack mode
		// the reward is granted and then removed.
		EventDelegate.Add(moveToInventoryBtn.onClick, () =>{ 
				if (isSingleCardMode) {
					CardItemClick();
				}
				else
				{
					PackItemClick();
				}
		});
	}
	
	/// <summary>
	/// In pack mode (rewardData set), a tap claims non-card rewards at once, while card rewards
	/// ignore the tap and wait for the nurture or move-to-inventory button. rewardData stays null
	/// when only Init(CardData) has run; in that case a tap nurtures if the buttons are showing and
	/// otherwise just removes the card.
	/// </summary>
	public void InitCardClick (RewardData rewardData)
	{
		if (rewardData != null) {
			//Pack case
			if (!rewardData.type.Equals(RewardManager.TYPE_CARD)) {
				PackItemClick();
			}
		} else {
			// card dialog case
			if (isButtonsContainerVisible) {
				InitCardNurtureButtonClick(curShopDogData);
			} else {
				CardItemClick();
			}
		}
	}
	
	/// <summary>
	/// Also increments the stored "later" counter in PreferenceManager each time it runs.
	/// Reposition comes last so the grid lays out only the children left active.
	/// </summary>
	public void ShowButtonsContainer ()
	{
		isButtonsContainerVisible = true;
		buttonsContainer.SetActive(true);
		ShowNewDogCardContainer();
		PreferenceManager.getInstance().SetLaterCnt(PreferenceManager.getInstance().GetLaterCnt() + 1);
		
		// A nest in FULL_BASKET or FULL_NEST_BASKET counts as an occupied nursery; both nurture
		// handlers test the same two states.
		if (QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_BASKET 
		    || QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_NEST_BASKET) {
			moveToInventoryBtn.gameObject.SetActive(true);
			DisableNurtureButton();
			
		} else {
			moveToInventoryBtn.gameObject.SetActive(false);
			EnabelNurtureButton();
		}
		
		
		
		buttonsContainer.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Only swaps sprites and dims the label. The button still takes clicks, which is why both
	/// nurture handlers test the nest state again.
	/// </summary>
	public void DisableNurtureButton ()
	{
		nurtureBtn.normalSprite = "btn_disabled";
		nurtureBtn.pressedSprite = "btn_disabled";
		nurtureLabel.alpha = 0.5f;
		
	}
	public void EnabelNurtureButton ()
	{
		nurtureBtn.normalSprite = "btn_green";
		nurtureBtn.pressedSprite = "btn_green";
		nurtureLabel.alpha = 1f;
		
	}
	
	/// <summary>
	/// Runs ShowButtonsContainer after 0.3 s only when the pet is locked and the user owns none of
	/// this bird id. A locked pet with a count above zero shows nothing. Invoke finds the method by
	/// its name string, so renaming ShowButtonsContainer stops this call without an error. userData
	/// must already be set by one of the Init overloads.
	/// </summary>
	public void InvokeButtonsContainer (ShopBirdData shopDogData)
	{
		if (!userData.CheckIfPetIsUnlocked(shopDogData.BirdId)) {
			if (DataManager.GetInstanse().GetDogsCountByID(shopDogData.BirdId) == 0) {
				Invoke("ShowButtonsContainer", 0.3f);
			}		
		} else {
			ShowAlreadyHaveDogContainer();
		}
	}
	
	public void HideButtonsContainer()
	{
		isButtonsContainerVisible = false;
		buttonsContainer.SetActive(false);
		buttonsContainer.GetComponent<UIGrid>().Reposition();
		HideNewDogCardContainer();
	}
	
	/// <summary>
	/// Shows the move-to-inventory button alone inside the buttons container and hides the "new"
	/// badge. isButtonsContainerVisible stays unchanged, so a tap in single-card mode removes the
	/// card instead of nurturing.
	/// </summary>
	public void ShowAlreadyHaveDogContainer ()
	{
		
		alreadyHaveDogContainer.SetActive(true);
		moveToInventoryBtn.gameObject.SetActive(true);
		nurtureBtn.gameObject.SetActive(false);
		buttonsContainer.SetActive(true);
		newDogCardContainer.SetActive(false);
	}
	
	public void HideAlreadyHaveDogContainer ()
	{
		alreadyHaveDogContainer.SetActive(false);
		moveToInventoryBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pack-mode nurture: when the nest is free, it grants and removes the reward through
	/// PackItemClick and then spends the card with UseBirdCard.
	/// </summary>
	public void InitNurtureButtonClick (ShopBirdData shopBirdData)
	{
		
		if (QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_BASKET 
		    || QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_NEST_BASKET) {
			Util.ShowToastMassage(StringsConstants.NURSERY_IS_OCCUPIED, Color.white, UtilConstants.TOAST_TIME);
		} else {
			PackItemClick();
			ShopDataManager.GetInstance().UseBirdCard(shopBirdData);
		}
	}
	
	/// <summary>
	/// Single-card nurture: the same as the pack version, except the card is only removed and no
	/// reward is added before UseBirdCard.
	/// </summary>
	public void InitCardNurtureButtonClick (ShopBirdData shopBirdData)
	{
		if (QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_BASKET 
		    || QuestsBreedManager.GetInstance().nest.nestState == Nest.FULL_NEST_BASKET) {
			Util.ShowToastMassage(StringsConstants.NURSERY_IS_OCCUPIED, Color.white, UtilConstants.TOAST_TIME);
		} else {
			CardItemClick();
			ShopDataManager.GetInstance().UseBirdCard(shopBirdData);
		}
	}
	
	
	/// <summary>
	/// Checks the pack dialog and then the card dialog. For each open one it adds all of
	/// rewardData, removes this item, and saves the dialog queue so the claimed reward is not
	/// queued again.
	/// </summary>
	public void PackItemClick ()
	{
		if (gameScene.packDialog != null && gameScene.packDialog.IsOpen) {
			RewardManager.GetInstance().AddAllRewards(rewardData);
			gameScene.packDialog.RemoveRewardItem(this);
			DialogQueueManager.instance.ConvertDataToStringAndSave();
		}
		if (gameScene.cardDialog != null && gameScene.cardDialog.IsOpen) {
			RewardManager.GetInstance().AddAllRewards(rewardData);
			gameScene.cardDialog.RemoveRewardItem(this);
			DialogQueueManager.instance.ConvertDataToStringAndSave();
		}
	}
	
	/// <summary>
	/// Removes the card from an open card dialog without granting anything.
	/// </summary>
	public void CardItemClick ()
	{
		if (gameScene.cardDialog != null && gameScene.cardDialog.IsOpen) {
			gameScene.cardDialog.RemoveRewardItem(this);
		}
	}
	
	void Update () {
		
		if (downloadImageDog == true) {
			AssetManager.GetInstance().LoadImage(imgUrlDog, pathDog, ImgDownloadComplete);
			downloadImageDog = false;
		}
		
		
		// Every active PackRewardItem checks Escape in its own Update, so one key press dismisses
		// each of them.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (isSingleCardMode) {
				CardItemClick();
			} else {
				PackItemClick();
			}
		}
	}
	
	public void InitDogImageLoad (string imgUrl, string path){
		downloadImageDog = true;
		this.imgUrlDog = imgUrl;
		this.pathDog = path;
	}
	
	/// <summary>
	/// If both texture fields are null, it falls back to a UITexture on this GameObject and stops
	/// if there is none. Both fields get the same cached texture because Init keeps only one of
	/// them active. Any exception, for example from an item that is already destroyed, is logged
	/// and swallowed.
	/// </summary>
	public void ImgDownloadComplete (string path) {
		
		try {
			if (cardTexture == null && itemTexture == null) {
				cardTexture = this.GetComponent<UITexture>();
				itemTexture = this.GetComponent<UITexture>();
				if (cardTexture == null && itemTexture == null) {
					return;
				}
			}
			
			
			cardTexture.mainTexture = DataLoader.getInstance().textures[path];
			itemTexture.mainTexture = DataLoader.getInstance().textures[path];
		} catch (Exception) {
			Debug.Log("pack reward item already closed");
		}
	}
	
/*Init Card Data*/
	public void Init (CardData cardData)
	{
		// rewardData is not touched here, so it keeps any earlier value; InitCardClick reads a
		// null rewardData as single-card mode.
		isSingleCardMode = true;
		userData = DataManager.GetInstanse().userData;
		nurtureLabel.text = StringsConstants.NURTURE_NOW;
		ResetContainers();
		ShopBirdData shopDogData = ShopDataManager.GetInstance().GetDogByCardId(cardData.id);
		curShopDogData = shopDogData;
		SetCardDynamicBgColorByRarityId(shopDogData);
		
		rewardImage.gameObject.SetActive(false);
		itemTexture.gameObject.SetActive(false);
		cardTexture.gameObject.SetActive(true);
		
		// The large dog image is looked up by BirdId; ShowCardDogContainer runs at once, before
		// the image arrives.
		AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", shopDogData.BirdId), Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
		ShowCardDogContainer(shopDogData, cardData, true);
	}
	
	public void ShowNewDogCardContainer()
	{
		newDogCardContainer.SetActive(true);
	}
	
	public void HideNewDogCardContainer()
	{
		newDogCardContainer.SetActive(false);
	}
	
	//** Init Card Reward Data *
	public void Init (RewardData data, int i)
	{
		// The first chain fills the simple-reward view. The second chain handles card and item
		// rewards; a type that matches neither chain leaves both containers hidden by
		// ResetContainers.
		isSingleCardMode = false;
		userData = DataManager.GetInstanse().userData;
		nurtureLabel.text = StringsConstants.NURTURE_NOW;
		newLabel.text = StringsConstants.NEW_WITH_EXCLAMATION;
		index = i;
		rewardData = data;
		ResetContainers();
		
		if (data.type.Equals(RewardManager.TYPE_EXP)) {
			ShowSimpleRewardContainer();
			rewardImage.spriteName = EXP_IMAGE;
			rewardCountImage.spriteName = EXP_IMAGE;
			rewardCount.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_COIN)) {
			ShowSimpleRewardContainer();
			rewardImage.spriteName = COIN_IMAGE;
			rewardCountImage.spriteName = COIN_IMAGE;
			rewardCount.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_DIAMOND)) {
			ShowSimpleRewardContainer();
			rewardImage.spriteName = DIAMOND_IMAGE;
			rewardCountImage.spriteName = DIAMOND_IMAGE;
			rewardCount.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_FOOD)) {
			ShowSimpleRewardContainer();
			rewardImage.spriteName = FOOD_IMAGE;
			rewardCountImage.spriteName = FOOD_IMAGE;
			rewardCount.text = data.valueObject.count.ToString();
		} else if (data.type.Equals(RewardManager.TYPE_BONE)) {
			ShowSimpleRewardContainer();
			rewardImage.spriteName = BONE_IMAGE;
			rewardCountImage.spriteName = BONE_IMAGE;
			rewardCount.text = data.valueObject.count.ToString();
		}
		
		
		if (data.type.Equals(RewardManager.TYPE_CREATURE)) {
		} else if (data.type.Equals(RewardManager.TYPE_CARD)) {
			// Both the card and its dog are looked up with the same valueObject.id.
			CardData cData = ShopDataManager.GetInstance().GetCardById(data.valueObject.id);
			ShopBirdData shopDogData = ShopDataManager.GetInstance().GetDogByCardId(data.valueObject.id);
			curShopDogData = shopDogData;
			SetCardDynamicBgColorByRarityId(shopDogData);
			
			
			rewardImage.gameObject.SetActive(false);
			itemTexture.gameObject.SetActive(false);
			cardTexture.gameObject.SetActive(true);
			
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", shopDogData.BirdId), Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
			ShowCardDogContainer(shopDogData, cData, false);
		} else if (data.type.Equals(RewardManager.TYPE_ITEM)) {
			// Item lookups use the id as a string, unlike the card lookups above.
			ShopItemData shopItemData = ShopDataManager.GetInstance().GetItemById(data.valueObject.id.ToString());
			
			rewardImage.gameObject.SetActive(false);
			itemTexture.gameObject.SetActive(true);
			cardTexture.gameObject.SetActive(false);
			
			AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("item", shopItemData.ItemId), Util.getLoadPathByType("item"), ImgDownloadComplete);
			ShowCardContainer(shopItemData);
		}
	}
	
	public void ShowCardDogContainer (ShopBirdData shopDogData, CardData cardData, bool isCardSingleMode)
	{
		// ResetContainers runs first so the simple-reward container is hidden whenever the card is
		// shown.
		ResetContainers();
		CardContainer.SetActive(true);
		dogSpecie.gameObject.SetActive(true);
		dogGeneImage.gameObject.SetActive(true);
		starGrid.gameObject.SetActive(true);
		dogName.text = shopDogData.Title;
		dogSpecie.text = shopDogData.specieName;
		SetFullGeneImage(shopDogData);
		CreateStarView (shopDogData);
		SetCardDynamicBgColorByRarityId(shopDogData);
		
		// Old handlers are cleared so that calling Init again does not stack nurture callbacks.
		// The lambda captures this dog and the mode flag passed in.
		nurtureBtn.GetComponent<UIButton>().onClick.Clear();
		EventDelegate.Add(nurtureBtn.GetComponent<UIButton>().onClick, () => {
								  if (isCardSingleMode) {
									  InitCardNurtureButtonClick(shopDogData);
								  } else {
									  InitNurtureButtonClick(shopDogData);
								  }
								});
	}
	
	public void ShowCardContainer (ShopItemData shopItemData)
	{
		ResetContainers();
		CardContainer.SetActive(true);
		dogSpecie.gameObject.SetActive(false);
		dogGeneImage.gameObject.SetActive(false);
		starGrid.gameObject.SetActive(false);
		dogName.text = shopItemData.Name;
	}
	
	/// <summary>
	/// Maps RarityId to a background sprite; for example, 3 selects card_rare. Values outside 1 to
	/// 5 leave the current sprite unchanged.
	/// </summary>
	public void SetCardDynamicBgColorByRarityId (ShopBirdData shopDogData)
	{
		if (shopDogData.RarityId == 1) {
			cardBg.spriteName = CARD_COMMON;
		} else if (shopDogData.RarityId == 2) {
			cardBg.spriteName = CARD_UNCOMMON;
		} 
		
		if (shopDogData.RarityId == 3) {
			cardBg.spriteName = CARD_RARE;
		} 
		
		if (shopDogData.RarityId == 4) {
			cardBg.spriteName = CARD_EPIC;
		} 
		
		if (shopDogData.RarityId == 5) {
			cardBg.spriteName = CARD_LEGENDARY;
		} 
	}
	
	/// <summary>
	/// Adds one star per rarity point after removing the old ones; RarityId 4 gives four stars, and
	/// 0 or a negative value gives none.
	/// </summary>
	public void CreateStarView (ShopBirdData shopDogData)
	{
		ClearStarView();
		for (int i = 0 ; i < shopDogData.RarityId ; i++)
		{
			CreateStarItem();
		}
	}
	
	public void CreateStarItem()
	{
		try
		{
			// The error is logged and rethrown, so a failed add stops CreateStarView before
			// Reposition runs.
			NGUITools.AddChild(starGrid.gameObject ,starPrefab);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(e.StackTrace);
			throw e;
		}
		starGrid.Reposition();	
	}
	
	public void ClearStarView()
	{
		// The loop ends only if each destroy call lowers childCount at once; it always takes child
		// 0.
		while (starGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
		}
	}
	
	public void SetFullGeneImage (ShopBirdData shopDogData)
	{
		// Builds the sprite name from the gene id; geneId 7 gives "gene_7".
		dogGeneImage.spriteName = ("gene_" + shopDogData.geneId);
	}
	
	
	
	public void HideCardContainer ()
	{
		CardContainer.SetActive(false);
	}
	
	public void ShowSimpleRewardContainer()
	{
		ResetContainers();
		SimpleRewardContainer.SetActive(true);
	}
	
	public void HideSimpleRewardContainer()
	{
		SimpleRewardContainer.SetActive(false);
	}
	
	/// <summary>
	/// Hides both reward containers. The buttons and already-have containers are left as they are.
	/// </summary>
	public void ResetContainers()
	{
		HideCardContainer();
		HideSimpleRewardContainer();
	}
}
