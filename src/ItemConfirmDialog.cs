/*
 * Drives the purchase confirmation popup for two kinds of purchase: placing a shop or inventory
 * item in the scene, and buying a room theme (model, wall, floor or ceiling). ShowItemBuy or
 * ShowThemeBuy fills the shared state (itemController, itemData, shopItemData, curThemeData,
 * buyingTheme, isThemeBuy), then calls the private Show, which opens the dialog, sizes its touch
 * collider and sets which rotate buttons are shown. The confirm button routes through ConfirmBuy
 * to the item or theme flow, which send an HTTP request and apply the server result on the main
 * thread. CancelBuy undoes the preview, and Hide puts back the item's earlier rotation before
 * closing.
 */
using System.Collections;
using System.Collections.Generic;
using data;
using item;
using manager;
using UnityEngine;

public class ItemConfirmDialog : SemiDialog
{
    // Ui Containers
    public GameObject itemPriceContainer;

    public UIButton confirmBtn;
    public UIButton cancelBtn;
    public UIButton rightBtn;
    public UIButton leftBtn;
    public UILabel itemPrice;
    public UIGrid itemBuyGrid;
    public UISprite coinImg;
    public BoxCollider2D uiCollider;
    /// <summary>
    /// Sprite names written into coinImg to mark whether the price is in coins or feathers.
    /// </summary>
    private static readonly string COIN_IMG = "coin";
    private static readonly string FEATHER_IMG = "feather";

    public UILabel leftLabel;
    public UILabel rightLabel;
    public UILabel cancelLabel;

    public UISprite doneIcon;
    public UISprite doneIconCentered;

    // Rotation Step is 45 degree now 
    int rotationStep = 45;
    
    /// <summary>
    /// The placed item being confirmed; null during a theme purchase and after Hide, so any code
    /// reading it must tolerate null.
    /// </summary>
    public ItemController itemController { get; set; }
    public ThemeData curThemeData { get; set; }
    public ShopItemData shopItemData { get; set; }
    public ThemeData buyingTheme { get; set; }
    public ItemData itemData { get; set; }
    /// <summary>
    /// Selects the theme branch in ConfirmBuy, CancelBuy and the rotate-button logic; set by the
    /// two Show entry points.
    /// </summary>
    public bool isThemeBuy { get; set; }
    public bool isFromInventory { get; set; }

    /// <summary>
    /// Button handlers are registered once here, so the Show entry points only refill state and
    /// never add handlers again.
    /// </summary>
    void Awake()
    {
        EventDelegate.Add(confirmBtn.onClick, this.ConfirmBuy);
        EventDelegate.Add(cancelBtn.onClick, CancelBuy);
        EventDelegate.Add(rightBtn.onClick, RotateRight);
        EventDelegate.Add(leftBtn.onClick, RotateLeft);

        stayAfterDialog = true;
    }

    /// <summary>
    /// Opens the dialog for one item. itmData is read only when fromInventory is false, where it
    /// supplies the price shown.
    /// </summary>
    public void ShowItemBuy(ItemController item, bool fromInventory, ShopItemData itmData = null)
    {
        // An earlier item that is being replaced goes back to its normal state and stops tracking
        // its touch, so it is not left in the free state. Re-showing the same item skips this
        // step.
        if (itemController != null && itemController != item)
        {
            itemController.SetItemNormalState();
            itemController.isTouchStarted = false;
        }

        leftLabel.text = StringsConstants.LEFT;
        rightLabel.text = StringsConstants.RIGHT;
        cancelLabel.text = StringsConstants.cancel;

        // Theme state is cleared so a later confirm or cancel cannot act on a theme left over from
        // a previous ShowThemeBuy.
        isThemeBuy    = false;
        isFromInventory = fromInventory;
        curThemeData  = null;
        shopItemData  = null;
        itemController = item;

        itemController.SetItemFreeState();

        itemData = itemController.itemData;

        itemController.SetFromShopItemRotateion();
        
        Show();

        // Items taken from inventory are already owned, so the price row is hidden and the centred
        // done icon replaces the side one.
        if (fromInventory)
        {
            itemPriceContainer.SetActive(false);
            doneIconCentered.gameObject.SetActive(true);
            doneIcon.gameObject.SetActive(false);
        }
        else
        {
            itemPriceContainer.SetActive(true);

            doneIconCentered.gameObject.SetActive(false);
            doneIcon.gameObject.SetActive(true);

            // A coin price shows the coin sprite and a feather price shows the feather sprite,
            // with SalePrice as the text in both cases. When both prices are zero or both are
            // non-zero, neither branch runs and the label and sprite keep their values from the
            // previous showing.
            if(itmData.BuyPriceFeather == 0 && itmData.Price != 0)
            {
                coinImg.spriteName = COIN_IMG;
                itemPrice.text = itmData.SalePrice.ToString();
            } else if(itmData.BuyPriceFeather != 0 && itmData.Price == 0)
            {
                coinImg.spriteName = FEATHER_IMG;
                itemPrice.text = itmData.SalePrice.ToString();
            }
        }
    }

