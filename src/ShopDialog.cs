/*
 * Runs an in-game shop and inventory dialog built on NGUI. It has a menu panel of category buttons
 * and a content panel whose horizontal list is a handful of prefab cells recycled by a
 * UIWrapContent. ShowShopView is the hub: it destroys the old cells and wrap, records curCategory,
 * fetches that category's list from ShopDataManager, hands it to InitShopView and CreateShopItems,
 * then sets the title, sub-tab row and counters. As cells come into place the wrap calls
 * OnInitializeItem, which fills each cell from dataList and routes taps to InitFlingerClick; that
 * method branches on the data type into buy, card, sell-or-move and theme flows. curCategory,
 * dataList and flingerItemList are shared across most methods, and the Remove methods rely on
 * currentInventoryItem having been set by an earlier tap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using manager;
using util;
using data;

/// <summary>
/// Most public fields are NGUI widgets wired in the scene. Each sub-tab has a large "selected"
/// sprite, a mini sprite and a pair of coloured backgrounds, and the Set*ToggleStyle methods flip
/// those pairs so that exactly the tapped tab shows its large sprite.
/// </summary>
public class ShopDialog : Dialog {
	public UILabel featuredLabel;
	public UILabel dogsLabel;
	public UILabel 	accessoriesLabel;
	public UILabel	decorLabel;
	public UILabel	roomLabel;
	public UILabel	inventoryLabel;
	public UILabel	chestsLabel;
	public UILabel	searchLabel;
	public UILabel	searchButtonLabel;
	public UILabel	backLabel;
	public UILabel	emptyItemsLabel;
	public UILabel	goToShopLabel;


	/// <summary>
	/// Key of the list on screen. The Set*Category methods compare it with Equals to skip a rebuild
	/// when the tab is already shown. SetShopTitle and SetShopViewByCategory test it with Contains,
	/// so a key that contains another key matches both, and the order of their branches decides the
	/// result. An empty value means the menu panel is showing; BackToMenuPanel clears it, and
	/// UpdateObjects then does nothing.
	/// </summary>
	public String curCategory = string.Empty;
	public UILabel curCategoryLabel;
	public UISprite curCategoryBg;
	public UILabel	capacity;
	public UISprite	capacityBg;
	public UIButton newButton;
	public UIButton birdButton;
	public UIButton decorButton;
	public UIButton accessoriesButton;
	public UIButton themeButton;
	public UIButton inventory;
	public UIButton searchBtn;
	public UIButton cashBtn;
	public UIButton closeBtn;

	public GameObject shopMenuPanel;
	public GameObject shopContentPanel;
	/// <summary>
	/// Start, ShowShopMenuPanel and BackToMenuPanel set this to menu, and ShowShopView sets it to
	/// content.
	/// </summary>
	public ShopMode CurrentMode { get; set; }
	public enum ShopMode {
		menu  =  0,
		content  =  1
	}

	public UIPanel shopDraggablePanel;
	public UIPanel shopPanel;
	public UIScrollView scrollPanel;
	public GameObject dotsGridView;

	public GameObject flingerItemPrefab;
	public GameObject flingerContainer;
	public GameObject pagingDotPrefab;
	public GameObject uiGrid;
	/// <summary>
	/// Cell most recently passed to InitFlingerClick, stored before the method branches on that
	/// cell's data type.
	/// </summary>
	FlingerItem flingerItem;
	/// <summary>
	/// Cell of the last tapped inventory entry (pet, item or theme). The Remove* methods cast its
	/// data to ItemData or ThemeData, so each one must follow a tap on an entry of the matching
	/// type.
	/// </summary>
	FlingerItem currentInventoryItem;
	/// <summary>
	/// Chest cell found by MoveScrollToChestFlingerItemById; RefreshShopAndRestoreScrollPosition
	/// scrolls back to it.
	/// </summary>
	FlingerItem currentChestFlingerItem;

	/// <summary>
	/// List behind the current view, assigned in InitShopView. OnInitializeItem indexes it by the
	/// wrap's realIndex, and RemoveItem and the RemoveTheme* methods overwrite single entries in
	/// place when one copy of a stacked entry is removed.
	/// </summary>
	IList<FlingerItemData> dataList;
	IList<GameObject> itemsPool = new List<GameObject> ();
	IList<GameObject> pagingDots = new List<GameObject> ();

	UserData userData;

	DotItem dotItem;
	bool firstTime = true;
	int itemsPerDot;
	int dotCount;
	int curItemsStartIndex;
	int poolSize = 10;
	public GameObject WrapContentGO;
	int newTabDefaultCheckedLevel = 5;
	int dotMaxCount = 20;
	int defaultItemsPerDot = 10;
	bool skipItemIsInvisibleCall = true;

	public UIButton	shopPanelCoinButton;
	public UIButton	shopPanelFeatherButton;
	public UIButton	shopPanelBoneButton;

	public UIButton inventoryBirdsBtn;
	public UIButton inventoryItemsBtn;
	
	public UILabel	shopPanelCoinLabel;
	public UILabel	shopPanelFeatherLabel;
	public UILabel 	shopPanelBoneLabel;
	
	public UISprite featuredIcon;
	public UILabel	featuredIconLabel;
	
	public UIToggle	birdToggle;
	public UIToggle	itemToggle;
	public UIButton goToShopBtn;
	public UISprite emptyItemBg;

	// THEME FLOOR
	public GameObject themebuttonsContainer;
	public UIToggle themeFloorBtn;
	public UIToggle themeWallBtn;
	public UIToggle themeRoofBtn;
	public UIToggle themeModelBtn;

	// INVENTORY FLOOR
	public GameObject inventoryButtonsContainer;
	public UIToggle inventoryFloorBtn;
	public UIToggle inventoryWallBtn;
	public UIToggle inventoryRoofBtn;
	public UIToggle inventoryModelBtn;


	//DECOR
	public GameObject DecorButtonsContainer;
	public UIToggle decorFloorBtn;
	public UIToggle decorWallBtn;
	public UIToggle decorCarpetBtn;
	public UIToggle decorSofaBtn;
	public UIToggle decorArmchairBtn;
	public UIToggle decorLampBtn;
	public UIToggle decorBedBtn;
	public UIToggle decorShelfBtn;
	public UIToggle decorPictureBtn;
	public UIToggle decorTableBtn;
	public UIToggle decorMiscBtn;
	
	//DOGS
	public GameObject DogButtonsContainer;
	public UIToggle dogAllBtn;
	public UIToggle dogSportingBtn;
	public UIToggle dogHerdingBtn;
	public UIToggle dogHoundBtn;
	public UIToggle dogTerriersBtn;
	public UIToggle dogWorkingBtn;
	public UIToggle dogToyBtn;
	public UIToggle dogNonSportingBtn;

	//SEARCH 
	public GameObject searchContainer;
	public UIButton searchItemBtn;
	public UIInput searchInput;

	// INVENTORY FLOOR SELCTED
	public UILabel inventoryItemsLabelSelected;
	public UILabel inventoryPetsLabelSelected;
	public UILabel inventoryFloorLabelSelected;
	public UILabel inventoryWallLabelSelected;
	public UILabel inventoryRoofLabelSelected;
	public UILabel inventoryModelLabelSelected;

	public UISprite inventoryPetsSelectedImg;
	public UISprite inventoryItemsSelectedImg;
	public UISprite inventoryFloorSelectedImg;
	public UISprite inventoryWallSelectedImg;
	public UISprite inventoryRoofSelectedImg;
	public UISprite inventoryModelSelectedImg;

	public UISprite inventoryRoofSelectedImgMini;
	public UISprite inventoryWallSelectedImgMini;
	public UISprite inventoryFloorSelectedImgMini;
	public UISprite inventoryModelSelectedImgMini;
	public UISprite inventoryItemsSelectedImgMini;
	public UISprite inventoryPetsSelectedImgMini;


	// THEME FLOOR SELECTED
	public UILabel themeFloorLabelSelected;
	public UILabel themeWallLabelSelected;
	public UILabel themeRoofLabelSelected;
	public UILabel themeModelLabelSelected;

	public UISprite themeFloorSelectedImg;
	public UISprite themeFloorSelectedImgMini;
	public UISprite themeWallSelectedImg;
	public UISprite themeWallSelectedImgMini;
	public UISprite themeRoofSelectedImg;
	public UISprite themeRoofSelectedImgMini;
	public UISprite themeModelSelectedImg;
	public UISprite themeModelSelectedImgMini;

	//DECOR FLOOR SELECTED
	public UILabel decorFloorSelected;
	public UILabel decorWallSelected;
	public UISprite decorFloorSelectedImg;
	public UISprite decorFloorSelectedImgMini;
	public UISprite decorWallSelectedImg;
	public UISprite decorWallSelectedImgMini;
	
	public UISprite decorCarpetSelectedImg;
	public UISprite decorCarpetSelectedImgMini;
	public UISprite decorSofaSelectedImg;
	public UISprite decorSofaSelectedImgMini;
	public UISprite decorArmchairSelectedImg;
	public UISprite decorArmchairSelectedImgMini;
	public UISprite decorLampSelectedImg;
	public UISprite decorLampSelectedImgMini;
	public UISprite decorBedSelectedImg;
	public UISprite decorBedSelectedImgMini;
	public UISprite decorShelfSelectedImg;
	public UISprite decorShelfSelectedImgMini;
	public UISprite decorPictureSelectedImg;
	public UISprite decorPictureSelectedImgMini;
	public UISprite decorTableSelectedImg;
	public UISprite decorTableSelectedImgMini;
	
	public UISprite decorMiscSelectedImg;
	public UISprite decorMiscSelectedImgMini;

	//DOG SELECTED IMG
	public UISprite dogAllSelectedImg;
	public UISprite dogAllSelectedImgMini;
	public UISprite dogSportingSelectedImg;
	public UISprite dogSportingSelectedImgMini;
	public UISprite dogHerdingBigImage;
	public UISprite dogHerdingSmallImage;
	public UISprite dogHoundsSelectedImg;
	public UISprite dogHoundsSelectedImgMini;
	public UISprite dogTerriersSelectedImg;
	public UISprite dogTerriersSelectedImgMini;
	public UISprite dogWorkingSelectedImg;
	public UISprite dogWorkingSelectedImgMini;
	public UISprite dogToySelectedImg;
	public UISprite dogToySelectedImgMini;
	public UISprite dogNonSportingSelectedImg;
	public UISprite dogNonSportingSelectedImgMini;

	/// <summary>
	/// Palette for the sub-tabs. Start paints each tab's two backgrounds with one of these, and the
	/// toggle style methods give rightDynamicSprite a colour from the same set.
	/// </summary>
	Color redColor 		= new Color32(242, 108, 79, 255);
	Color pinkColor 		= new Color32(244, 154, 193, 255);
	Color purpleColor 	= new Color32(189, 140, 191, 255);
	Color coralColor		= new Color32(122, 204, 200, 255);
	Color saladColor 	= new Color32(196, 223, 155, 255);
	Color yellowColor 	= new Color32(255, 245, 104, 255);
	Color orangeColor 	= new Color32(253, 198, 137, 255);
	Color brownColor		= new Color32(111, 138, 167, 255);
	Color dogAllColor	= new Color32(16, 180, 173, 255);
	Color dogToyColor	= new Color32(255, 131, 201, 255);
	Color dogTerrierColor= new Color32(231, 70, 63, 255);
	Color dogHoundColor	= new Color32(92, 143, 200, 255);
	Color dogHerdingColor= new Color32(149, 180, 0, 255);
	Color dogMoloserColor= new Color32(165, 47, 255, 255);

	// back right corner icon
	public UISprite inventoryFloorBg;
	public UISprite inventoryFloorBgChecked;

	public UISprite inventoryWallBg;
	public UISprite inventoryWallBgChecked;

	public UISprite inventoryRoofBg;
	public UISprite inventoryRoofBgChecked;

	public UISprite inventoryModelBg;
	public UISprite inventoryModelBgChecked;

	public UISprite inventoryItemBg;
	public UISprite inventoryItemBgChecked;

	public UISprite inventoryBirdBg;
	public UISprite inventoryBirdBgChecked;

	public UISprite themeFloorBg;
	public UISprite themeFloorBgChecked;
	
	public UISprite themeWallBg;
	public UISprite themeWallBgChecked;
	
	public UISprite themeRoofBg;
	public UISprite themeRoofBgChecked;
	
	public UISprite themeModelBg;
	public UISprite themeModelBgChecked;

	public UISprite decorFloorBg;
	public UISprite decorFloorBgChecked;
	
	public UISprite decorWallBg;
	public UISprite decorWallBgChecked;
	
	public UISprite decorCarpetBg;
	public UISprite decorCarpetBgChecked;
	
	public UISprite decorSofaBg;
	public UISprite decorSofaBgChecked;
	
	public UISprite decorArmchairBg;
	public UISprite decorArmchairBgChecked;
	
	public UISprite decorLampBg;
	public UISprite decorLampBgChecked;
	
	public UISprite decorBedBg;
	public UISprite decorBedBgChecked;
	
	public UISprite decorShelfBg;
	public UISprite decorShelfBgChecked;
	
	public UISprite decorPictureBg;
	public UISprite decorPictureBgChecked;
	
	public UISprite decorTableBg;
	public UISprite decorTableBgChecked;
	
	public UISprite decorMiscBg;
	public UISprite decorMiscBgChecked;

	public UISprite dogAllBg;
	public UISprite dogAllBgChecked;
	
	public UISprite dogSportingBg;
	public UISprite dogSportingBgChecked;

	public UISprite dogHerdingBg;
	public UISprite dogHerdingBgChecked;

	public UISprite dogHoundsBg;
	public UISprite dogHoundsBgChecked;

	public UISprite dogTerriersBg;
	public UISprite dogTerriersBgChecked;

	public UISprite dogWorkingBg;
	public UISprite dogWorkingBgChecked;

	public UISprite dogToyBg;
	public UISprite dogToyBgChecked;

	public UISprite dogNonSportingBg;
	public UISprite dogNonSportingBgChecked;

	public UISprite rightDynamicSprite;

	public UILabel shopTitle;

	/// <summary>
	/// CreateShopItems instantiates exactly this many cells when the list has this many entries,
	/// instead of the usual cap.
	/// </summary>
	int shopVisibleItems = 5;
	/// <summary>
	/// Width of one cell in the scroll. It becomes the wrap's itemSize, and
	/// MoveScrollToSpecifiedFlingerItemById uses the same 290 as the step per item.
	/// </summary>
	int cellItemWidth = 290;
	/// <summary>
	/// Upper bound on prefab cells built for a long list, since the wrap recycles them while
	/// scrolling. The chest scroll methods also treat indexes above this count minus one as
	/// off-screen.
	/// </summary>
	int prefabItemsCount = 6;
	/// <summary>
	/// Items with an index up to this count minus one (0–3) count as visible at the start, so
	/// MoveScrollToSpecifiedFlingerItemById scrolls only for higher indexes.
	/// </summary>
	int prefabItemsCountNew = 4;

	/// <summary>
	/// Every cell OnInitializeItem fills is appended here, with no check for duplicates, so a cell
	/// the wrap recycles several times can appear several times. CreateShopItems empties it on each
	/// rebuild. Lookups by data or chest tag search it linearly.
	/// </summary>
	public IList<FlingerItem> flingerItemList = new List<FlingerItem>();

	/// <summary>
	/// RefreshShopAndRestoreScrollPosition scrolls only when this exceeds prefabItemsCount minus
	/// one.
	/// </summary>
	public int lastFlingerItemIndex = 0;
	/// <summary>
	/// Id of the entry to scroll to and highlight. GetIndexById matches it against dog or item ids,
	/// and the chest lookups match it against a chest's tag text.
	/// </summary>
	public string currentGoalItemId = string.Empty;
	public string lastFlingerItemId = string.Empty;

	public UIButton clearSearchBtn;

	/// <summary>
	/// Added to the negated local x of a chest cell to set the scroll target in
	/// MoveScrollToChestFlingerItemById.
	/// </summary>
	int scrollDragOffset = 260;
	/// <summary>
	/// Retry flag for MoveScrollToSpecifiedFlingerItemById. It is cleared before a lookup and set
	/// again only when GetFlingerItemById finds a cell holding the wanted data. Hide sets it back
	/// to true.
	/// </summary>
	bool moveToSpecifiedFlinger = true;

	/// <summary>
	/// Object whose TweenScale BuyCardForBone turns on when a bone purchase completes a pet's card
	/// requirement. Hide clears it.
	/// </summary>
	public GameObject comeToGameObject;

	/// <summary>
	/// Wires the category, search and currency buttons and paints the sub-tab backgrounds. Handlers
	/// are added once here, so each later tap reuses the same delegates.
	/// </summary>
	private void Start() {
		CurrentMode = ShopMode.menu;

		// Caches the scene and user data that later handlers and InitFlingerClick read.
		gameScene = GameScene.instance;
		userData = DataManager.GetInstanse ().userData;

		// Featured view. It uses coins and bones only through other tabs, so the right-side marker
		// is hidden here.
		EventDelegate.Add (newButton.onClick, delegate {
			curCategory = ShopDataManager.CATEGORY_NEW;
			ShowShopView(ShopDataManager.CATEGORY_NEW);
			rightDynamicSprite.gameObject.SetActive(false);
		});

		// Dogs button. ShowShopView runs first, because it resets the sub-tab rows through
		// SetShopTitle; the "All" toggle and its style are applied after that, and that style also
		// swaps the currency button to bones.
		EventDelegate.Add (birdButton.onClick, delegate {
			curCategory = manager.ShopDataManager.CATEGORY_ALL_BIRDS;
			// Marks unlocked and owned creatures before ShowShopView fetches the list, so the list
			// is built after the marking.
			manager.ShopDataManager.GetInstance().markShopCreaturesIfUnlockedAndOwned();
			ShowShopView(ShopDataManager.CATEGORY_ALL_BIRDS);
			dogAllBtn.value = true;
			SetDogAllToggleStyle ();
			rightDynamicSprite.gameObject.SetActive(true);
		});

		// Records DECORATION, but ShowShopView is called with the sofa key and overwrites
		// curCategory with it. The decor row therefore opens on the sofa tab.
		EventDelegate.Add (decorButton.onClick, delegate {
			curCategory = manager.ShopDataManager.CATEGORY_DECORATION;
			ShowShopView(ShopDataManager.CATEGORY_DECOR_SOFA);
			decorSofaBtn.value = true;
			SetDecorSofaToggleStyle();
			rightDynamicSprite.gameObject.SetActive(true);
		});

		// Opens the inventory on the items sub-tab through the same path the cell inventory
		// buttons use.
		EventDelegate.Add (inventory.onClick, delegate {
			OpenInventory(ShopDataManager.INVENTORY_ITEMS);
		});

		EventDelegate.Add (themeButton.onClick, delegate {
			curCategory = manager.ShopDataManager.CATEGORY_THEME_FLOOR;
			ShowShopView(ShopDataManager.CATEGORY_THEME_FLOOR);
			themeFloorBtn.value = true;
			SetThemeFloorToggleStyle();
			rightDynamicSprite.gameObject.SetActive(true);
		});

		// Accessories and search show no sub-tab row, so the marker is hidden and the currency
		// button set to coins.
		EventDelegate.Add (accessoriesButton.onClick, delegate {
			curCategory = manager.ShopDataManager.CATEGORY_ACCESSORIS;
			ShowShopView(ShopDataManager.CATEGORY_ACCESSORIS);
			rightDynamicSprite.gameObject.SetActive(false);
			ShowCoinButton();
		});

		EventDelegate.Add (searchBtn.onClick, delegate {
			curCategory = manager.ShopDataManager.CATEGORY_SEARCH;
			ShowShopView(ShopDataManager.CATEGORY_SEARCH);
			rightDynamicSprite.gameObject.SetActive(false);
			ShowCoinButton();
		});

		// Chest view. ShowChestView hides the marker, and the coin button is forced back on
		// afterwards.
		EventDelegate.Add (cashBtn.onClick, delegate {
			ShowChestView();
			ShowCoinButton();
		});

		// Keeps the clear-search button in step with the text field on every edit.
		EventDelegate.Add(searchInput.onChange, delegate {
			CheckForSearchInput();
		});

		featuredIconLabel.text = StringsConstants.EXCLAMATION_SIGN;

		// Each tab's normal and checked backgrounds get the same colour, so a tab keeps its colour
		// when toggled.
		inventoryFloorBg.color = redColor;
		inventoryFloorBgChecked.color = redColor;
		inventoryWallBg.color = pinkColor;
		inventoryWallBgChecked.color = pinkColor;
		inventoryRoofBg.color = purpleColor;
		inventoryRoofBgChecked.color = purpleColor;
		inventoryModelBg.color = coralColor;
		inventoryModelBgChecked.color = coralColor;
		inventoryItemBg.color = saladColor;
		inventoryItemBgChecked.color = saladColor;
		inventoryBirdBg.color = yellowColor;
		inventoryBirdBgChecked.color = yellowColor;

		themeFloorBg.color = redColor;
		themeFloorBgChecked.color = redColor;		
		themeWallBg.color = pinkColor;
		themeWallBgChecked.color = pinkColor;		
		themeRoofBg.color = purpleColor;
		themeRoofBgChecked.color = purpleColor;		
		themeModelBg.color = coralColor;
		themeModelBgChecked.color = coralColor;

		decorCarpetBg.color = redColor;
		decorCarpetBgChecked.color = redColor;		
		decorSofaBg.color = pinkColor;
		decorSofaBgChecked.color = pinkColor;		
		decorArmchairBg.color = purpleColor;
		decorArmchairBgChecked.color = purpleColor;		
		decorLampBg.color = coralColor;
		decorLampBgChecked.color = coralColor;
		decorBedBg.color = saladColor;
		decorBedBgChecked.color = saladColor;		
		decorShelfBg.color = yellowColor;
		decorShelfBgChecked.color = yellowColor;		
		decorPictureBg.color = orangeColor;
		decorPictureBgChecked.color = orangeColor;		
		decorTableBg.color = brownColor;
		decorTableBgChecked.color = brownColor;		
		decorMiscBg.color = brownColor;
		decorMiscBgChecked.color = brownColor;

		// Dog sub-tab backgrounds. The colour pairs are set here and are not derived from the
		// field names.
		dogAllBg.color = dogAllColor;
		dogAllBgChecked.color = dogAllColor;		
		dogSportingBg.color = redColor;
		dogSportingBgChecked.color = redColor;		
		dogHerdingBg.color = dogMoloserColor;
		dogHerdingBgChecked.color = dogMoloserColor;		
		dogHoundsBg.color = dogHoundColor;
		dogHoundsBgChecked.color = dogHoundColor;		
		dogTerriersBg.color = dogTerrierColor;
		dogTerriersBgChecked.color = dogTerrierColor;		
		dogWorkingBg.color = dogHerdingColor;
		dogWorkingBgChecked.color = dogHerdingColor;		
		dogToyBg.color = dogToyColor;
		dogToyBgChecked.color = dogToyColor;		
		dogNonSportingBg.color = orangeColor;
		dogNonSportingBgChecked.color = orangeColor;

		// Search runs without ShowShopView, so the title, mode and category stay as they are; only
		// the cells are rebuilt from the results for the typed name.
		EventDelegate.Add (searchItemBtn.onClick, delegate {
			ClearShopView ();
			// Removes the old wrap before InitShopView reaches CreateShopItems, which adds a fresh
			// UIWrapContent to the same object.
			Destroy (WrapContentGO.GetComponent<UIWrapContent> ());
			manager.ShopDataManager.GetInstance ().searchRusults.Clear ();
			// The results list is cleared and then replaced by a new list from
			// getSearchListByname, so any other holder of the old list sees it emptied.
			manager.ShopDataManager.GetInstance ().searchRusults = manager.ShopDataManager.GetInstance ().getSearchListByname(searchInput.value);
			InitShopView (manager.ShopDataManager.GetInstance ().searchRusults);
			shopDraggablePanel.Refresh ();
		});

		// Clear search repeats the search with an empty name, then blanks both the label and the
		// input field.
		EventDelegate.Add (clearSearchBtn.onClick, delegate {
			ClearShopView ();
			Destroy (WrapContentGO.GetComponent<UIWrapContent> ());
			manager.ShopDataManager.GetInstance ().searchRusults.Clear ();
			manager.ShopDataManager.GetInstance ().searchRusults = manager.ShopDataManager.GetInstance ().getSearchListByname(string.Empty);
			InitShopView (manager.ShopDataManager.GetInstance ().searchRusults);
			shopDraggablePanel.Refresh ();
			searchLabel.text = string.Empty;
			searchInput.value = string.Empty;
		});
		
		// curCategory is empty at startup unless it was set before Start ran, so the dog row only
		// appears here for an already chosen bird category.
		if (curCategory.Contains (manager.ShopDataManager.CATEGORY_BIRDS)) {
			ShowDogButtonsContainer ();
		}

		// Coin button only shows a toast, and only when payments are enabled in config.
		EventDelegate.Add (shopPanelCoinButton.onClick, delegate {
			if(!DataManager.GetInstanse().userData.configData.disablePayment){
				Util.ShowToastMassage(StringsConstants.OUT_OF_COINS);
			}
		});
		
		// Feather button opens the feather purchase dialog, again only when payments are enabled.
		EventDelegate.Add (shopPanelFeatherButton.onClick, delegate {
			if(!DataManager.GetInstanse().userData.configData.disablePayment){
				manager.DialogManager.GetInstance().ShowBuyFeatherDialog();
			}
		});
	}

	/// <summary>
	/// A non-empty text field shows the clear button; an empty one hides it.
	/// </summary>
	public void CheckForSearchInput(){
		if (searchInput.value.Length > 0) {
			clearSearchBtn.gameObject.SetActive (true);
		} else {
			clearSearchBtn.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Adds two display modes to the base dialog's mode list.
	/// </summary>
	public override void InitDialogMode(){
		dialogModes.Add (Dialog.MODE_TYPE_QUEUE_FIRST);
		dialogModes.Add (Dialog.MODE_TYPE_FORCE_SHOW);
	}

	#region shop title and capacity

	/// <summary>
	/// Hides every sub-tab row and the marker sprite; curCategory and the cells are not touched.
	/// </summary>
	public void ResetViews(){
		HideDecorButtonsContainer();
		HideThemeButtonsContainer();
		HideInventoryButtonsContainer();
		HideDogButtonsContainer();
		rightDynamicSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// SetDogAllCategory rebuilds the dog list through ShowShopView, whose SetShopTitle already
	/// shows the dog row, so the last call only makes sure the row is shown.
	/// </summary>
	public void ShowShopBirdView(){
		curCategory = ShopDataManager.CATEGORY_ALL_BIRDS;
		dogAllBtn.value = true;
		SetDogAllCategory();
		rightDynamicSprite.gameObject.SetActive(true);
		ShowDogButtonsContainer();
	}

	/// <summary>
	/// Builds the chest list and hides the marker, since chests have no sub-tabs.
	/// </summary>
	public void ShowChestView(){
		curCategory = ShopDataManager.CATEGORY_CHEST;
		ShowShopView(ShopDataManager.CATEGORY_CHEST);
		rightDynamicSprite.gameObject.SetActive(false);
	}

	public void ShowInventoryView(){
		curCategory = ShopDataManager.CATEGORY_INVENTORY;
		ShowShopView(ShopDataManager.CATEGORY_INVENTORY);
	}

	#region INVENTORY OR THEME BUTTONS ACTIONS
	/// <summary>
	/// Same pattern for every toggle style method: the chosen tab's large sprite on and mini off,
	/// every other tab's large off and mini on, then the marker recoloured. Floor is the theme
	/// default, so it also switches to the coin button.
	/// </summary>
	public void SetThemeFloorToggleStyle(){
		themeFloorSelectedImg.gameObject.SetActive(true);
		themeFloorSelectedImgMini.gameObject.SetActive(false);
		
		themeRoofSelectedImgMini.gameObject.SetActive(true);
		themeWallSelectedImgMini.gameObject.SetActive(true);
		themeModelSelectedImgMini.gameObject.SetActive(true);
		
		themeWallSelectedImg.gameObject.SetActive(false);
		themeRoofSelectedImg.gameObject.SetActive(false);
		themeModelSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = redColor;
		ShowCoinButton();
	}
	
	/// <summary>
	/// Theme tab styles other than floor leave the currency button as it is.
	/// </summary>
	public void SetThemeWallToggleStyle(){
		themeWallSelectedImg.gameObject.SetActive(true);
		themeWallSelectedImgMini.gameObject.SetActive(false);
		
		themeRoofSelectedImgMini.gameObject.SetActive(true);
		themeFloorSelectedImgMini.gameObject.SetActive(true);
		themeModelSelectedImgMini.gameObject.SetActive(true);
		
		themeFloorSelectedImg.gameObject.SetActive(false);
		themeRoofSelectedImg.gameObject.SetActive(false);
		themeModelSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = pinkColor;
	}
	
	public void SetThemeRoofToggleStyle(){
		themeRoofSelectedImg.gameObject.SetActive(true);
		themeRoofSelectedImgMini.gameObject.SetActive(false);
		
		themeFloorSelectedImgMini.gameObject.SetActive(true);
		themeWallSelectedImgMini.gameObject.SetActive(true);
		themeModelSelectedImgMini.gameObject.SetActive(true);
		
		themeWallSelectedImg.gameObject.SetActive(false);
		themeFloorSelectedImg.gameObject.SetActive(false);
		themeModelSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = purpleColor;
	}
	
	public void SetThemeModelToggleStyle(){
		themeModelSelectedImg.gameObject.SetActive(true);
		themeModelSelectedImgMini.gameObject.SetActive(false);
		
		themeRoofSelectedImgMini.gameObject.SetActive(true);
		themeWallSelectedImgMini.gameObject.SetActive(true);
		themeFloorSelectedImgMini.gameObject.SetActive(true);
		
		themeWallSelectedImg.gameObject.SetActive(false);
		themeRoofSelectedImg.gameObject.SetActive(false);
		themeFloorSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = coralColor;
	}
	
	/// <summary>
	/// Inventory styles cover six tabs: items, pets, floor, wall, roof and model.
	/// </summary>
	public void SetInventoryItemsToggleStyle(){

		inventoryItemsSelectedImg.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(false);
		
		inventoryRoofSelectedImgMini.gameObject.SetActive(true);
		inventoryWallSelectedImgMini.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryWallSelectedImg.gameObject.SetActive(false);
		inventoryRoofSelectedImg.gameObject.SetActive(false);
		inventoryModelSelectedImg.gameObject.SetActive(false);
		inventoryPetsSelectedImg.gameObject.SetActive(false);
		inventoryFloorSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = saladColor;
	}
	
	/// <summary>
	/// Pets tab marker uses yellowColor, the same as the pet background set in Start.
	/// </summary>
	public void SetInventoryPetsToggleStyle(){
		inventoryPetsSelectedImg.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(false);
		
		inventoryRoofSelectedImgMini.gameObject.SetActive(true);
		inventoryWallSelectedImgMini.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryWallSelectedImg.gameObject.SetActive(false);
		inventoryRoofSelectedImg.gameObject.SetActive(false);
		inventoryModelSelectedImg.gameObject.SetActive(false);
		inventoryFloorSelectedImg.gameObject.SetActive(false);
		inventoryItemsSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = yellowColor;
	}
	
	public void SetInventoryFloorToggleStyle(){
		inventoryFloorSelectedImg.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(false);
		
		inventoryRoofSelectedImgMini.gameObject.SetActive(true);
		inventoryWallSelectedImgMini.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryWallSelectedImg.gameObject.SetActive(false);
		inventoryRoofSelectedImg.gameObject.SetActive(false);
		inventoryModelSelectedImg.gameObject.SetActive(false);
		inventoryPetsSelectedImg.gameObject.SetActive(false);
		inventoryItemsSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = redColor;
	}
	
	public void SetInventoryWallToggleStyle(){
		inventoryWallSelectedImg.gameObject.SetActive(true);
		inventoryWallSelectedImgMini.gameObject.SetActive(false);
		
		inventoryRoofSelectedImgMini.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryFloorSelectedImg.gameObject.SetActive(false);
		inventoryRoofSelectedImg.gameObject.SetActive(false);
		inventoryModelSelectedImg.gameObject.SetActive(false);
		inventoryPetsSelectedImg.gameObject.SetActive(false);
		inventoryItemsSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = pinkColor;
	}
	
	public void SetInventoryRoofToggleStyle(){
		inventoryRoofSelectedImg.gameObject.SetActive(true);
		inventoryRoofSelectedImgMini.gameObject.SetActive(false);
		
		inventoryWallSelectedImgMini.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryWallSelectedImg.gameObject.SetActive(false);
		inventoryFloorSelectedImg.gameObject.SetActive(false);
		inventoryModelSelectedImg.gameObject.SetActive(false);
		inventoryPetsSelectedImg.gameObject.SetActive(false);
		inventoryItemsSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = purpleColor;
	}
	
	public void SetInventoryModelToggleStyle(){
		inventoryModelSelectedImg.gameObject.SetActive(true);
		inventoryModelSelectedImgMini.gameObject.SetActive(false);
		
		inventoryWallSelectedImgMini.gameObject.SetActive(true);
		inventoryFloorSelectedImgMini.gameObject.SetActive(true);
		inventoryRoofSelectedImgMini.gameObject.SetActive(true);
		inventoryPetsSelectedImgMini.gameObject.SetActive(true);
		inventoryItemsSelectedImgMini.gameObject.SetActive(true);
		
		inventoryWallSelectedImg.gameObject.SetActive(false);
		inventoryFloorSelectedImg.gameObject.SetActive(false);
		inventoryRoofSelectedImg.gameObject.SetActive(false);
		inventoryPetsSelectedImg.gameObject.SetActive(false);
		inventoryItemsSelectedImg.gameObject.SetActive(false);
		rightDynamicSprite.color = coralColor;
	}

	#endregion
	#region DOGS BUTTONS ACTIONS

	/// <summary>
	/// Dog styles. Each one sets the herding tab through its own big/small sprite pair and
	/// recolours the marker for its tab.
	/// </summary>
	public void SetDogSportingToggleStyle(){
		dogSportingSelectedImg.gameObject.SetActive(true);
		dogSportingSelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogMoloserColor;
	}

	/// <summary>
	/// "All" is the dog default and the only dog style that changes currency, here to the bone
	/// button.
	/// </summary>
	public void SetDogAllToggleStyle(){
		dogAllSelectedImg.gameObject.SetActive(true);
		dogAllSelectedImgMini.gameObject.SetActive(false);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogAllColor;
		// Hides the coin button while the bone button is shown.
		ShowBoneButton();
	}
	
	public void SetDogHerdingToggleStyle(){
		dogHerdingBigImage.gameObject.SetActive(true);
		dogHerdingSmallImage.gameObject.SetActive(false);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogHerdingColor;
	}
	
	public void SetDogHoundsToggleStyle(){
		dogHoundsSelectedImg.gameObject.SetActive(true);
		dogHoundsSelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogHoundColor;
	}
	
	public void SetDogTerriersToggleStyle(){
		dogTerriersSelectedImg.gameObject.SetActive(true);
		dogTerriersSelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogTerrierColor;
	}
	
	public void SetDogWorkingToggleStyle(){
		dogWorkingSelectedImg.gameObject.SetActive(true);
		dogWorkingSelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogHerdingColor;
	}
	
	public void SetDogToyToggleStyle(){
		dogToySelectedImg.gameObject.SetActive(true);
		dogToySelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogNonSportingSelectedImg.gameObject.SetActive(false);
		dogNonSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = dogToyColor;
	}
	
	public void SetDogNonSportingToggleStyle(){
		dogNonSportingSelectedImg.gameObject.SetActive(true);
		dogNonSportingSelectedImgMini.gameObject.SetActive(false);
		dogHerdingBigImage.gameObject.SetActive(false);
		dogHerdingSmallImage.gameObject.SetActive(true);
		dogHoundsSelectedImg.gameObject.SetActive(false);
		dogHoundsSelectedImgMini.gameObject.SetActive(true);
		dogTerriersSelectedImg.gameObject.SetActive(false);
		dogTerriersSelectedImgMini.gameObject.SetActive(true);
		dogWorkingSelectedImg.gameObject.SetActive(false);
		dogWorkingSelectedImgMini.gameObject.SetActive(true);
		dogToySelectedImg.gameObject.SetActive(false);
		dogToySelectedImgMini.gameObject.SetActive(true);
		dogSportingSelectedImg.gameObject.SetActive(false);
		dogSportingSelectedImgMini.gameObject.SetActive(true);
		dogAllSelectedImg.gameObject.SetActive(false);
		dogAllSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = orangeColor;
	}
	#endregion
	#region DECOR BUTTONS ACTIONS
	
	/// <summary>
	/// Decor styles. Each turns its own sprite pair on and resets the others.
	/// </summary>
	public void SetDecorCarpetToggleStyle(){
		decorCarpetSelectedImg.gameObject.SetActive(true);
		decorCarpetSelectedImgMini.gameObject.SetActive(false);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = redColor;
	}
	
	/// <summary>
	/// Sofa is the decor default, so like the theme floor it also switches to the coin button.
	/// </summary>
	public void SetDecorSofaToggleStyle(){
		decorSofaSelectedImg.gameObject.SetActive(true);
		decorSofaSelectedImgMini.gameObject.SetActive(false);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = pinkColor;
		// Runs after the marker colour is set. It only swaps the bone and coin buttons.
		ShowCoinButton();
	}
	
	public void SetDecorArmchairToggleStyle(){
		decorArmchairSelectedImg.gameObject.SetActive(true);
		decorArmchairSelectedImgMini.gameObject.SetActive(false);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = purpleColor;
	}
	
	public void SetDecorLampToggleStyle(){
		decorLampSelectedImg.gameObject.SetActive(true);
		decorLampSelectedImgMini.gameObject.SetActive(false);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = coralColor;
	}
	
	public void SetDecorBedToggleStyle(){
		decorBedSelectedImg.gameObject.SetActive(true);
		decorBedSelectedImgMini.gameObject.SetActive(false);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = saladColor;
	}
	
	public void SetDecorShelfToggleStyle(){
		decorShelfSelectedImg.gameObject.SetActive(true);
		decorShelfSelectedImgMini.gameObject.SetActive(false);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = yellowColor;
	}
	
	public void SetDecorPictureToggleStyle(){
		decorPictureSelectedImg.gameObject.SetActive(true);
		decorPictureSelectedImgMini.gameObject.SetActive(false);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = orangeColor;
	}
	
	public void SetDecorTableToggleStyle(){
		decorTableSelectedImg.gameObject.SetActive(true);
		decorTableSelectedImgMini.gameObject.SetActive(false);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorMiscSelectedImg.gameObject.SetActive(false);
		decorMiscSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = brownColor;
	}

	public void SetDecorMiscToggleStyle(){
		decorMiscSelectedImg.gameObject.SetActive(true);
		decorMiscSelectedImgMini.gameObject.SetActive(false);
		
		decorPictureSelectedImg.gameObject.SetActive(false);
		decorPictureSelectedImgMini.gameObject.SetActive(true);
		
		decorShelfSelectedImg.gameObject.SetActive(false);
		decorShelfSelectedImgMini.gameObject.SetActive(true);
		
		decorBedSelectedImg.gameObject.SetActive(false);
		decorBedSelectedImgMini.gameObject.SetActive(true);
		
		decorLampSelectedImg.gameObject.SetActive(false);
		decorLampSelectedImgMini.gameObject.SetActive(true);
		
		decorArmchairSelectedImg.gameObject.SetActive(false);
		decorArmchairSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorCarpetSelectedImg.gameObject.SetActive(false);
		decorCarpetSelectedImgMini.gameObject.SetActive(true);
		
		decorSofaSelectedImg.gameObject.SetActive(false);
		decorSofaSelectedImgMini.gameObject.SetActive(true);
		
		decorTableSelectedImg.gameObject.SetActive(false);
		decorTableSelectedImgMini.gameObject.SetActive(true);
		rightDynamicSprite.color = brownColor;
	}
	#endregion

	/// <summary>
	/// Applies the tab style every time, but rebuilds the list only when the floor list isn't
	/// already showing. A second tap on the same tab keeps the scroll position.
	/// </summary>
	public void SetFloorCategory(){
		SetThemeFloorToggleStyle();
		// Exact match, unlike the Contains tests elsewhere.
		if (curCategory.Equals (ShopDataManager.CATEGORY_THEME_FLOOR)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_THEME_FLOOR;
		ShowShopView (ShopDataManager.CATEGORY_THEME_FLOOR);
	}

	// DOGS
	public void SetDogAllCategory(){
		// Unlike its neighbours, this always rebuilds the list, even when "All" is already
		// showing.
		SetDogAllToggleStyle ();
		curCategory = ShopDataManager.CATEGORY_ALL_BIRDS;
		ShowShopView (ShopDataManager.CATEGORY_ALL_BIRDS);
	}
	/// <summary>
	/// The sporting tab style is paired with the molosser category key.
	/// </summary>
	public void SetDogMolosserCategory(){
		SetDogSportingToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_MOLOSSER_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_MOLOSSER_BIRDS;
		ShowShopView (ShopDataManager.CATEGORY_MOLOSSER_BIRDS);
	}

	/// <summary>
	/// The check runs before the style call here, so a repeat tap on herding returns without
	/// restyling, and a real change rebuilds the list before styling.
	/// </summary>
	public void SetDogHerdingCategory(){
		if (curCategory.Equals (ShopDataManager.CATEGORY_HERDING_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_HERDING_BIRDS;
		ShowShopView(ShopDataManager.CATEGORY_HERDING_BIRDS );
		SetDogHerdingToggleStyle ();
	}

	public void SetDogHoundsCategory(){
		SetDogHoundsToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_HOUND_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_HOUND_BIRDS;
		ShowShopView(ShopDataManager.CATEGORY_HOUND_BIRDS);
	}

	public void SetDogTerriersCategory(){
		SetDogTerriersToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_TERRIER_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_TERRIER_BIRDS;
		ShowShopView(ShopDataManager.CATEGORY_TERRIER_BIRDS);
	}

	public void SetDogToyCategory(){
		SetDogToyToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_TOY_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_TOY_BIRDS;
		ShowShopView(ShopDataManager.CATEGORY_TOY_BIRDS);
	}

	// DECOR
	public void SetDecorCarpetCategory(){
		SetDecorCarpetToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_CARPET)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_CARPET;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_CARPET);
	}

	public void SetDecorSofaCategory(){
		SetDecorSofaToggleStyle();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_SOFA)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_SOFA;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_SOFA);
	}

	public void SetDecorArmchairCategory(){
		SetDecorArmchairToggleStyle();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_ARMCHAIR)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_ARMCHAIR;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_ARMCHAIR);
	}

	public void SetDecorBedCategory(){
		SetDecorBedToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_BED)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_BED;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_BED);
	}

	public void SetDecorShelfCategory(){
		SetDecorShelfToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_SHELF)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_SHELF;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_SHELF);
	}

	public void SetDecorLampCategory(){
		SetDecorLampToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_LAMP)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_LAMP;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_LAMP);
	}

	public void SetDecorPictureCategory(){
		SetDecorPictureToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_PICTURE)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_PICTURE;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_PICTURE);
	}

	public void SetDecorTableCategory(){
		SetDecorTableToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_TABLE)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_TABLE;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_TABLE);
	}

	public void SetDecorMiscCategory(){
		SetDecorMiscToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_DECOR_MISC)) {
			return;
		}
		curCategory = manager.ShopDataManager.CATEGORY_DECOR_MISC;
		ShowShopView(ShopDataManager.CATEGORY_DECOR_MISC);
	}

	public void SetWallCategory(){
		SetThemeWallToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_THEME_WALL)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_THEME_WALL;
		ShowShopView (ShopDataManager.CATEGORY_THEME_WALL);
	}

	public void SetRoofCategory(){
		SetThemeRoofToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_THEME_CEILING)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_THEME_CEILING;
		ShowShopView (ShopDataManager.CATEGORY_THEME_CEILING);
	}

	public void SetModelCategory(){
		SetThemeModelToggleStyle ();
		if (curCategory.Equals (ShopDataManager.CATEGORY_THEME_MODEL)) {
			return;
		}
		curCategory = ShopDataManager.CATEGORY_THEME_MODEL;
		ShowShopView (ShopDataManager.CATEGORY_THEME_MODEL);
	}

	/// <summary>
	/// Inventory sub-tab handlers: style first, then rebuild only when the key changes.
	/// </summary>
	public void SetInventoryBirds(){
		SetInventoryPetsToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_BIRDS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_BIRDS;
		ShowShopView (ShopDataManager.INVENTORY_BIRDS);
	}

	/// <summary>
	/// Items is the inventory default, also chosen by OpenInventory.
	/// </summary>
	public void SetInventoryItems(){
		SetInventoryItemsToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_ITEMS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_ITEMS;
		ShowShopView (ShopDataManager.INVENTORY_ITEMS);
	}

	public void SetInventoryFloor(){
		SetInventoryFloorToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_FLOORS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_FLOORS;
		ShowShopView (ShopDataManager.INVENTORY_FLOORS);
	}

	public void SetInventoryWall(){
		SetInventoryWallToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_WALLS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_WALLS;
		ShowShopView (ShopDataManager.INVENTORY_WALLS);
	}

	public void SetInventoryRoof(){
		SetInventoryRoofToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_CEILINGS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_CEILINGS;
		ShowShopView (ShopDataManager.INVENTORY_CEILINGS);
	}

	public void SetInventoryModel(){
		SetInventoryModelToggleStyle ();
		if (curCategory.Equals (ShopDataManager.INVENTORY_MODELS)) {
			return;
		}
		curCategory = ShopDataManager.INVENTORY_MODELS;
		ShowShopView (ShopDataManager.INVENTORY_MODELS);
	}

	/// <summary>
	/// Rebuilds the current list in place, for example after data changes, and then closes the
	/// purchase dialogs that sit over the shop.
	/// </summary>
	public void UpdateObjects()
	{
		// Skips the rebuild on the menu panel (empty category) and while the dialog is closed.
		if (curCategory.Equals (string.Empty) || !IsOpen)
			return;

		ShowShopView (curCategory);
		// Runs after the rebuild so that no buy dialog stays open over cells that have just been
		// recreated.
		HideOtherDialogs ();
	}

	#endregion

	/// <summary>
	/// Hides the alert and each of the four buy dialogs that is open; each dialog is checked
	/// separately.
	/// </summary>
	public void HideOtherDialogs()
	{
		manager.DialogManager.GetInstance ().HideAlertDialog ();

		if (gameScene.buyFeathersDialog.IsOpen)
			gameScene.buyFeathersDialog.Hide ();
			
		if (gameScene.buyCoinsDialogScript.IsOpen)
			gameScene.buyCoinsDialogScript.Hide ();
			
		if (gameScene.birdBuyDialogScript.IsOpen)
			gameScene.birdBuyDialogScript.Hide ();
			
		if (gameScene.itemBuyDialogScript.IsOpen)
			gameScene.itemBuyDialogScript.Hide ();
	}

	/// <summary>
	/// Called by UIWrapContent whenever a cell is placed at a new data position. realIndex is the
	/// position in dataList; wrapIndex is not used.
	/// </summary>
	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		FlingerItem flingerItem = go.GetComponent <FlingerItem>();
		flingerItem.gameObject.SetActive(true);
		flingerItem.shopDialog = this;
		// The cell's index holds the data position, which GetChestIndexById later returns.
		flingerItem.index = realIndex;
		// Turns off any highlight left on a recycled cell, because the scroll-to methods turn this
		// tween on for the target cell.
		flingerItem.GetComponent<TweenScale>().enabled = false;
		// Appended on every call, so flingerItemList grows as cells are recycled while scrolling.
		flingerItemList.Add (flingerItem);
		flingerItem.InitFlingerItem(dataList[realIndex], realIndex);
		
		// Recycled cells still carry delegates from their previous data. Clearing them first keeps
		// one tap from firing the handlers of several items.
		flingerItem.buyBtn.onClick.Clear ();
		flingerItem.GetComponent<UIButton>().onClick.Clear ();

		// Both the buy button and the cell body lead to InitFlingerClick. The delegate reads
		// flingerItemData when it fires, so it acts on whatever the cell holds at tap time.
		EventDelegate.Add (flingerItem.buyBtn.onClick, delegate {
			InitFlingerClick(flingerItem, flingerItem.image.mainTexture);
		});
		
		EventDelegate.Add (flingerItem.GetComponent<UIButton>().onClick, delegate {
			InitFlingerClick(flingerItem, flingerItem.image.mainTexture);
		});
		
		flingerItem.inventoryBtn.onClick.Clear ();
		EventDelegate.Add (flingerItem.inventoryBtn.onClick, delegate {
			// The cast requires this cell's data to be ShopItemData. The item id picks the
			// inventory category that is opened.
			OpenInventory(InventoryManager.GetInstance().GetCurrentCategoryByItemId(((ShopItemData)flingerItem.flingerItemData).ItemId));
		});
	}

	/// <summary>
	/// Switches to the given category and then always marks the items sub-tab, whichever category
	/// was passed.
	/// </summary>
	public void OpenInventory(string category)
	{
		curCategory = category;
		ShowShopView (category);
		// Setting the toggle first lets NGUI's toggle group clear the other inventory toggles
		// before the sprites are restyled.
		itemToggle.value = true;
		SetInventoryItemsToggleStyle ();
		rightDynamicSprite.gameObject.SetActive(true);
	}

	#region shopItems
	/// <summary>
	/// Builds a new wrap over dataList and instantiates a few prefab cells for it to recycle; the
	/// wrap fills them through OnInitializeItem. dataList must already be assigned, and the
	/// previous UIWrapContent removed.
	/// </summary>
	public void CreateShopItems(string id = ""){
		// Each rebuild adds a new component, so callers destroy the old one before calling this.
		UIWrapContent wrapContent = WrapContentGO.AddComponent<UIWrapContent>();
		wrapContent.itemSize = cellItemWidth;
		// maxIndex limits the largest realIndex the wrap will request; for two or more entries it
		// is the last index.
		if (dataList.Count <= 1) {
			wrapContent.maxIndex = dataList.Count - 2;
		} else {
			wrapContent.maxIndex = dataList.Count - 1;
		}
		wrapContent.cullContent = true;
		wrapContent.hideInactive = true;

		wrapContent.onInitializeItem += OnInitializeItem;
		// Clears the list before any OnInitializeItem call for the new data can add to it.
		flingerItemList.Clear ();

		// An empty list shows the empty-state background and message instead of cells.
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		} else {
			emptyItemBg.gameObject.SetActive (false);
		}

		// Cell count: for 10 entries more than 4 gives prefabItemsCount, 6 cells; for 3 entries it
		// gives 3 cells; for 0 it gives none.
		int itemsCount = 0;
		if (dataList.Count > 4) {
			itemsCount = prefabItemsCount;
		} else {
			itemsCount = dataList.Count;
		}

		// Exactly 5 entries yields 5 cells rather than the cap of 6 chosen above.
		if (dataList.Count == shopVisibleItems){
			itemsCount = dataList.Count;
		}

		// Adds cells as children of WrapContentGO, which the wrap positions and ClearShopView
		// later destroys.
		for (int i = 0; i < itemsCount; i++) {
			NGUITools.AddChild(WrapContentGO, flingerItemPrefab);
		}

		// Springs the scroll view back to a fixed start position, x = 21, with strength 23.
		SpringPanel.Begin(scrollPanel.gameObject, new Vector3(21, scrollPanel.transform.position.y, scrollPanel.transform.position.z), 23);
	}

	#endregion
	
	/// <summary>
	/// Handles a tap on any cell by branching on its data type. ShopItemData goes through the buy
	/// checks, ShopBirdData uses a card, BirdData and ItemData get a sell-or-move alert, and
	/// ThemeData is removed from the inventory.
	/// </summary>
	public void InitFlingerClick(FlingerItem flingerItem, Texture image)
	{
		// A cell with no data ignores the tap.
		if (flingerItem.flingerItemData == null) {
			return;
		}

		// Stores the tapped cell in the field of the same name.
		this.flingerItem = flingerItem;
		
		if (flingerItem.flingerItemData is ShopItemData) {
			ShopItemData itemData = (ShopItemData)flingerItem.flingerItemData;
			// The current theme of this item's type, from the cage data.
			ThemeData curTheme1 = DataManager.GetInstanse().userData.cageData.getCurrentThemeByType(itemData.Type);
			
			// Tapping the theme already applied does nothing.
			if(curTheme1 != null && curTheme1.themeId.Equals(itemData.ItemId))
				return;
			
			// Only an item other than the user's current theme reaches the limit and price checks.
			if(!itemData.ItemId.Equals(userData.currentTheme)) {
				// Two caps apply: the per-level maxCount from the limit table, when one exists,
				// and limitPerCage, where -1 means no cap. Both are compared with how many of this
				// item the current cage already holds.
				ItemLimitData curLimitData = itemData.GetITemLimitsByLevel(DataManager.GetInstanse().userData.level);
				int currentItemCountOnBoard = DataManager.GetInstanse().GetUserCurCage().getItemCount(int.Parse(itemData.ItemId));
				
				// Example: maxCount 3, limitPerCage -1, 2 on the board; 3 > 2 and the cap is -1,
				// so the purchase checks go ahead.
				if((curLimitData == null || curLimitData.maxCount > currentItemCountOnBoard)
				   && (itemData.limitPerCage > currentItemCountOnBoard || itemData.limitPerCage == -1)) {
					// Items with neither a feather nor a coin price don't reach the buy flow.
					if (itemData.BuyPriceFeather != 0 || itemData.Price != 0){
						// This passes when the user's level is at least the item's level, or when
						// the featured category is showing and the item's coin price is 0.
						if(userData.level >= itemData.Level || (curCategory.Equals(ShopDataManager.CATEGORY_NEW) && (!curCategory.Equals(ShopDataManager.CATEGORY_NEW) || itemData.Price == 0))) {

							// Feathers are checked before coins, so an item short of both shows
							// only the feather response.
							if(userData.feather < itemData.BuyPriceFeather){
								if(DataManager.GetInstanse().userData.configData.disablePayment){
									Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY);
								} else {
									manager.DialogManager.GetInstance().ShowBuyFeatherDialog();
								}
							} else if(userData.coin < itemData.Price){
								if(DataManager.GetInstanse().userData.configData.disablePayment){
									Util.ShowToastMassage(StringsConstants.HAVE_NOT_MONEY);
								} else {
									Util.ShowToastMassage(StringsConstants.OUT_OF_COINS);
								}
							} else if(!InventoryManager.GetInstance().CheckIsThemeExist(itemData)){
								DialogManager.GetInstance ().ShowItemBuyConfirmDialog(itemData, image);
							}
						}
					}
				} else if(curLimitData != null && curLimitData.maxCount < currentItemCountOnBoard) {
					Util.ShowToastMassage(StringsConstants.ITEM_LIMIT_LEVEL);
				} else {
					Util.ShowToastMassage(StringsConstants.ITEM_LIMIT_PER_CAGE);
				}
			} else if(!itemData.ItemId.Equals(userData.currentTheme)) {
				gameScene.itemBuyDialogScript.buyLabel.text = StringsConstants.set;
				gameScene.itemBuyDialogScript.Show();
				gameScene.itemBuyDialogScript.InitItemBuy(itemData, image);
			}
		} else if (flingerItem.flingerItemData is ShopBirdData) {
			ShopBirdData shopBirdData = (ShopBirdData)flingerItem.flingerItemData;

			if (DataManager.GetInstanse().GetDogsCountByID(shopBirdData.BirdId) == 0) {
				ShopDataManager.GetInstance().UseBirdCard(shopBirdData);
			}
			
		} else if (flingerItem.flingerItemData is BirdData) {
			// Inventory pet. The move option is refused when the cage is full.
			currentInventoryItem = flingerItem;
			BirdData birdData = (BirdData)flingerItem.flingerItemData;
			
			// Example: cage capacity petCount 4 with 4 dogs already in the cage shows the limit
			// toast with 4 and stops.
			if(DataManager.GetInstanse().GetUserCurCage().getBirdCount() >= DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount) {
				Util.ShowToastMassage(string.Format(StringsConstants.CAGE_LIMITATION, DataManager.GetInstanse().GetCageUpgradeData(DataManager.GetInstanse().GetUserCurCage().level, DataManager.GetInstanse().GetUserCurCage().cageId).petCount));
				return;
			}
			

			// First callback sells, second moves the pet to the cage. Moving also closes the shop
			// so the pet can be seen in the cage.
			manager.DialogManager.GetInstance().ShowAlertDialog(StringsConstants.INVENTORY_SELL_OR_MOVE_TITLE_DOG, 
				string.Format(StringsConstants.INVENTORY_SELL_OR_MOVE_DESC, birdData.name, birdData.sellReward.valueObject.count), 
				StringsConstants.SELL_BUTTON, StringsConstants.MOVE_TO_CAGE_BUTTON, true, delegate {
				DialogManager.GetInstance().HideAlertDialog();
				InventoryManager.GetInstance().SellCreatureFromInventory(birdData);
			}, delegate {
				// Move path: the alert closes before the inventory removal and the shop hide.
				DialogManager.GetInstance().HideAlertDialog();
				InventoryManager.GetInstance().RemoveCreatureFromInventory(birdData);
				gameScene.ShopDialogScript.Hide();
			}, null, true);
		} else if (flingerItem.flingerItemData is ItemData) {		
			currentInventoryItem = flingerItem;
			ItemData itmData = (ItemData)flingerItem.flingerItemData;
			// The message shows the item name and its coin sell price.
			manager.DialogManager.GetInstance().ShowAlertDialog(StringsConstants.INVENTORY_SELL_OR_MOVE_TITLE, 
			                                                    string.Format(StringsConstants.INVENTORY_SELL_OR_MOVE_DESC_ITEM, itmData.name, itmData.sellPriceCoins.ToString()), 
			                                                    StringsConstants.SELL_BUTTON, StringsConstants.MOVE_TO_CAGE_BUTTON, 
			                                                    true,                                                    
			                                                    delegate {
				DialogManager.GetInstance().HideAlertDialog();
				InventoryManager.GetInstance().SellItemFromInventory(itmData);
			}, delegate {
				DialogManager.GetInstance().HideAlertDialog();
				InventoryManager.GetInstance().removeItemFromInventory(itmData, null);
			}, null, true);
		} else if (flingerItem.flingerItemData is ThemeData) {
			currentInventoryItem = flingerItem;
			ThemeData themeData = (ThemeData)flingerItem.flingerItemData;
			InventoryManager.GetInstance().removeThemeFromInventory(themeData);
		}
	}

	/// <summary>
	/// Buys one dog card for bones. The cell must hold ShopBirdData, or the cast throws.
	/// </summary>
	public void BuyCardForBone(FlingerItem flingerItem)
	{
		ShopBirdData shopBirdData = (ShopBirdData)flingerItem.flingerItemData;
		
		// Without enough bones there is only a toast, and nothing is deducted.
		if(userData.bone < shopBirdData.BoneCount) {
			Util.ShowToastMassage(StringsConstants.OUT_OF_BONES);
		} else {
			// Bones are spent through ACTION_ADD_BONE with a negative amount.
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_BONE, -shopBirdData.BoneCount, false);
			// The card granted starts as a Clone of the shop's card definition.
			CardData newCardData = ShopDataManager.GetInstance().GetCardById(shopBirdData.CardId).Clone();
			// A count of 1 means one card is added per purchase.
			newCardData.count = 1;
			ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_CARD, newCardData, false);
			// The label shows the user's total card count after the add, not the 1 just bought.
			flingerItem.UpdateCardsLabel(DataManager.GetInstanse().userData.GetUserCardById(newCardData.id).count, shopBirdData.BirdId);
			// Reports the purchase to the goal tracking with the dog's geneId.
			GoalManager.getInstance().BuyCard(newCardData.count, shopBirdData.geneId);

			// While the dog info dialog is open on a pet, the purchase can complete that pet's
			// next level requirement.
			if(GameScene.instance.dogInfoNewDialog.IsOpen && GameScene.instance.dogInfoNewDialog.birdController != null){
				CardData cardData = DataManager.GetInstanse().userData.GetUserCardById(((ShopBirdData)flingerItem.flingerItemData).CardId);
				PetLevelUpFood petLevelUpFood = GameScene.instance.dogInfoNewDialog.birdController.gameObject.GetComponent<PetLevelUpFood>();
				// Example: requiredCardCount 5 and the user's count reaching 5 on this purchase
				// pulses comeToGameObject and closes the shop. At 4 the shop stays open.
				if(comeToGameObject != null && cardData != null && petLevelUpFood.petNextLevelFoodData != null && cardData.count >= petLevelUpFood.petNextLevelFoodData.requiredCardCount){
					comeToGameObject.GetComponent<TweenScale>().enabled = true;
					Hide();
				}
			}
		}
	}

	/// <summary>
	/// Chooses an unlock type and feather cost by data kind, then sends an unlock request when the
	/// user has enough feathers. Any other data type keeps type and id empty and cost 0.
	/// </summary>
	public void UnlockGoods(FlingerItemData flingerItemData){
		string type = string.Empty;
		string id = string.Empty;
		int cost = 0;
		// Themes are detected by category and priced with themeUnlockFeather; every other shop
		// item uses itemUnlockFeather.
		if (flingerItemData is ShopItemData) {
			ShopItemData itemData = (ShopItemData)flingerItemData;
			if (itemData.Category.Equals (ShopDataManager.CATEGORY_THEME)) {
				type = UnlockedGoodsManager.TYPE_THEME;
				cost = userData.configData.themeUnlockFeather;
			} else {
				type = UnlockedGoodsManager.TYPE_ITEM;
				cost = userData.configData.itemUnlockFeather;
			}
			id = itemData.ItemId;
		} else if (flingerItemData is ShopBirdData) {
			// Dogs use the fish unlock type and fishUnlockFeather.
			ShopBirdData birdData = (ShopBirdData)flingerItemData;
			type = UnlockedGoodsManager.TYPE_FISH;
			id = birdData.BirdId;
			cost = userData.configData.fishUnlockFeather;
		}

		int price = cost;
		
		// Short of feathers, the method returns with no request and no message.
		if (userData.feather >= price) {
			manager.DialogManager.GetInstance ().ShowLoadingScreen ();
			manager.HttpClientManager.RequestObject reqObj = new manager.HttpClientManager.RequestObject ();
			// UI work in both callbacks goes through RunOnMainThread, since NGUI objects must be
			// touched on Unity's main thread.
			reqObj.onSuccess += delegate(object response) {
				IDictionary resp = (IDictionary)response;
				gameScene.RunOnMainThread (delegate {
					manager.DialogManager.GetInstance ().HideLoadingScreen ();
					int unlockId = Util.OptInt (resp, "unlock_id");
				});
			};

			// On failure the error dialog is shown.
			reqObj.onError += delegate(string errorMessage) {
				gameScene.RunOnMainThread (delegate {
					manager.DialogManager.GetInstance ().ShowSomethingWentWrong ();
				});
			};
			
			// The loading screen shown above stays up until one of these callbacks runs.
			manager.HttpClientManager.getInstance ().UnlockGood (id, type, reqObj);
		}
	}
	#region SHOW AND CLEAR SHOP
	/// <summary>
	/// dataList must be set before CreateShopItems, because the wrap's OnInitializeItem calls read
	/// it.
	/// </summary>
	public void InitShopView(IList<FlingerItemData> flingerItemDataList, string id = ""){
		dataList = flingerItemDataList;
		CreateShopItems(id);
	}

	/// <summary>
	/// Turns off the highlight tween on every listed cell. The null check skips cells that have
	/// been destroyed, which Unity compares as null.
	/// </summary>
	public void ClearFlingerListScaleTween(){
		for(int i = 0; i < flingerItemList.Count; i++){
			if(flingerItemList[i] != null){
				flingerItemList[i].GetComponent<TweenScale>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Searches dataList in order: dogs by BirdId, shop items by ItemId, chests by id. The first
	/// match wins.
	/// </summary>
	public int GetIndexById(string id){
		int resIndex = 0;
		for(int i = 0; i < dataList.Count; i++){
			if(dataList[i] is ShopBirdData && ((ShopBirdData)dataList[i]).BirdId.Equals(id)){
				resIndex = i;
				break;
			} else if (dataList[i] is ShopItemData && ((ShopItemData)dataList[i]).ItemId.Equals(id)){
				resIndex = i;
				break;
			} else if (dataList[i] is ChestData){
				if(((ChestData)dataList[i]).id.Equals(id)){
					resIndex = i;
					break;
				}
			}
		}
		// Returns 0 when nothing matches, which reads the same as a match at position 0.
		return resIndex;
	}
	
	/// <summary>
	/// Returns the live cell whose data equals dataList[itemIndex]. Cells may hold any data
	/// type. When no cell matches, the last cell is returned, and
	/// moveToSpecifiedFlinger stays false so the caller tries again. An empty flingerItemList
	/// throws here.
	/// </summary>
	public FlingerItem GetFlingerItemById(int itemIndex){
		for(int i = 0; i < flingerItemList.Count; i++){
			// object.Equals takes null data on either side without throwing.
			if(object.Equals(flingerItemList[i].flingerItemData, dataList[itemIndex])){
				moveToSpecifiedFlinger = true;
				return flingerItemList[i];
			}
		}
		return flingerItemList [flingerItemList.Count - 1];
	}
	
	/// <summary>
	/// Scrolls to the entry whose id is currentGoalItemId and pulses it. When the cell for it isn't
	/// live yet, the method calls itself again every 0.1 s until GetFlingerItemById finds it.
	/// </summary>
	public void MoveScrollToSpecifiedFlingerItemById(){
		int itemIndex = GetIndexById (currentGoalItemId);
		// Indexes 0–3 need no scroll. Higher ones clear the flag, so only a confirmed match lets
		// the highlight run.
		if (itemIndex > prefabItemsCountNew - 1) {
			moveToSpecifiedFlinger = false;
			FlingerItem curItem = GetFlingerItemById (itemIndex);
			// Example: index 6 moves the panel to the cell parent's x minus (6 - 3) × 290 = 870,
			// with spring strength 5.
			SpringPanel.Begin (scrollPanel.gameObject, new Vector3 (curItem.gameObject.transform.parent.localPosition.x - ((itemIndex - (prefabItemsCountNew - 1)) * 290), 0, 1), 5);
		}
		// When the flag is set the cell is pulsed and the flag cleared; otherwise the retry is
		// scheduled.
		if (moveToSpecifiedFlinger) {
			GetFlingerItemById (itemIndex).GetComponent<TweenScale> ().enabled = true;
			moveToSpecifiedFlinger = false;
		} else {
			// Invoke calls the method by name, so renaming it breaks the retry.
			Invoke ("MoveScrollToSpecifiedFlingerItemById", 0.1f);
		}
	}
	
	/// <summary>
	/// The first attempt runs 0.4 s after this call.
	/// </summary>
	public void GoToFlingerItem(){
		Invoke ("MoveScrollToSpecifiedFlingerItemById", 0.4f);
	}
	
	/// <summary>
	/// Compares each live chest cell's tag text with the id and returns that cell's data index, or
	/// 0 when none matches.
	/// </summary>
	public int GetChestIndexById(string id){
		for(int i = 0; i < flingerItemList.Count; i++){
			if(flingerItemList[i] != null && flingerItemList[i].flingerItemData is ChestData){
				if(((ChestData)flingerItemList[i].flingerItemData).tag.ToString().Equals(id)){
					return flingerItemList[i].index;
				}
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Same search as GetChestIndexById, but it returns the cell itself, or null.
	/// </summary>
	public FlingerItem GetFlingerChestItemById(string id){
		for(int i = 0; i < flingerItemList.Count; i++){
			if(flingerItemList[i] != null && flingerItemList[i].flingerItemData is ChestData){
				if(((ChestData)flingerItemList[i].flingerItemData).tag.ToString().Equals(id)){
					return flingerItemList[i];
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// The chest cell must be live. A null result from the lookup would throw when it is scrolled
	/// to or pulsed.
	/// </summary>
	public void MoveScrollToChestFlingerItemById(){
		currentChestFlingerItem = GetFlingerChestItemById (currentGoalItemId);
		// Only chests past the sixth position (index above 5) scroll, to the cell's negated local
		// x plus 260, with strength 6.
		if (GetChestIndexById (currentGoalItemId) > prefabItemsCount - 1) {
			SpringPanel.Begin (scrollPanel.gameObject, new Vector3 (-currentChestFlingerItem.gameObject.transform.transform.localPosition.x + scrollDragOffset, 0, 1), 6);
		}
		// The chest is pulsed whether or not the view scrolled.
		currentChestFlingerItem.GetComponent<TweenScale> ().enabled = true;
	}

	/// <summary>
	/// Delays the chest scroll by 0.4 s, the same delay as GoToFlingerItem.
	/// </summary>
	public void GoToChestFlingerItem(){
		Invoke ("MoveScrollToChestFlingerItemById", 0.4f);
	}

	/// <summary>
	/// Scrolls back to the last chest found by the chest scroll, when lastFlingerItemIndex lies
	/// past the first six cells.
	/// </summary>
	public void RefreshShopAndRestoreScrollPosition(){
		
		// A chest must have been found by MoveScrollToChestFlingerItemById for this to do
		// anything.
		if(currentChestFlingerItem != null && lastFlingerItemIndex > prefabItemsCount - 1) {
			
			UIPanel panel = scrollPanel.GetComponent <UIPanel>();
			UIScrollView scroll = panel.GetComponent <UIScrollView>();
			
			// The chest's position in panel space, negated, is the panel offset that brings that
			// cell to the panel origin.
			Vector3 pos = -panel.cachedTransform.InverseTransformPoint(currentChestFlingerItem.transform.position);
			
			// Along an axis the scroll view can't move, the panel's current coordinate is kept so
			// the spring changes nothing on that axis.
			if (!scroll.canMoveHorizontally) {
				pos.x = panel.cachedTransform.localPosition.x;
			}
			
			if (!scroll.canMoveVertically) {
				pos.y = panel.cachedTransform.localPosition.y;
			}
			
			// Springs toward the target with strength 6.
			SpringPanel.Begin(panel.cachedGameObject, pos, 6f);
		}
	}
	public void SetGridRows(int poolSize) {	}

	/// <summary>
	/// Shows the menu and records menu mode; the content panel is left as it is.
	/// </summary>
	public void ShowShopMenuPanel ()
	{
		if (shopMenuPanel != null) {
			CurrentMode = ShopMode.menu;
			shopMenuPanel.SetActive (true);
		}
	}

	public void HideShopMenuPanel ()
	{
		if (shopMenuPanel != null) {
			shopMenuPanel.SetActive (false);
		}
	}

	/// <summary>
	/// Returns to the category menu. It destroys the cells and the wrap and clears curCategory, so
	/// UpdateObjects does nothing until a category is chosen. Hide calls this on every close.
	/// </summary>
	public void BackToMenuPanel ()
	{
		HideBreedingTipDialogIfExists ();
		ClearShopView ();
		curCategory = string.Empty;
		// Removed here so the next ShowShopView starts without a wrap from the last list.
		Destroy (WrapContentGO.GetComponent<UIWrapContent> ());
		
		// The panels are swapped only when both references exist.
		if (shopMenuPanel != null && shopContentPanel != null) {
			shopContentPanel.SetActive (false);
			shopMenuPanel.SetActive (true);
			CurrentMode =  ShopMode.menu;
		}
	}

	/// <summary>
	/// Restores the sub-tab row, toggle and marker that match curCategory. Because Contains is
	/// used, specific keys come first: the decor sub-tabs before DECORATION, theme floor and wall
	/// before THEME.
	/// </summary>
	public void SetShopViewByCategory (string category)
	{
		// This first test is separate from the chain below, so a chest key also goes through the
		// chain.
		if (curCategory.Contains (manager.ShopDataManager.CATEGORY_CHEST)) {
			rightDynamicSprite.gameObject.SetActive(false);
		}
		
		if (curCategory.Contains (manager.ShopDataManager.CATEGORY_ACCESSORIS)) {
			rightDynamicSprite.gameObject.SetActive(false);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_SOFA)) {
			// Each branch checks the matching toggle, restyles it, shows its row and shows the
			// marker.
			decorSofaBtn.value = true;
			SetDecorSofaToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_ARMCHAIR)) {
			decorArmchairBtn.value = true;
			SetDecorArmchairToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_TABLE)) {
			decorTableBtn.value = true;
			SetDecorTableToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_SHELF)) {
			decorShelfBtn.value = true;
			SetDecorShelfToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_BED)) {
			decorBedBtn.value = true;
			SetDecorBedToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_PICTURE)) {
			decorPictureBtn.value = true;
			SetDecorPictureToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_CARPET)) {
			decorCarpetBtn.value = true;
			// The carpet style runs 1 s later by name through Invoke, not right away like the
			// other branches.
			Invoke("SetDecorCarpetToggleStyle", 1f);
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECOR_MISC)) {
			decorMiscBtn.value = true;
			SetDecorMiscToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_DECORATION)) {
			// Plain decoration keys fall back to the sofa tab, which Start's decor button also
			// opens.
			decorSofaBtn.value = true;
			SetDecorSofaToggleStyle ();
			ShowDecorButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_THEME_FLOOR)) {
			themeFloorBtn.value = true;
			SetThemeFloorToggleStyle ();
			ShowThemeButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_THEME_WALL)) {
			themeWallBtn.value = true;
			SetThemeWallToggleStyle ();
			ShowThemeButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_THEME)) {
			// Other theme keys, including roof and model, fall back to the floor tab.
			themeFloorBtn.value = true;
			SetThemeFloorToggleStyle ();
			ShowThemeButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_ALL_BIRDS)) {
			// SetDogAllCategory also calls ShowShopView, so this branch rebuilds the dog list as
			// well as restyling.
			dogAllBtn.value = true;
			SetDogAllCategory();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_MOLOSSER_BIRDS)) {
			dogSportingBtn.value = true;
			SetDogSportingToggleStyle ();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_HERDING_BIRDS)) {
			dogHerdingBtn.value = true;
			SetDogHerdingToggleStyle ();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_HOUND_BIRDS)) {
			dogHoundBtn.value = true;
			SetDogHoundsToggleStyle ();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_TERRIER_BIRDS)) {
			dogTerriersBtn.value = true;
			SetDogTerriersToggleStyle ();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_TOY_BIRDS)) {
			dogToyBtn.value = true;
			SetDogToyToggleStyle ();
			ShowDogButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.INVENTORY_BIRDS)) {
			// Only pets, items, floors and walls have inventory branches here; other keys change
			// nothing.
			birdToggle.value = true;
			SetInventoryPetsToggleStyle ();
			ShowInventoryButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.INVENTORY_ITEMS)) {
			itemToggle.value = true;
			SetInventoryItemsToggleStyle ();
			ShowInventoryButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.INVENTORY_FLOORS)) {
			inventoryFloorBtn.value = true;
			SetInventoryFloorToggleStyle ();
			ShowInventoryButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		} else if (curCategory.Contains (manager.ShopDataManager.INVENTORY_WALLS)) {
			inventoryWallBtn.value = true;
			SetInventoryWallToggleStyle ();
			ShowInventoryButtonsContainer();
			rightDynamicSprite.gameObject.SetActive(true);
		}
	}
	#endregion
	/// <summary>
	/// Rebuilds the content panel for a category. Order matters: old cells and wrap go first, mode
	/// and category are recorded, the list is built, and then the title, counters and search row
	/// are set.
	/// </summary>
	public void ShowShopView (string category, string id = "") 
	{	
		// Destroys the old cells before the wrap that recycled them.
		ClearShopView ();

		// CreateShopItems adds a new UIWrapContent, so the previous one is removed here.
		Destroy(WrapContentGO.GetComponent<UIWrapContent>());
		
		HideBreedingTipDialogIfExists ();
		
		// Recorded before the list is fetched; SetShopTitle and the checks below read curCategory.
		CurrentMode =  ShopMode.content;
		curCategory = category;
		
		// Without both panel references no list is built, but the draggable panel is still
		// refreshed.
		if (shopMenuPanel != null && shopContentPanel != null) {
			shopContentPanel.SetActive (true);
			shopMenuPanel.SetActive (false);
			
			// ShopDataManager returns the list for this key; a null result closes the dialog
			// below.
			IList<FlingerItemData> flingerItemDataList = ShopDataManager.GetInstance ().GetList (category);

			// Hide goes through BackToMenuPanel, so an unknown category leaves the shop closed and
			// on its menu.
			if(flingerItemDataList == null) {
				Hide();
				return;
			}

			// Clears the asset manager's download list before the new cells are built.
			AssetManager.GetInstance ().ClearDownloadDataList ();
			
			// init shop view
			InitShopView (flingerItemDataList, id);	
			// Always called with the all-dogs key, so the owned/total counter is shown for every
			// category. SetShopTitle then hides it for every category except the bird ones.
			ShowDogCardCapacity (flingerItemDataList.Count, ShopDataManager.CATEGORY_ALL_BIRDS);

			SetShopTitle(category);

			// Inventory items count the whole item inventory; other inventory tabs count the
			// entries listed.
			if (curCategory.Contains (manager.ShopDataManager.CATEGORY_INVENTORY)) {
				int capacityCount = 0;
				// Exact match: only the items tab uses the full inventory count.
				if (curCategory.Equals(ShopDataManager.INVENTORY_ITEMS))
					capacityCount = InventoryManager.GetInstance().GetInventoryItemsList().Count;
				else
					capacityCount = flingerItemDataList.Count;
				
				SetCapacity (capacityCount, curCategory);
			} else if (curCategory.Contains (manager.ShopDataManager.CATEGORY_ACCESSORIS)) {
				rightDynamicSprite.gameObject.SetActive(false);
			}

			// Search shows its input row in place of the category label background; every other
			// category swaps them back.
			if (curCategory.Equals (ShopDataManager.CATEGORY_SEARCH)) {
				searchContainer.SetActive (true);
				curCategoryBg.gameObject.SetActive (false);
			} else {
				searchContainer.SetActive (false);
				curCategoryBg.gameObject.SetActive (true);
			}
		}
		
		// Refreshes the draggable panel so it measures the newly added cells.
		shopDraggablePanel.Refresh ();

		EnableStaticWidgets ();
	}

	public void EnableStaticWidgets ()
	{
	}

	public void DisableStaticWidgets ()
	{
	}

	public void SetCapacity (int curCount, string category)
	{
	}

	/// <summary>
	/// Updates the counter only for the all-dogs key; any other key leaves it as it was.
	/// </summary>
	public void ShowDogCardCapacity (int curCount, string category)
	{
		if (category.Equals (ShopDataManager.CATEGORY_ALL_BIRDS)) {
			int currentCount = ShopDataManager.GetInstance().GetUnlockedAndOwnedPetsCount();
			int totalCount = ShopDataManager.GetInstance().allShopBirds.Count;
			// Example: 12 dogs unlocked and owned out of 40 in the shop shows "12/40".
			capacity.text = currentCount + "/" + totalCount;
			capacityBg.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the counter's background sprite, which the counter label sits on.
	/// </summary>
	public void HideDogCardCapacity ()
	{
		capacityBg.gameObject.SetActive (false);
	}

	/// <summary>
	/// The coin and bone buttons are shown one at a time; the feather button is never changed here.
	/// </summary>
	public void ShowCoinButton ()
	{
		shopPanelBoneButton.gameObject.SetActive (false);
		shopPanelCoinButton.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Used by the all-dogs style, because dog cards are bought with bones.
	/// </summary>
	public void ShowBoneButton()
	{
		shopPanelBoneButton.gameObject.SetActive (true);
		shopPanelCoinButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// Hides both inventory toggles and all four sub-tab rows, then shows the label, row and
	/// counter for the first matching category. Featured, search and accessories use exact Equals;
	/// the others use Contains, so branch order decides overlapping keys.
	/// </summary>
	public void SetShopTitle(string category)
	{
		birdToggle.gameObject.SetActive(false);
		itemToggle.gameObject.SetActive(false);
		
		// Each category starts with no sub-tab row, so only the branch below that matches shows
		// one.
		HideDecorButtonsContainer ();
		HideThemeButtonsContainer ();
		HideInventoryButtonsContainer ();
		HideDogButtonsContainer ();

		// Featured also manages the badges on the shop button and the featured icon.
		if (category.Equals (ShopDataManager.CATEGORY_NEW)) {
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.FEATURED;

			// The last shop items version the user has seen, saved in preferences.
			int prevShopItemsVersion = PreferenceManager.getInstance().GetShopItemsVersion();
			// With a cached shop file whose version matches the config, the badges are hidden. A
			// changed version, or no cache, shows and pulses them once the user's level reaches
			// the featured threshold.
			if (File.Exists(ShopDataManager.PATH_JSON_CACHE) && prevShopItemsVersion == DataManager.GetInstanse().userData.configData.shopItemsVersion) {
				if(gameScene != null && Global.currentViewMode != Global.ViewMode.viewModeFriend){
					gameScene.shopInfoSprite.gameObject.SetActive(false);
					gameScene.ShopDialogScript.featuredIcon.gameObject.SetActive(false);
				}
			} else if(gameScene != null && Global.currentViewMode != Global.ViewMode.viewModeFriend && DataManager.GetInstanse().userData.level >= UtilConstants.FEATURED_BUTTON_LEVEL){
				// The badges are shown only outside friend view, and only when the scene reference
				// exists.
				gameScene.shopInfoSprite.gameObject.SetActive(true);
				Util.PunchScaleGO(gameScene.shopInfoSpriteLabel.gameObject);
				gameScene.ShopDialogScript.featuredIcon.gameObject.SetActive(true);
				Util.PunchScaleGO(featuredIconLabel.gameObject);
			}
			curCategoryLabel.gameObject.SetActive (true);
		} else if (category.Contains (ShopDataManager.CATEGORY_BIRDS)) {
			// Any key containing the birds key lands here, and it is the one branch that keeps the
			// dog counter visible.
			curCategoryLabel.text = StringsConstants.DOGS;
			curCategoryLabel.gameObject.SetActive (true);
			ShowDogButtonsContainer();
		} else if (category.Equals (ShopDataManager.CATEGORY_SEARCH)) {
			// Search hides the category label, since the search row takes its place.
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.SEARCH;
			curCategoryLabel.gameObject.SetActive (false);
		} else if (category.Contains (manager.ShopDataManager.CATEGORY_DECORATION)) {
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.DECORATIONS;
			ShowDecorButtonsContainer();
			curCategoryLabel.gameObject.SetActive (true);
		} else if (category.Equals (ShopDataManager.CATEGORY_ACCESSORIS)) {
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.ACCESSORIES;
			curCategoryLabel.gameObject.SetActive (true);
		} else if (category.Contains (ShopDataManager.CATEGORY_THEME)){
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.THEME;
			curCategoryLabel.gameObject.SetActive (true);
			ShowThemeButtonsContainer();
		} else if (category.Contains (ShopDataManager.CATEGORY_INVENTORY)){
			// Inventory shows the item toggle; the pet toggle stays hidden from the start of this
			// method.
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.INVENTORY;
			ShowInventoryButtonsContainer();
			// Only the items toggle is shown.
			itemToggle.gameObject.SetActive(true);
			curCategoryLabel.gameObject.SetActive (true);
		} else if (category.Contains (ShopDataManager.CATEGORY_CHEST)){
			HideDogCardCapacity ();
			curCategoryLabel.text = StringsConstants.CHESTS;
			curCategoryLabel.gameObject.SetActive (true);

		} 
	}

	#region theme, deor and dog containers show hide
	/// <summary>
	/// Sub-tab row switches. SetShopTitle turns all of them off before turning one on.
	/// </summary>
	public void ShowThemeButtonsContainer(){
		themebuttonsContainer.SetActive(true);
	}

	public void HideThemeButtonsContainer(){
		themebuttonsContainer.SetActive(false);
	}
	public void ShowDecorButtonsContainer(){
		DecorButtonsContainer.SetActive(true);
	}
	
	public void HideDecorButtonsContainer(){
		DecorButtonsContainer.SetActive(false);
	}
	public void ShowDogButtonsContainer(){
		DogButtonsContainer.SetActive(true);
	}
	
	public void HideDogButtonsContainer(){
		DogButtonsContainer.SetActive(false);
	}

	public void ShowInventoryButtonsContainer(){
		inventoryButtonsContainer.SetActive(true);
	}

	public void HideInventoryButtonsContainer(){
		inventoryButtonsContainer.SetActive(false);
	}
	#endregion

	#region REMOVE ITEM, BIRD OR THEME FROM SHOP
	/// <summary>
	/// Rebuilds the current category so that an entry the inventory no longer holds disappears.
	/// </summary>
	public void RemoveInventoryItem()
	{
		ShowShopView (curCategory);
	}

	/// <summary>
	/// Removes one copy of the tapped inventory item. With copies left, the cell is updated in
	/// place; with none, the list is rebuilt.
	/// </summary>
	public void RemoveItem()
	{
		ItemData curItemData = (ItemData)currentInventoryItem.flingerItemData;
		// Counted before the removal; the branch below depends on the count before it.
		int itemsCount = InventoryManager.GetInstance().getItemsCountByItemId(curItemData.itemId);
		
		// Takes the copy held by the tapped cell off the inventory map.
		InventoryManager.GetInstance().RemoveItemFromMap(curItemData);
		
		// Example: 3 copies read 3, so the cell is pointed at the next copy and its counter shows
		// 2. A single copy rebuilds the list instead.
		if (itemsCount > 1) {
			FlingerItemData capturedData = currentInventoryItem.flingerItemData;
			currentInventoryItem.flingerItemData = InventoryManager.GetInstance().GetFirstItemDataByItemId(curItemData.itemId);
			// Swaps the cell's old data for the new entry in dataList, so later lookups find the
			// entry now shown.
			dataList[dataList.IndexOf(capturedData)] = currentInventoryItem.flingerItemData;
			// Recounted after the removal, so the label shows how many copies are left.
			currentInventoryItem.counterLabel.text = InventoryManager.GetInstance().getItemsCountByItemId(curItemData.itemId).ToString();
		} else {
			RemoveInventoryItem();
		}

		// Sets the empty-state message when the list is left with no entries.
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}

		// Refreshes the capacity display with the full item inventory count.
		SetCapacity (InventoryManager.GetInstance().GetInventoryItemsList().Count, curCategory);
	}

	/// <summary>
	/// Pets aren't stacked, so every removal rebuilds the list.
	/// </summary>
	public void RemoveBird()
	{
		// The rebuild replaces dataList, so the empty check below reads the new list.
		RemoveInventoryItem();
		
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}

		SetCapacity (InventoryManager.GetInstance().GetInventoryCreatureList().Count, curCategory);
	}

	/// <summary>
	/// Same pattern as RemoveItem, for models counted by themeId.
	/// </summary>
	public void RemoveThemeModel()
	{
		ThemeData curItemData = (ThemeData)currentInventoryItem.flingerItemData;
		int itemsCount = InventoryManager.GetInstance().getModelCountById(curItemData.themeId);
		
		// Removal runs after the count, as in RemoveItem.
		InventoryManager.GetInstance().RemoveModelFromMap(curItemData);
		
		if (itemsCount > 1) {
			FlingerItemData capturedData = currentInventoryItem.flingerItemData;
			currentInventoryItem.flingerItemData = InventoryManager.GetInstance().GetFirstThemeModelDataByItemId(curItemData.themeId);
			dataList[dataList.IndexOf(capturedData)] = currentInventoryItem.flingerItemData;
			currentInventoryItem.counterLabel.text = InventoryManager.GetInstance().getModelCountById(curItemData.themeId).ToString();
		} else {
			RemoveInventoryItem();
		}
		
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}

		SetCapacity (InventoryManager.GetInstance().GetInventoryModels().Count, curCategory);
	}

	/// <summary>
	/// Wall version of the stacked removal.
	/// </summary>
	public void RemoveThemeWall()
	{
		ThemeData curItemData = (ThemeData)currentInventoryItem.flingerItemData;
		int itemsCount = InventoryManager.GetInstance().getWallCountById(curItemData.themeId);
		
		InventoryManager.GetInstance().RemoveWallFromMap(curItemData);
		
		if (itemsCount > 1) {
			FlingerItemData capturedData = currentInventoryItem.flingerItemData;
			currentInventoryItem.flingerItemData = InventoryManager.GetInstance().GetFirstThemeWallDataByItemId(curItemData.themeId);
			dataList[dataList.IndexOf(capturedData)] = currentInventoryItem.flingerItemData;
			currentInventoryItem.counterLabel.text = InventoryManager.GetInstance().getWallCountById(curItemData.themeId).ToString();
		} else {
			RemoveInventoryItem();
		}
		
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}
		
		SetCapacity (InventoryManager.GetInstance().GetInventoryWalls().Count, curCategory);
	}

	/// <summary>
	/// Floor version of the stacked removal.
	/// </summary>
	public void RemoveThemeFloor()
	{
		ThemeData curItemData = (ThemeData)currentInventoryItem.flingerItemData;
		int itemsCount = InventoryManager.GetInstance().getFloorCountById(curItemData.themeId);
		
		InventoryManager.GetInstance().RemoveFloorFromMap(curItemData);
		
		if (itemsCount > 1) {
			FlingerItemData capturedData = currentInventoryItem.flingerItemData;
			currentInventoryItem.flingerItemData = InventoryManager.GetInstance().GetFirstThemeFloorDataByItemId(curItemData.themeId);
			dataList[dataList.IndexOf(capturedData)] = currentInventoryItem.flingerItemData;
			currentInventoryItem.counterLabel.text = InventoryManager.GetInstance().getFloorCountById(curItemData.themeId).ToString();
		} else {
			RemoveInventoryItem();
		}
		
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}

		SetCapacity (InventoryManager.GetInstance().GetInventoryFloors().Count, curCategory);
	}

	/// <summary>
	/// Ceiling version of the stacked removal.
	/// </summary>
	public void RemoveThemeCeiling()
	{
		ThemeData curItemData = (ThemeData)currentInventoryItem.flingerItemData;
		int itemsCount = InventoryManager.GetInstance().getCeilingCountById(curItemData.themeId);
		
		InventoryManager.GetInstance().RemoveCeilingFromMap(curItemData);
		
		if (itemsCount > 1) {
			FlingerItemData capturedData = currentInventoryItem.flingerItemData;
			currentInventoryItem.flingerItemData = InventoryManager.GetInstance().GetFirstThemeCeilingDataByItemId(curItemData.themeId);
			dataList[dataList.IndexOf(capturedData)] = currentInventoryItem.flingerItemData;
			currentInventoryItem.counterLabel.text = InventoryManager.GetInstance().getCeilingCountById(curItemData.themeId).ToString();
		} else {
			RemoveInventoryItem();
		}
		
		if (dataList.Count == 0) {
			emptyItemBg.gameObject.SetActive (true);
			emptyItemsLabel.text = StringsConstants.NO_ITEMS_SHOP;
		}

		SetCapacity (InventoryManager.GetInstance().GetInventoryCeilings().Count, curCategory);
	}
	#endregion

	/// <summary>
	/// Copies the user's coin, feather and bone totals into the three currency labels.
	/// </summary>
	public void UpdateShopCurrencyLabels()
	{
		shopPanelCoinLabel.text = DataManager.GetInstanse().userData.coin.ToString();
		shopPanelFeatherLabel.text = DataManager.GetInstanse().userData.feather.ToString();
		shopPanelBoneLabel.text = DataManager.GetInstanse().userData.bone.ToString();
	}

	/// <summary>
	/// Opens the dialog, refreshes the currency totals and sets all static labels from
	/// StringsConstants on every open.
	/// </summary>
	public override void Show() {
		// Registered on each Show, not in Start.
		EventDelegate.Add (closeBtn.onClick, Hide);
		base.Show ();
		// Runs after base.Show, so the totals are read when the dialog opens.
		UpdateShopCurrencyLabels ();

		shopTitle.text = StringsConstants.SHOP_TITLE.ToUpper ();
		featuredLabel.text = StringsConstants.FEATURED;
		dogsLabel.text = StringsConstants.DOGS;
		accessoriesLabel.text = StringsConstants.ACCESSORIES;
		decorLabel.text = StringsConstants.DECORATIONS;
		roomLabel.text = StringsConstants.THEME;
		inventoryLabel.text = StringsConstants.INVENTORIES;
		chestsLabel.text = StringsConstants.PACKS;
		searchLabel.text = StringsConstants.SEARCH;
		searchButtonLabel.text = StringsConstants.SEARCH;
		backLabel.text = StringsConstants.BACK;
		goToShopLabel.text = StringsConstants.GO_TO_SHOP;
	}

	/// <summary>
	/// Closes the dialog and leaves it on its menu panel, with the scroll retry state and
	/// comeToGameObject cleared for the next open.
	/// </summary>
	public override void Hide ()
	{
		// Runs before the view is torn down.
		EnableShopTouches ();
		
		// Clears the cells, the wrap and curCategory before the base dialog hides.
		BackToMenuPanel();
		
		HideBreedingTipDialogIfExists ();

		// Makes sure a later bone purchase can't pulse an object from an earlier session.
		comeToGameObject = null;
		moveToSpecifiedFlinger = true;
		
		// Base hide runs last, after the shop state has been reset.
		base.Hide ();
	}

	/// <summary>
	/// Reassigns gameScene from GameScene.instance; HideOtherDialogs and InitFlingerClick read that
	/// reference.
	/// </summary>
	public void HideBreedingTipDialogIfExists() {
		gameScene = GameScene.instance;
	}

	/// <summary>
	/// Destroys every cell under WrapContentGO. flingerItemList keeps the references until
	/// CreateShopItems clears it, and Unity compares them as null in the meantime.
	/// </summary>
	public void ClearShopView ()
	{
		// destroy all children of wrapcontent
		NGUITools.DestroyChildren(WrapContentGO.transform);
	}

	/// <summary>
	/// Rebuilds the category currently shown.
	/// </summary>
	public void RefreshShopView(){
		ShowShopView(curCategory);
	}

	#region disable enable shop touches

	public void DisableShopTouches()
	{
	}

	public void EnableShopTouches()
	{
	}
	#endregion

	/// <summary>
	/// Passes the per-frame update to the base dialog.
	/// </summary>
	public override void Update ()
	{
		base.Update ();
	}
}
