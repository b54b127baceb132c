/*
 * Fills one NGUI shop or inventory cell with labels, sprites and buttons from the data object
 * passed to InitFlingerItem: a shop item, a shop pet card, an owned pet, an owned item, a theme or
 * a chest. InitFlingerItem takes the first branch whose runtime type test matches. Inside a
 * branch, later steps overwrite the visibility and sprites set by earlier ones, so the last
 * matching rule decides what shows. Images load lazily: InitImageLoad records a URL and path, the
 * next Update asks AssetManager for it, and ImgDownloadComplete applies the cached texture only if
 * the file name matches. Chest cells switch between buy, add, open and locked layouts, and each
 * layout wires fresh click handlers that call ChestManager and record this cell on the shop
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Widget fields are wired on the prefab, and InitFlingerItem uses them directly, so they must all
/// be assigned before it runs.
/// </summary>
public class FlingerItem : MonoBehaviour
{
    public UISprite specialIcon;
    public UISprite newIcon;
    public UISprite cardNewIcon;
    public GameObject unlockLayout;
    public GameObject itemPropertiesContainer;
    public UISprite gender;

    public UILabel capacityValue;
    public UILabel cardsLimitLabel;
    public GameObject cardsLimitContainer;

    public GameObject salesContainer;
    public UISprite bg;
    public UILabel title;
    public UILabel chestOpenLabel;
    public UILabel chestOpenWithCountLabel;
    public UILabel chestBuyLabel;
    public UITexture image;
    public UITexture chestimage;
    public UILabel salesLabel;
    public UILabel unlockLabel;
    public UILabel sellsForLabel;
    public UILabel expLabel;
    public UILabel counterLabel;
    public UISprite priceImg;
    public UISprite counterBg;
	public UILabel price;
    public UIPanel panel;
    public Vector2 widgetSize;
    public ShopDialog shopDialog;
    public int itemNumber = 0;
    public int itemDataIndex = 0;

    public UIButton buyBtn;
    public UILabel buyLabel;
    public UIButton inventoryBtn;
    public UILabel inventoryLabel;

    /// <summary>
    /// Gray tint put on the item image while the item is level-locked; white restores the normal
    /// look.
    /// </summary>
    Color blackWhite = new Color32(165, 165, 165, 255);
    Color white = new Color32(255, 255, 255, 255);

    public UILabel cardUnlockLabel;
	public UILabel cardUnlockedLabel;
    private data.UserData userData;

    public UISprite buyBtnBg;
    public UISprite isAnimated;

    private static readonly int DOG_CARD_LIMIT;

    Color CardTransparentColor = new Color32(255, 255, 255, 103);
	public GameObject rotateContainer;

    /// <summary>
    /// Set by InitImageLoad and consumed by the next Update, so the download request goes out from
    /// the frame loop rather than at init time. downloadImageUrl and downloadImagePath hold the
    /// arguments for that request.
    /// </summary>
    private bool downloadImage = false;
    private string downloadImageUrl;
    private string downloadImagePath;
    private string picPath;

    public UIButton petInfoBtn;
    /// <summary>
    /// Cached from GameScene.instance in InitFlingerItem and read by the chest buy handler; it
    /// stays null until InitFlingerItem has run on this cell.
    /// </summary>
    GameScene gameSCene;

    public Color titleBrown;

    public GameObject position;
	public GameObject chestContainer;
	public UIButton chestBtn;
	public UILabel chestLabel;
	public UILabel chestTimer;
	public UILabel chestCountLabel;

	public UISprite notificationSign;

	// Card 

	public GameObject cardContainer;

	// Flags
	public UISprite BgLocked;
	public UISprite BgSimple;
	public UISprite BgTitle;
	public UISprite BgDynamic;
	public UISprite cardLockImage;
	public UISprite unlockedImg;

	//Labels

	public UILabel rarity;
	public UILabel cardName;
	public UILabel CradLeftToUnlock;
    public GameObject CardLeftToUnlockContainer;
    public UILabel CardLimitText;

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
	public Color CardNameDefaultColor;

    // card Button
    public UIButton cardUnlockButton;
	public UIButton cardBuyButton;
	public UILabel cardBuyLabel;
	public UILabel cardUseLabel;
	public UISprite cardUseValueBg;
	public UILabel cardUseValue;
	public UILabel cardBuyPrice;
	public UILabel UnlockBtnLimitTxt;

	public UIButton heartBtn;
	public UISprite heartBtnBg;

	public UIButton chestOpenButton;
	public UIButton chestOpenButtonWithCount;
	public UIButton chestBuyButton;

	public UILabel chestBuyPriceLabel;
	public UILabel chestOpenCountLabel;
	public UILabel chestNameLabel;
	public UISprite chestBuyCurrencySprite;

    public UILabel newLabel;
    public UILabel cardNewLabel;


	/// <summary>
	/// Position of this cell in the list; chest click handlers copy it to
	/// shopDialog.lastFlingerItemIndex.
	/// </summary>
	public int index = 0;
	public UILabel useLabel;
    //Gene

    public UIGrid starGrid;
    public GameObject starPrefab;

    public UISprite geneImage;
    public UILabel dogSpecie;

    public GameObject CardButtonsGrid;

    public UIButton cardNurtureButton;
    public UILabel cardNurtureLabel;
    public UISprite backBg;
    public Color disabledSpecieColor;
    public Color enabledSpecieColor;

    /// <summary>
    /// Sprite names in the NGUI atlas; COIN_IMG and FEATHER_IMG choose the price icon for coin and
    /// feather prices.
    /// </summary>
    private static readonly string COIN_IMG = "coin";
    private static readonly string FEATHER_IMG = "feather";
    private static readonly string COIN_BTN_MODE = "flinger_buy_btn";
    private static readonly string COIN_BTN_PRESSED_MODE = "flinger_buy_btn_pressed";
    public static readonly string CURRENT_THEME_BTN = "flinger_btn_simple";
    private static readonly string FEATHER_BTN_MODE = "flinger_buy_btn";
    private static readonly string FEATHER_BTN_PRESSED_MODE = "flinger_buy_btn_pressed";

	/// <summary>
	/// Card background sprites chosen by RarityId 1 to 5, with matching _DISABLED names used for
	/// locked cards.
	/// </summary>
	public static readonly string CARD_COMMON = "card_common";
	public static readonly string CARD_UNCOMMON = "card_uncommon";
	public static readonly string CARD_RARE = "card_rare";
	public static readonly string CARD_EPIC = "card_epic";
	public static readonly string CARD_LEGENDARY = "card_legendary";
	public static readonly string CARD_COMMON_DISABLED = "cardItemDisabled";
	public static readonly string CARD_UNCOMMON_DISABLED = "card_uncommon_disabled";
	public static readonly string CARD_RARE_DISABLED = "card_rare_disabled";
	public static readonly string CARD_EPIC_DISABLED = "card_epic_disabled";
	public static readonly string CARD_LEGENDARY_DISABLED = "card_legendary_disabled";
    public UILabel dynamicLabel;
	/// <summary>
	/// The data object most recently passed to InitFlingerItem.
	/// </summary>
	public data.FlingerItemData flingerItemData { get; set; }

	private bool changedVisibility;
    /// <summary>
    /// Only records what to fetch; the request itself is sent from Update on the next frame.
    /// Clearing both textures hides the previous image until the new one arrives. If either image
    /// or chestimage is unassigned, neither texture is cleared.
    /// </summary>
    public void InitImageLoad(data.FlingerItemData flingerItemData)
	{
        downloadImage = true;
        downloadImageUrl = flingerItemData.Url;
        downloadImagePath = flingerItemData.Path;
		if (image != null && chestimage != null){
			image.mainTexture = null;
			chestimage.mainTexture= null;
		}
    }

    /// <summary>
    /// Callback from AssetManager.LoadImage. It compares the last path segment, slash included, of
    /// the requested URL and of the finished path. A URL ending in /cards/dog.png and a path ending
    /// in /dog.png both give /dog.png, so the texture is applied. Any other completion is ignored,
    /// so it cannot replace this cell's image.
    /// </summary>
    public void ImgDownloadComplete(string path)
	{
		string downUrl = null;
		string pth = null;
        if (null != downloadImageUrl && null != path)
        {
            downUrl = downloadImageUrl.Substring(downloadImageUrl.LastIndexOf("/"));
            pth = path.Substring(path.LastIndexOf("/"));
		}
		if(downUrl == null || pth == null || !downUrl.Equals(pth)){
			return;
		}
		// Falls back to a UITexture on this same GameObject when the image field is empty and the
		// chest texture exists.
		if (image == null && this != null && chestimage != null){
			image = GetComponent<UITexture>();
			if (image == null && chestimage == null){
				return;
			}
		}
		// Both textures take the same entry from the DataLoader texture cache, keyed by the
		// completed path.
		image.mainTexture = loader.DataLoader.getInstance().textures[path];
		chestimage.mainTexture = loader.DataLoader.getInstance().textures[path];
    }

    /// <summary>
    /// Behaves the same as InitImageLoad; the download still waits for the next Update.
    /// </summary>
    public void SetGoalItemImage(data.FlingerItemData flingerItemData)
    {
        InitImageLoad(flingerItemData);
    }

    public void SetUnlockViewColor()
    {
	}

    /// <summary>
    /// Lays out the card buttons again after their visibility changes; does nothing if the
    /// container or its UIGrid is missing.
    /// </summary>
    public void RepositionCardButtonsGrid()
    {
        if(CardButtonsGrid != null && CardButtonsGrid.GetComponent<UIGrid>() != null)
		{
            CardButtonsGrid.GetComponent<UIGrid>().Reposition();
		}
	}
    /// <summary>
    /// Clears earlier handlers before adding a new one, so repeated calls leave exactly one click
    /// handler. That handler opens the breeding tip for the given gene id and collect mode.
    /// </summary>
    public void InitHeartModeView(int geneId, bool isCollectMode)
	{
        heartBtn.onClick.Clear();
        EventDelegate.Add(heartBtn.onClick, delegate ()
        {
            manager.DialogManager.GetInstance().ShowBreedingTipDialog(heartBtn.gameObject, geneId, isCollectMode);
        });
	}

	/// <summary>
	/// Maps RarityId 1 to 5 onto the enabled card sprites; any other id leaves BgDynamic's sprite
	/// as it was. It also resets the card to its enabled look: buy label shown, cards-left
	/// container hidden, and species and name in the enabled color.
	/// </summary>
	public void SetCardDynamicBgColorByRarityId(data.ShopBirdData shopBirdData)
	{
		if (shopBirdData.RarityId == 1)
		{
			BgDynamic.spriteName = CARD_COMMON;
		}
		else if (shopBirdData.RarityId == 2)
		{
			BgDynamic.spriteName = CARD_UNCOMMON;
		}
		if (shopBirdData.RarityId == 3)
		{
			BgDynamic.spriteName = CARD_RARE;
		}
		if (shopBirdData.RarityId == 4)
		{
			BgDynamic.spriteName = CARD_EPIC;
		}
		if (shopBirdData.RarityId == 5)
		{
			BgDynamic.spriteName = CARD_LEGENDARY;
		}
        buyLabel.gameObject.SetActive(true);
        CardLeftToUnlockContainer.SetActive(false);
        dogSpecie.color = enabledSpecieColor;
        cardName.color = enabledSpecieColor;
	}

	/// <summary>
	/// Counterpart of SetCardDynamicBgColorByRarityId for locked cards. It uses the same RarityId
	/// mapping onto the _DISABLED sprites, hides the buy label and dims the text.
	/// </summary>
	public void SetCardDisabledBg(data.ShopBirdData shopBirdData)
	{
		buyLabel.gameObject.SetActive(false);
		dogSpecie.color = disabledSpecieColor;
		cardName.color = disabledSpecieColor;

		if (shopBirdData.RarityId == 1)
		{
			BgDynamic.spriteName = CARD_COMMON_DISABLED;
		}
		else if(shopBirdData.RarityId == 2)
		{
			BgDynamic.spriteName = CARD_UNCOMMON_DISABLED;
		}
		if (shopBirdData.RarityId == 3)
		{
			BgDynamic.spriteName = CARD_RARE_DISABLED;
		}
		if (shopBirdData.RarityId == 4)
		{
			BgDynamic.spriteName = CARD_EPIC_DISABLED;
		}
		if (shopBirdData.RarityId == 5)
		{
			BgDynamic.spriteName = CARD_LEGENDARY_DISABLED;
		}
	}

	/// <summary>
	/// Adds one star per rarity level, so RarityId 3 yields three stars; a RarityId of zero or less
	/// leaves the grid empty. Old stars are removed first, so repeated calls replace the stars
	/// rather than adding to them.
	/// </summary>
	public void CreateStarView(data.ShopBirdData shopBirdData, bool isDisabled){
        ClearStarView();
		for (int i = 0; i < shopBirdData.RarityId; i++)
		{
            CreateStarItem(isDisabled);
		}
	}
    /// <summary>
    /// Builds the sprite name from the gene id; for example, geneId 7 gives gene_7.
    /// </summary>
    public void SetGeneImage(data.ShopBirdData shopBirdData)
    {
        geneImage.spriteName = "gene_"+shopBirdData.geneId;
    }
    /// <summary>
    /// Instantiates one star under starGrid, logs and rethrows any failure, then repositions the
    /// grid after each added star.
    /// </summary>
    public void CreateStarItem(bool isDisabled)
    {
        try
        {
            UISprite item = NGUITools.AddChild(starGrid.gameObject, starPrefab).GetComponent<UISprite>();
            if (isDisabled)
            {
                item.spriteName = "disabledStar";
            }
            else
            {
                item.spriteName = "starRarity";
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.Log(e.StackTrace);
            throw (e);
        }
        starGrid.Reposition();
    }

    /// <summary>
    /// Relies on each destroy taking child 0 out of starGrid's hierarchy at once, so childCount
    /// drops on every pass.
    /// </summary>
    public void ClearStarView()
    {
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }

	/// <summary>
	/// Entry point that fills the whole cell. It first sets localized captions and a default state:
	/// price icon and title shown, counter, animation badge and inventory button hidden. It then
	/// queues the image download and takes the first branch whose type test matches
	/// flingerItemData.
	/// </summary>
	public void InitFlingerItem(data.FlingerItemData flingerItemData, int index)
    {
        gameSCene = GameScene.instance;
        this.flingerItemData = flingerItemData;
		this.index = index;
		newLabel.text = StringsConstants.NEW_WITH_EXCLAMATION;
		cardNewLabel.text = StringsConstants.NEW_WITH_EXCLAMATION;
		cardUnlockLabel.text = StringsConstants.UNLOCK;
		cardUnlockedLabel .text= StringsConstants.UNLOCKED;
		cardBuyLabel.text = StringsConstants.BUY_CARD;
		cardUseLabel.text = StringsConstants.USE;
		useLabel.text = StringsConstants.USE;
		buyLabel.text = StringsConstants.BUY;
		chestOpenLabel.text = StringsConstants.OPEN;
		chestOpenWithCountLabel.text = StringsConstants.OPEN;

		chestBuyLabel.text = StringsConstants.BUY;
        cardNurtureLabel.text = StringsConstants.NURTURE;



        // userData is cached here and read by every branch below, so DataManager must already hold
        // the user's data.
        this.userData = DataManager.GetInstanse().userData;
        this.priceImg.gameObject.SetActive(true);
        title.gameObject.SetActive(true);
        counterBg.gameObject.SetActive(false);
		InitImageLoad(flingerItemData);
		isAnimated.gameObject.SetActive(false);
        inventoryBtn.gameObject.SetActive(false);
        inventoryLabel.gameObject.SetActive(false);
		// Shop item branch, covering themes, backgrounds and other purchasable items.
		if (flingerItemData is data.ShopItemData)
        {
            gender.gameObject.SetActive(false);
            cardsLimitContainer.SetActive(false);
            data.ShopItemData itemData = (data.ShopItemData)flingerItemData;


			if (itemData.IsAnimated){
				isAnimated.gameObject.SetActive(true);
			}
			else{
				isAnimated.gameObject.SetActive(false);
			}

            title.text = itemData.Name;

            if (itemData.IsSpecial)
            {
                this.specialIcon.gameObject.SetActive(true);
            }
            else{
                this.specialIcon.gameObject.SetActive(false);
            }

            if (itemData.IsNew)
            {
                this.newIcon.gameObject.SetActive(true);
                this.cardNewIcon.gameObject.SetActive(true);

            }
            else
            {
                this.newIcon.gameObject.SetActive(false);
                this.cardNewIcon.gameObject.SetActive(false);
                
            }

            // The container is shown only while the item is on sale.
            if (itemData.UnderSale)
            {
                salesLabel.text = itemData.SalePercent.ToString() + "%";
                salesContainer.SetActive(true);
            }
            else
            {
                salesContainer.SetActive(false);
            }
            // Picks the price currency. Zero feathers with a coin price gives a coin price, and
            // the reverse gives a feather price. When both are zero, the buy button is hidden and
            // the text reads CURRENT for the current theme or FREE otherwise. When both are set,
            // none of the three cases matches and the widgets keep their defaults. Both paid cases
            // show SalePrice.
            if (itemData.BuyPriceFeather == 0 && itemData.Price != 0)
            {
                priceImg.spriteName = COIN_IMG;
                buyBtn.normalSprite = COIN_BTN_MODE;
                buyBtn.gameObject.SetActive(true);
                dynamicLabel.gameObject.SetActive(false);
                price.text = itemData.SalePrice.ToString();
            }
            else if (itemData.BuyPriceFeather != 0 && itemData.Price == 0)
            {
                priceImg.spriteName = FEATHER_IMG;
                buyBtn.normalSprite = FEATHER_BTN_MODE;
                buyBtn.gameObject.SetActive(true);
                dynamicLabel.gameObject.SetActive(false);
                price.text = itemData.SalePrice.ToString();
            }
            else if (itemData.BuyPriceFeather == 0 && itemData.Price == 0)
            {
                buyBtn.gameObject.SetActive(false);
                if (userData.currentTheme.Equals(itemData.ItemId))
                {
                    price.text = StringsConstants.CURRENT;
                }
                else
                {
                    price.text = StringsConstants.FREE;
                }
            }
            // Replaces the button sprite chosen above with btn_blue or btn_disabled. The item is
            // buyable when the level limit is absent or its maxCount exceeds the user's count in
            // the current cage, and the per-cage limit also exceeds that count or is -1. Example:
            // limitPerCage 2 with a count of 2 gives btn_disabled and half-alpha price.
            data.ItemLimitData itemLimit = itemData.GetITemLimitsByLevel(DataManager.GetInstanse().userData.level);
            // ItemId is a string and is parsed as an integer for the cage lookup; a non-numeric id
            // makes int.Parse throw.
            int userCount = DataManager.GetInstanse().GetUserCurCage().getItemCount(int.Parse(itemData.ItemId));
            if (itemLimit == null || itemLimit.maxCount > userCount)
            {
                if (itemData.limitPerCage > userCount || itemData.limitPerCage == -1)
                {
                    buyBtn.normalSprite = "btn_blue";
                    priceImg.alpha = 1f;
                    price.alpha = 1f;
                }
                else
                {
                    buyBtn.normalSprite = "btn_disabled";
                    priceImg.alpha = .5f;
                    price.alpha = .5f;

                }
            } else
            {
                buyBtn.normalSprite = "btn_disabled";
                priceImg.alpha = .5f;
                price.alpha = .5f;
            }
            // Shown only when the user has a count for this ItemId.
            if (itemLimit != null && DataManager.GetInstanse().userData.userItemsCount.ContainsKey(itemData.ItemId))
            {
                cardsLimitContainer.SetActive(true);
                cardsLimitLabel.text = DataManager.GetInstanse().userData.userItemsCount[itemData.ItemId] + "/" + itemLimit.maxCount;
            }
            image.color = white;
            this.unlockLayout.SetActive(false);
            this.buyLabel.gameObject.SetActive(true);
			title.color = titleBrown;
			bg.spriteName = CARD_COMMON;
			// Level gate. Items at or below the user's level get an active buy button. A
			// higher-level item shows the locked layout, unless it is a free item in the new
			// category; in that case this block changes nothing.
			if (itemData.Level <= userData.level)
			{
				buyBtn.gameObject.SetActive(true);
                dynamicLabel.gameObject.SetActive(false);
				title.gameObject.SetActive(true);
			}
			else if (!shopDialog.curCategory.Equals(manager.ShopDataManager.CATEGORY_NEW) || itemData.Price != 0)
			{
				unlockLayout.SetActive(true);
                dynamicLabel.gameObject.SetActive(false);
				title.color = disabledSpecieColor;
				image.color = blackWhite;
				bg.spriteName = "cardItemDisabled";
				this.buyBtn.gameObject.SetActive(false);
				// The locked caption reads UNLOCKS_AT followed by the required level.
				unlockLabel.text = StringsConstants.UNLOCKS_AT + " " + itemData.Level.ToString().ToUpper();
				this.buyLabel.gameObject.SetActive(false);
				this.price.text = StringsConstants.UNLOCK;
				this.priceImg.gameObject.SetActive(false);
			}
			// When this item is the theme currently equipped for its Type, this block overrides
			// the price and lock states above and shows CURRENT instead of a buy button.
			data.ThemeData equippedTheme = DataManager.GetInstanse().userData.cageData.getCurrentThemeByType(itemData.Type);

            if (equippedTheme != null && equippedTheme.themeId.Equals(itemData.ItemId)) // eguippedtheme can be null
            {
                this.price.text = "";
                buyBtn.normalSprite = CURRENT_THEME_BTN;
                this.priceImg.gameObject.SetActive(false);
                this.buyLabel.gameObject.SetActive(false);
                dynamicLabel.text = StringsConstants.CURRENT;
                dynamicLabel.gameObject.SetActive(true);
                this.unlockLayout.SetActive(false);
                this.image.color = white;
                bg.spriteName = "card_common";
                this.buyBtn.gameObject.SetActive(false);

            }


            // Items already held in the inventory show the inventory button instead of a buy
            // option, overriding every earlier state of the buy button.
            if(manager.InventoryManager.GetInstance().CheckIsThemeExist(itemData))
            {
                inventoryBtn.gameObject.SetActive(true);
                inventoryLabel.gameObject.SetActive(true);

                buyBtn.gameObject.SetActive(false);
                this.priceImg.gameObject.SetActive(false);
                this.buyLabel.gameObject.SetActive(false);
                dynamicLabel.gameObject.SetActive(false);
                this.unlockLayout.SetActive(false);
            }


			// Owned backgrounds switch to a USE layout. Non-background items instead fill their
			// sell price and experience labels, which background cells never set.
			if (itemData.Category.Equals("background"))
			{
				if (itemData.HasItem)
				{
                    this.priceImg.gameObject.SetActive(false);
                    this.unlockLayout.SetActive(false);
                    this.buyLabel.gameObject.SetActive(true);
					title.color = titleBrown;
                    image.color = white;
                    bg.spriteName = "flinger_item_bg";
                    this.buyBtn.gameObject.SetActive(true);
                    dynamicLabel.gameObject.SetActive(false);
                    title.gameObject.SetActive(true);
                    salesContainer.SetActive(false);
                    this.useLabel.gameObject.SetActive(true);
                    this.price.gameObject.SetActive(false);
                    if (userData.currentTheme.Equals(itemData.ItemId))
                    {
                        this.price.text = StringsConstants.CURRENT;
                    }

                }
			}
			else
			{
				sellsForLabel.text = itemData.SellPriceCoins.ToString();
				expLabel.text = itemData.BuyExp.ToString();
			}

        }
        else if (flingerItemData is data.ShopBirdData)
        {
            // Shop card branch: pet cards are collected towards unlocking a pet, and once it is
            // unlocked they are paid for with tokens.
            rotateContainer.SetActive(false);
            cardContainer.SetActive(true);
            
			data.ShopBirdData birdData = (data.ShopBirdData)flingerItemData;
			CreateStarView(birdData , false);
            RepositionCardButtonsGrid();
			SetGeneImage(birdData);
			dogSpecie.text = birdData.specieName;
			SetCardDynamicBgColorByRarityId(birdData);
			// Card and token counts stay 0 when the user has no entry for the id.
			int userCardCount = 0;
            if (userData.GetUserCardById(birdData.CardId) != null)
			{
				userCardCount = userData.GetUserCardById(birdData.CardId).count;
            }

            int userTokenCount = 0;
            if (userData.GetUserTokenById(birdData.TokenId) != null)
			{
				userTokenCount = userData.GetUserTokenById(birdData.TokenId).count;

            }
            gender.gameObject.SetActive(false);
            cardsLimitContainer.SetActive(true);
			// Progress text; for example, 4 cards of 10 needed reads 4/10, shown on both the limit
			// label and the unlock button.
			cardsLimitLabel.text = string.Empty + userCardCount + "/" + birdData.CardCount;
            UnlockBtnLimitTxt.text = string.Empty + userCardCount + "/" + birdData.CardCount;
			capacityValue.text =  birdData.Capacity.ToString();
			title.text = birdData.Title;
            cardName.text = birdData.Title;
			expLabel.text = birdData.BuyExp.ToString();
            if (birdData.IsSpecial) {
                this.specialIcon.gameObject.SetActive(true);
            } else{
                this.specialIcon.gameObject.SetActive(false);
            }
            if (birdData.IsNew)
            {
                this.newIcon.gameObject.SetActive(true);
                this.cardNewIcon.gameObject.SetActive(true);
            }
            else
            {
                this.newIcon.gameObject.SetActive(false);
                this.cardNewIcon.gameObject.SetActive(false);
                
            }

            if (birdData.UnderSale) {
                salesLabel.text = birdData.SalePercent.ToString() + "%";
                salesContainer.SetActive(true);
            } else {
                salesContainer.SetActive(false);
            }

            // A card counts as unlocked when the user holds at least CardCount cards or the pet is
            // already unlocked. In that case the heart and card handlers are wired and the price
            // and progress are hidden.
            if (birdData.CardCount <= userCardCount || userData.CheckIfPetIsUnlocked(birdData.BirdId))
            {
				buyBtn.gameObject.SetActive(true);
                InitHeart(birdData);
                priceImg.gameObject.SetActive(false);
                buyLabel.gameObject.SetActive(false);
                cardsLimitContainer.gameObject.SetActive(false);
            }
            else
            {
                buyBtn.gameObject.SetActive(false);
                cardsLimitContainer.gameObject.SetActive(true);
                priceImg.gameObject.SetActive(true);
                buyLabel.gameObject.SetActive(true);
            }

            sellsForLabel.text =  birdData.SellPriceCoins.ToString();
            title.color = titleBrown;
            unlockLayout.SetActive(false);
			// The buy label is turned on here whatever the branch above chose; the locked block
			// further down can hide it again.
			this.buyLabel.gameObject.SetActive(true);
			BgLocked.gameObject.SetActive(false);
			cardName.text = birdData.Title;
            image.color = white;
            bg.spriteName = "flinger_item_bg";

            // Unlocked pet: the price reads token count over BoneCount, for example 3/5 BUY, and
            // the card buy button costs BoneCount. InitHeart may already have run above, but it
            // clears old handlers, so running it twice does not duplicate them.
            if (userData.CheckIfPetIsUnlocked(birdData.BirdId))
            {
                price.text = userTokenCount+"/"+birdData.BoneCount + " BUY";
                InitHeart(birdData);

				cardBuyButton.gameObject.SetActive(true);
				cardBuyPrice.text = birdData.BoneCount.ToString();
                UpdateCardsLabel(userCardCount, birdData.BirdId); 
            }
            else
            {
                // Not yet unlocked: owned cards show their count; otherwise the card price shows
                // the pet's Price.
                if (userCardCount > 0)
                {
                    cardUseValue.text = userCardCount.ToString();
                }
                else
                {
					cardBuyPrice.text = birdData.Price.ToString();
                }
                price.text = StringsConstants.BUY;
                cardName.text = birdData.Title;
            }
			// Same unlock test as above. A locked card that is not free in the new category gets
			// the full locked look: grey stars, disabled rarity background, LOCKED caption and no
			// buy buttons. A free locked card in the new category keeps the widgets set above.
			if (birdData.CardCount <= userCardCount || userData.CheckIfPetIsUnlocked(birdData.BirdId))
            {
                title.gameObject.SetActive(true);
            }
            else if (!shopDialog.curCategory.Equals(manager.ShopDataManager.CATEGORY_NEW) || birdData.Price != 0)
            {
                unlockLayout.SetActive(true);

				
				BgLocked.gameObject.SetActive(true);
				cardName.text = birdData.Title;
				cardName.color = CardNameDefaultColor;
				cardBuyButton.gameObject.SetActive(false);
				CardLeftToUnlockContainer.SetActive(true);
				cardUseValueBg.gameObject.SetActive(false);
                cardNurtureButton.gameObject.SetActive(false);
				CreateStarView(birdData, true);
				SetCardDisabledBg(birdData);
				title.color = disabledSpecieColor;
                image.color = blackWhite;
                bg.spriteName = "cardItemDisabled";
                this.buyBtn.gameObject.SetActive(false);
                CradLeftToUnlock.text = StringsConstants.LOCKED;
                price.text = StringsConstants.UNLOCK;
                this.priceImg.gameObject.SetActive(false);
                buyLabel.gameObject.SetActive(false);

                // Owned
                if (userData.CheckIfPetIsUnlocked(birdData.BirdId))
				{
					image.color = Color.white;
					BgLocked.gameObject.SetActive(false);
                    CardLeftToUnlockContainer.SetActive(false);
					CreateStarView(birdData, false);
					SetCardDynamicBgColorByRarityId(birdData);
					UpdateCardsLabel(DataManager.GetInstanse().userData.GetUserCardById(birdData.CardId).count, birdData.BirdId);
				}
			}

        }
       else if (flingerItemData is data.BirdData)
        {
            // Owned pet branch: shows capacity and gender with a USE button instead of a price.
            this.cardsLimitContainer.SetActive(false);
            data.BirdData birdData = (data.BirdData)flingerItemData;
            capacityValue.text = birdData.capacity.ToString();
            title.text = birdData.name;

            buyBtn.gameObject.SetActive(true);
            this.price.gameObject.SetActive(false);
            this.useLabel.gameObject.SetActive(true);
            specialIcon.gameObject.SetActive(false);
            newIcon.gameObject.SetActive(false);
			cardNewIcon.gameObject.SetActive(false);
            salesContainer.SetActive(false);
            priceImg.gameObject.SetActive(false);
            buyLabel.gameObject.SetActive(false);
            gender.gameObject.SetActive(true);

            // gender 0 shows the female icon; every other value shows the male icon.
            if (birdData.gender == 0)
            {
                gender.spriteName = "icon_female";
            }
            else
            {
                gender.spriteName = "icon_male";
            }
        }
        else if (flingerItemData is data.ItemData)
		{
            // Owned item branch: a USE button plus a counter of how many the inventory holds for
            // this itemId.
            this.cardsLimitContainer.SetActive(false);
            data.ItemData itemData = (data.ItemData)flingerItemData;
			title.text = itemData.name;

			buyBtn.gameObject.SetActive(true);
			this.useLabel.gameObject.SetActive(true);
			this.price.gameObject.SetActive(false);
            specialIcon.gameObject.SetActive(false);
            newIcon.gameObject.SetActive(false);
            cardNewIcon.gameObject.SetActive(false);
            salesContainer.SetActive(false);
			priceImg.gameObject.SetActive(false);
			buyLabel.gameObject.SetActive(false);
			gender.gameObject.SetActive(false);
            counterBg.gameObject.SetActive(true);
			counterLabel.text = manager.InventoryManager.GetInstance().getItemsCountByItemId(itemData.itemId).ToString();
		}
		else if (flingerItemData is data.ThemeData)
		{
            // Owned theme branch: works like the item branch, but the count comes from the
            // inventory list that matches the theme type.
            this.cardsLimitContainer.SetActive(false);
            data.ThemeData themeData = (data.ThemeData)flingerItemData;
			title.text = themeData.name;

			buyBtn.gameObject.SetActive(true);
			this.useLabel.gameObject.SetActive(true);
			this.price.gameObject.SetActive(false);
            specialIcon.gameObject.SetActive(false);
            newIcon.gameObject.SetActive(false);
            cardNewIcon.gameObject.SetActive(false);
            salesContainer.SetActive(false);
			priceImg.gameObject.SetActive(false);
			buyLabel.gameObject.SetActive(false);
			gender.gameObject.SetActive(false);
            counterBg.gameObject.SetActive(true);
			int userCount = 0;
			// Only the types model, wall, floor and ceiling are counted; any other type shows 0.
			if (themeData.type.Equals("model"))
			{
				userCount = manager.InventoryManager.GetInstance().getModelCountById(themeData.themeId);
            }
			else if (themeData.type.Equals("wall"))
			{
				userCount = manager.InventoryManager.GetInstance().getWallCountById(themeData.themeId);
            }
			else if (themeData.type.Equals("floor"))
			{
				userCount = manager.InventoryManager.GetInstance().getFloorCountById(themeData.themeId);
            }
			else if (themeData.type.Equals("ceiling"))
			{
				userCount = manager.InventoryManager.GetInstance().getCeilingCountById(themeData.themeId);
            }

			counterLabel.text = userCount.ToString();
		}
		else if (flingerItemData is ChestData) {
            // Chest branch: swaps the item image for the chest image and picks the chest layout.
            rotateContainer.SetActive(false);
            ChestData chesData = (ChestData) flingerItemData;
			title.text = chesData.name;
            chestNameLabel.text = chesData.name;
			chestContainer.SetActive(true);
			chestimage.gameObject.SetActive(true);
			image.gameObject.SetActive(false);

			// An unopened chest takes open mode when userChestId is not -1, add mode when only
			// userChestClaimId is not -1, and buy mode otherwise. An opened chest shows its unlock
			// countdown.
			if (!chesData.isOpened)
			{
				buyBtn.gameObject.SetActive(false);
				// The chest data keeps a reference to this cell, and each mode setter stores it
				// again.
				chesData.flingerItem = this;

                if (chesData.userChestId != -1) {
                    SetChestOpenMode(chesData);
				}
                else if (chesData.userChestClaimId != -1) {
                    SetChestAddMode(chesData);
				}
				else
				{
					SetChestBuyMode(chesData);
				}
			}
			else{
				LockedChest(chesData);
			}
		}

    }

	/// <summary>
	/// Shows how many cards of this pet the user holds. With cards but no dog of that id yet, the
	/// nurture button replaces the card buy button. With no cards, only the buy button shows. With
	/// cards and at least one dog, the buy button keeps whatever state it had. The grid is
	/// repositioned last.
	/// </summary>
	public void UpdateCardsLabel(int userCardCount, string dogId){
        cardNurtureButton.gameObject.SetActive(false);
        if (userCardCount > 0)
        {
            if (DataManager.GetInstanse().GetDogsCountByID(dogId) == 0)
            {
                cardNurtureButton.gameObject.SetActive(true);
                cardBuyButton.gameObject.SetActive(false);
            }
            cardUseValueBg.gameObject.SetActive(true);
            cardUseValue.text = userCardCount.ToString();
        }
        else
        {
            cardBuyButton.gameObject.SetActive(true);
            cardUseValueBg.gameObject.SetActive(false);
            cardNurtureButton.gameObject.SetActive(false);
        }
        
        RepositionCardButtonsGrid();
	}

    /// <summary>
    /// The heart sprite follows unlockedAndOwned, which is also passed to the breeding tip handler.
    /// The buy, nurture and info buttons have their handlers cleared and re-added, so each press
    /// triggers one call, and every handler closes over this shopBirdData.
    /// </summary>
    public void InitHeart(data.ShopBirdData shopBirdData)
    {
        if (shopBirdData.unlockedAndOwned)
		{
            heartBtnBg.spriteName = "heartIcon";
		}
		else
		{
			heartBtnBg.spriteName = "heartIconDisabled";
		}
		InitHeartModeView(shopBirdData.geneId, shopBirdData.unlockedAndOwned);


        cardBuyButton.onClick.Clear();
        cardNurtureButton.onClick.Clear();
        petInfoBtn.onClick.Clear();

		EventDelegate.Add(cardBuyButton.onClick, delegate ()
        {
            // Hands this cell's FlingerItem to the shop dialog, which buys a card with bones.
            shopDialog.BuyCardForBone(this.gameObject.GetComponent<FlingerItem>());
        });
        EventDelegate.Add(petInfoBtn.onClick, delegate ()
        {
            // The info dialog is shown before it is filled, and only if the scene has one.
            if (GameScene.instance.birdInfoDialog != null)
            {
                GameScene.instance.birdInfoDialog.Show();
                GameScene.instance.birdInfoDialog.InitBirdInfoView(shopBirdData);
            }
        });
        EventDelegate.Add(cardNurtureButton.onClick, delegate()
        {
            manager.ShopDataManager.GetInstance().UseBirdCard(shopBirdData);
        });
    }

    /// <summary>
    /// Opened chest: hides all chest buttons and shows the remaining unlock time as text formatted
    /// by Util.convertTimeInSecondsToString.
    /// </summary>
    public void LockedChest(ChestData chesdata){
		chestBtn.gameObject.SetActive(false);
        chestBuyButton.gameObject.SetActive(false);
        chestOpenButton.gameObject.SetActive(false);
        chestOpenButtonWithCount.gameObject.SetActive(false);
		chestTimer.text = util.Util.convertTimeInSecondsToString(chesdata.remainingTimeTillUnlock);
		chestTimer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the open button and notification sign and hides the timer. Handlers are wired only
	/// when userChestClaimId is -1. If ChestManager has a count entry for this chest id, the count
	/// button shows and calls OpenChest; otherwise the plain button calls AddChest with 1 and 1.
	/// With a claim id set, the button shows with no handler, and SetChestAddMode attaches one.
	/// </summary>
	public void SetChestOpenMode(ChestData chestData){

        ResetChestModeWidgets();
		chestData.currontMode = manager.ChestManager.OPEN_MODE;
		chestData.flingerItem = this;

		notificationSign.gameObject.SetActive(true);
		chestTimer.gameObject.SetActive(false);
        chestOpenButton.gameObject.SetActive(true);

        chestOpenButton.onClick.Clear();
		if (chestData.userChestClaimId == -1){
            if (manager.ChestManager.GetInstance().userChestCount.ContainsKey(chestData.id)){
			chestOpenCountLabel.text = manager.ChestManager.GetInstance().userChestCount[chestData.id].count.ToString();
                chestOpenButton.gameObject.SetActive(false);
                chestOpenButtonWithCount.gameObject.SetActive(true);
                chestOpenButtonWithCount.onClick.Clear();
        EventDelegate.Add(chestOpenButtonWithCount.onClick, delegate ()
        {
					// Each handler sets the force-show dialog mode and records this chest's id and
					// index on the shop dialog before calling ChestManager, then marks this cell
					// as the clicked one.
					manager.ChestManager.DIALOG_MODE = Dialog.MODE_TYPE_FORCE_SHOW;
					shopDialog.lastFlingerItemId = chestData.id.ToString();
					shopDialog.lastFlingerItemIndex = this.index;
            manager.ChestManager.GetInstance().OpenChest(chestData);;
					manager.ChestManager.GetInstance().clickedFlingerItem = this;
        });
            } else {
				chestCountLabel.text = string.Empty;
            chestOpenButtonWithCount.gameObject.SetActive(false);
            chestOpenButton.gameObject.SetActive(true);
            chestOpenButton.onClick.Clear();
                EventDelegate.Add(chestOpenButton.onClick, delegate ()
                {
					manager.ChestManager.DIALOG_MODE = Dialog.MODE_TYPE_FORCE_SHOW;
                    shopDialog.lastFlingerItemId = chestData.id.ToString();
                    shopDialog.lastFlingerItemIndex = this.index;
					manager.ChestManager.GetInstance().AddChest(chestData, 1, 1);
					manager.ChestManager.GetInstance().clickedFlingerItem = this;
                });
            }
        }
	}

	/// <summary>
	/// Claimed free chest: while remainingTime is above 0, a countdown replaces the button. At 0 or
	/// below, it switches to open mode and attaches the handler that calls AddFreeChest.
	/// </summary>
	public void SetChestAddMode(ChestData chestData){
		
        ResetChestModeWidgets();
		chestData.currontMode = manager.ChestManager.ADD_MODE;
		chestData.flingerItem = this;
		if (chestData.remainingTime > 0)
		{
			notificationSign.gameObject.SetActive(false);
			chestTimer.text = util.Util.convertTimeInSecondsToString(chestData.remainingTime);
			chestBtn.gameObject.SetActive(false);
			chestTimer.gameObject.SetActive(true);

		}
		else
		{
			// open it
			SetChestOpenMode(chestData);
            chestOpenButton.gameObject.SetActive(true);
            chestOpenButton.onClick.Clear();
                EventDelegate.Add(chestOpenButton.onClick, delegate ()
                {
					manager.ChestManager.DIALOG_MODE = Dialog.MODE_TYPE_FORCE_SHOW;
                    shopDialog.lastFlingerItemId = chestData.id.ToString();
                    shopDialog.lastFlingerItemIndex = this.index;
                    // Hides the chest buttons as soon as the player clicks, before ChestManager
                    // handles the chest.
                    ResetChestModeWidgets();
					// add it to the inventory
					manager.ChestManager.GetInstance().AddFreeChest(chestData, 1);
					manager.ChestManager.GetInstance().clickedFlingerItem = this;
                });
		}
	}



	/// <summary>
	/// Buy mode: shows the price and buy button, and wires a handler that buys the chest and then
	/// clears the shop list's scale tween. The currency icon is a feather for CURRENCY_DIMOND and a
	/// coin for every other currency.
	/// </summary>
	public void SetChestBuyMode(ChestData chestData){
		
        ResetChestModeWidgets();
		chestData.currontMode = manager.ChestManager.BUY_MODE;
		chestLabel.text = "Buy";
		chestCountLabel.text = string.Empty;
		chestData.flingerItem = this;

        chestBuyButton.onClick.Clear();
        chestBuyPriceLabel.text = chestData.price.ToString();
        chestBuyButton.gameObject.SetActive(true);
        chestTimer.gameObject.SetActive(false);
        EventDelegate.Add(chestBuyButton.onClick, delegate ()
		{
			manager.ChestManager.DIALOG_MODE = Dialog.MODE_TYPE_FORCE_SHOW;
			manager.ChestManager.GetInstance().clickedFlingerItem = this;
			manager.ChestManager.GetInstance().BuyChest(chestData);

            // gameSCene is null if InitFlingerItem has not run for this cell, in which case the
            // tween reset is skipped.
            if (gameSCene != null)
            {
                gameSCene.ShopDialogScript.ClearFlingerListScaleTween();
            }
		});

		if (chestData.priceCurrency.Equals(ChestData.CURRENCY_DIMOND)){
			chestBuyCurrencySprite.spriteName = "feather";
		}
		else{
			chestBuyCurrencySprite.spriteName = "coin";
		}

	}

	/// <summary>
	/// Hides the three chest action buttons; chestBtn and the timer are left to the caller.
	/// </summary>
	public void ResetChestModeWidgets(){
        chestOpenButton.gameObject.SetActive(false);
        chestOpenButtonWithCount.gameObject.SetActive(false);
		chestBuyButton.gameObject.SetActive(false);
	}

    /// <summary>
    /// For pets past the egg stage, creates a GameObject named PetForPic on the PicLayer layer with
    /// a DogAI component; eggs create nothing.
    /// </summary>
    public void CreatePetForPic(data.BirdData birdData)
    {
        if (birdData.age != data.BirdData.egg)
        {
            GameObject goObj = null;
            DogAI dogAI;

            loader.BirdXmlLoader birdXmlLoader = new loader.BirdXmlLoader();
            IList<data.BirdData> birds = DataManager.GetInstanse().userData.cageData.birdDataList;
            texturePacker.TextureAtlas atlas = null;
            IList<texturePacker.AtlasRegion> npcTextures = null;
            goObj = new GameObject("PetForPic");
            goObj.layer = LayerMask.NameToLayer("PicLayer");
            dogAI = goObj.AddComponent<DogAI>();
            string birdPackPath = DataManager.GetInstanse().birdPackPath + "/" +birdData.specie;

            DogAI dog = dogAI.gameObject.GetComponent<DogAI>();
        }
    }

    /// <summary>
    /// Loads picPath into the DataLoader texture cache if it is not there yet, then shows it; if
    /// the file does not exist, the image is left unchanged.
    /// </summary>
    public void PictureLoadSuccess()
	{
		if (File.Exists(picPath))
		{
			if (!loader.DataLoader.getInstance().textures.ContainsKey(picPath))
			{
				loader.DataLoader.getInstance().LoadTexture(picPath);
		    }
		    image.mainTexture = loader.DataLoader.getInstance().textures[picPath];
	    }
    }

    // Use this for initialization
    void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

        // Sends the queued download once and clears the flag, so several InitImageLoad calls in
        // one frame produce a single request for the last URL.
        if (downloadImage == true)
		{
            manager.AssetManager.GetInstance().LoadImage(downloadImageUrl, downloadImagePath, new manager.AssetManager.DownloadCompleted(ImgDownloadComplete));
            downloadImage = false;
		}
	}
}