    /// <summary>
    /// Opens the dialog for a theme purchase. cThemeData is the theme currently in use; it is sent
    /// with the buy request and restored on cancel.
    /// </summary>
    public void ShowThemeBuy(ThemeData themeData, ShopItemData shopItem, ThemeData cThemeData)
    {
        // Any item still selected goes back to its normal state. itemController is then cleared,
        // so Hide will not reset that item's rotation.
        if (itemController != null)
        {
            itemController.SetItemNormalState();
            itemController.isTouchStarted = false;
        }

        isThemeBuy     = true;
        itemData       = null;
        itemController = null;

        curThemeData   = cThemeData;
        shopItemData   = shopItem;
        buyingTheme    = themeData;

        Show();

        itemPriceContainer.SetActive(true);
        confirmBtn.normalSprite = "squareBtn";

        if (shopItem.BuyPriceFeather == 0 && shopItem.Price != 0)
        {
            coinImg.spriteName = COIN_IMG;
            itemPrice.text = shopItem.SalePrice.ToString();
        }
        else if (shopItem.BuyPriceFeather != 0 && shopItem.Price == 0)
        {
            coinImg.spriteName = FEATHER_IMG;
            itemPrice.text = shopItem.SalePrice.ToString();
        }
    }

    /// <summary>
    /// Shared opening step for both purchase kinds. It assumes itemData and isThemeBuy have already
    /// been set by the caller.
    /// </summary>
    void Show()
    {
        Show(isStationary: true);

        // Closes the item properties dialog so the two item popups are never open together.
        if (GameScene.instance.itemPropertiesDialogScript.IsOpen)
        {
            GameScene.instance.itemPropertiesDialogScript.Hide();
        }

        // Rotate buttons are hidden for wall items and for theme purchases, and shown for other
        // items.
        ShowRotateButtons(itemData != null && itemData.isWallItem || isThemeBuy);
        GameScene.instance.LeftMultimediaButton.enabled = false;
        // The grid is repositioned and the collider sized only after the button visibility has
        // been set, because SetColliderSize counts only the active children.
        itemBuyGrid.Reposition();

        SetColliderSize();
    }

    /// <summary>
    /// Resizes the touch collider to cover only the visible buttons. For example, 3 active grid
    /// children with cellWidth 100 and cellHeight 80 give a 300 by 80 collider; inactive children
    /// add no width.
    /// </summary>
    public void SetColliderSize()
    {
        IList<Transform> activeChilds = itemBuyGrid.GetChildList();
        int activeCount = 0;

        for(int i = 0; i < activeChilds.Count; i++)
        {
            if(activeChilds[i].gameObject.activeSelf)
            {
                activeCount++;
            }            
        }

        uiCollider.size = new Vector2(
            activeCount * itemBuyGrid.cellWidth,
            itemBuyGrid.cellHeight
        );
    }

    /// <summary>
    /// Rotates the previewed item by one 45 degree step; RotateLeft uses the negative step. Both
    /// need a non-null itemController.
    /// </summary>
    public void RotateRight() 
    {
        itemController.RotateItem(rotationStep);
    }

    public void RotateLeft() 
    {
        itemController.RotateItem(-rotationStep);
    }

    public void ShowRotateButtons(bool isWallItem) 
    {
        rightBtn.gameObject.SetActive(!isWallItem);
        leftBtn.gameObject.SetActive(!isWallItem);
    }

    /// <summary>
    /// A single confirm button serves both purchase kinds, and isThemeBuy decides which flow runs.
    /// </summary>
    public void ConfirmBuy() 
    {
        if (isThemeBuy)
        {
            ConfirmThemeBuy();
        }
        else
        {
            ConfirmItemBuy();
        }
    }

    /// <summary>
    /// The AudioSource is looked up on the main camera on the first call and cached in
    /// clickSoundSource for later calls.
    /// </summary>
    public void BuySound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(SoundManager.BUY_DECOR_SOUND, clickSoundSource, false);
    }

    /// <summary>
    /// Confirms only when the item's triggeredItems collection is empty. Otherwise nothing happens
    /// and the dialog stays open.
    /// </summary>
    public void ConfirmItemBuy()
    {
        if(itemController.triggeredItems.Count == 0)
        {
            // The multimedia button is re-enabled before the request is sent, so it stays enabled
            // even when the request later fails.
            GameScene.instance.LeftMultimediaButton.enabled = true;
            if (isFromInventory)
            {
                // An inventory item needs no purchase; InventoryManager handles the placement, and
                // the dialog closes at once.
                InventoryManager.GetInstance().removeItemFromInventoryCinfirm(itemController);
                Hide();
            }
            else
            {
                // Shop items are bought through the server. The request carries the placement as
                // text, for example "x:1.5,y:0,z:-2,rotateY:90,onOff:false,wallIndex:0", and the
                // loading screen stays up until one of the callbacks hides it.
                DialogManager.GetInstance().ShowLoadingScreen();

                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();

                // Callbacks may arrive off the main thread, so all scene and UI work is marshalled
                // through RunOnMainThread.
                requestObject.onSuccess += delegate (object response)
                {
                    GameScene.instance.RunOnMainThread(delegate()
                    {
                        IDictionary responseObject = (IDictionary)response;

                        ItemData resItemData = new ItemData((IDictionary)responseObject["item"]);
                        // These two goal calls read the item data from before the server response,
                        // because itemData is replaced only a few lines later.
                        GoalManager.getInstance().HandleGoal(34, this.itemData.category);
                        GoalManager.getInstance().HandleGoal(34, this.itemData.itemTypeString);

                        // The server's item data replaces the local preview data, and the
                        // GameObject is renamed with the new userItemId. The item is then marked
                        // confirmed so a later CancelBuy will not destroy it.
                        itemController.itemData = resItemData;
                        itemData = itemController.itemData;
                        itemController.name = "Item" + resItemData.userItemId;

                        itemController.itemData.isConfirmed = true;
                        itemController.SetItemNormalState();
                        itemController.isPositionChanged = true;
                        itemController.ConfirmItemBuy();
                        GoalManager.getInstance().HandleGoal(2, resItemData.price, int.Parse(resItemData.itemId), "");
                        GoalManager.getInstance().HandleGoal(12, resItemData.price);
                        GoalManager.getInstance().HandleGoal(4, resItemData.price, int.Parse(resItemData.itemId), "");
                        GoalManager.getInstance().SpendCoin(resItemData.price);
                        GoalManager.getInstance().SpendCoinFromDecor(resItemData.price);
                        GoalManager.getInstance().HandleGoal(34, resItemData.subCategory);

                        // The bought item is added to the current cage's item list and to the
                        // user's item counts. Experience and the buy action are then raised with
                        // the server's values.
                        DataManager.GetInstanse().GetUserCurCage().itemDataList.Add(resItemData);
                        DataManager.GetInstanse().userData.AddItemCount(resItemData);

                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_EXP, resItemData.buyExp, false);
                        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BUY_ITEM, resItemData, false);

                        DialogManager.GetInstance().HideLoadingScreen();

                        // Hide runs after the controller has been confirmed, so the rotation reset
                        // in Hide acts on the confirmed item.
                        Hide();
                        BuySound();
                    });
                };

                // On failure the dialog stays open and the item stays unconfirmed, so the user can
                // confirm again or cancel.
                requestObject.onError += delegate (string errorMessage)
                {
                    GameScene.instance.RunOnMainThread(delegate ()
                    {
                        DialogManager.GetInstance().HideLoadingScreen();
                        DialogManager.GetInstance().ShowSomethingWentWrong();
                    });
                };

                // The buy event is logged when the request is sent, before the outcome is known.
                AnalyticsManager.instance.LogItemBuyEvent(itemData);

                // Placement is sent as a comma-separated key:value string built from the item's
                // current position and rotation, with a decimal point in any culture.
                HttpClientManager.getInstance().BuyItem(itemData.itemId,
                    "x:" + itemData.x.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    ",y:" + itemData.y.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    ",z:" + itemData.z.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    ",rotateY:" + itemData.rotateY.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    ",onOff:false" +
                    ",wallIndex:" + itemData.wallIndex,
                    false,
                    util.Global.sizeString,
                    0,
                    requestObject
                );
            }
        }
    }

    /// <summary>
    /// Buys buyingTheme and sends the user item id of curThemeData, the theme in use, so
    /// curThemeData must be set before this runs.
    /// </summary>
    public void ConfirmThemeBuy()
    {
        DialogManager.GetInstance().ShowLoadingScreen();

        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();

        // On success the dialog closes first, then the goals and the theme data are updated from
        // shopItemData and the response's "theme" entry.
        requestObject.onSuccess += delegate (object response) {

            GameScene.instance.RunOnMainThread(delegate ()
            {
                GameScene.instance.LeftMultimediaButton.enabled = true;
                Hide();
                IDictionary responseObject = (IDictionary)response;
                IDictionary userTheme      = (IDictionary)responseObject["theme"];
                GoalManager.getInstance().HandleGoal(34, this.shopItemData.Type);
                GoalManager.getInstance().HandleGoal(34, this.shopItemData.Category);
                GoalManager.getInstance().SpendCoin(this.shopItemData.SalePrice);
                GoalManager.getInstance().SpendCoinFromDecor(this.shopItemData.SalePrice);
                // For each of the four known types, any existing entry under that key is removed
                // before the bought theme is added, and the inventory list for that type is
                // updated with the theme being replaced. Other type strings skip this step but
                // still get the user item id set below.
                if (shopItemData.Type.Equals("model"))
                {
                    DataManager.GetInstanse().userData.cageData.themeDataList.Remove("model");
                    DataManager.GetInstanse().userData.cageData.themeDataList.Add("model", buyingTheme);

                    InventoryManager.GetInstance().setModelsList(curThemeData);
                }
                else if (shopItemData.Type.Equals("wall"))
                {
                    DataManager.GetInstanse().userData.cageData.themeDataList.Remove("wall");
                    DataManager.GetInstanse().userData.cageData.themeDataList.Add("wall", buyingTheme);

                    InventoryManager.GetInstance().setWallsList(curThemeData);
                }
                else if (shopItemData.Type.Equals("floor"))
                {
                    DataManager.GetInstanse().userData.cageData.themeDataList.Remove("floor");
                    DataManager.GetInstanse().userData.cageData.themeDataList.Add("floor", buyingTheme);

                    InventoryManager.GetInstance().setFloorsList(curThemeData);
                }
                else if (shopItemData.Type.Equals("ceiling"))
                {
                    DataManager.GetInstanse().userData.cageData.themeDataList.Remove("ceiling");
                    DataManager.GetInstanse().userData.cageData.themeDataList.Add("ceiling", buyingTheme);

                    InventoryManager.GetInstance().setCeilingsList(curThemeData);
                }

                // The new theme's user item id comes from the "id" field of the response's theme
                // object.
                DataManager.GetInstanse().userData.cageData.SetThemeUserItemIdByType(shopItemData.Type, userTheme["id"].ToString());
                // Clearing curThemeData makes a later CancelBuy skip restoring the room.
                curThemeData = null;

                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_BUY_THEME, shopItemData, false);
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_EXP, shopItemData.BuyExp, false);

                AnalyticsManager.instance.LogThemeBuyEvent(shopItemData);

                DialogManager.GetInstance().HideLoadingScreen();

                BuySound();
            });
        };

        requestObject.onError += delegate (string errorMessage) {
            GameScene.instance.RunOnMainThread(delegate ()
            {
                DialogManager.GetInstance().HideLoadingScreen();
                DialogManager.GetInstance().ShowSomethingWentWrong();
            });
        };

        HttpClientManager.getInstance().BuyTheme(shopItemData.ItemId, curThemeData.userItemId, util.Global.sizeString, false, requestObject);
    }

    /// <summary>
    /// Undoes the preview shown by the dialog. An error click sound plays in every case.
    /// </summary>
    public void CancelBuy()
    {
        if (isThemeBuy)
        {
            // With no current theme recorded, nothing is restored and the dialog is not hidden.
            if (curThemeData != null)
            {
                GameScene.instance.LeftMultimediaButton.enabled = true;
                Hide();

                // The room is rebuilt from the current theme. The model is re-initialised, and
                // walls, floor and ceiling are reloaded from its bundleName.
                if (curThemeData.type.Equals("model"))
                {
                    GameScene.instance.InitRoomModel();
                }
                else if (curThemeData.type.Equals("wall"))
                {
                    GameScene.instance.setRoomWalls(curThemeData.bundleName);
                }
                else if (curThemeData.type.Equals("floor"))
                {
                    GameScene.instance.setRoomGround(curThemeData.bundleName);
                }
                else if (curThemeData.type.Equals("ceiling"))
                {
                    GameScene.instance.setRoomCeiling(curThemeData.bundleName);
                }

                curThemeData = null;
            }
        }
        else if (itemController != null)
        {
            // Only an unconfirmed item is removed from itemObjects and destroyed. A confirmed item
            // only has its references cleared, and the dialog is not hidden in that case.
            if (!itemData.isConfirmed)
            {
                GameScene.instance.LeftMultimediaButton.enabled = true;
                DataManager.GetInstanse().itemObjects.Remove(itemController.gameObject);
                GameObject.Destroy(itemController.gameObject);
                Hide();
            }
            itemController = null;
            itemData = null;
        }
        manager.SoundManager.getInstance().playSound(manager.SoundManager.getInstance().GetRandomSoundNameByKey(manager.SoundManager.CLICK_ERROR), GameScene.instance.clickSoundSource, false);
    }

    /// <summary>
    /// The item's earlier rotation is put back before the reference is cleared, so rotations that
    /// were never confirmed are discarded.
    /// </summary>
    public override void Hide() 
    {
        if (itemController != null) 
        {
            itemController.SetOldRotation();
            itemController = null;
        }

        base.Hide();
    }
}
