/*
 * Shows the popup for an already placed item, offering rotate, move-to-inventory and sell actions
 * depending on the item's type. Show binds the dialog to one ItemController, puts that item in its
 * free state, chooses which buttons are visible and sizes the touch collider to match them. Sell
 * asks for confirmation, sends a server request and, when the server reports success, removes the
 * item from the scene and from the cage data. Hide puts back the item's earlier rotation and
 * clears the binding.
 */
using data;
using item;
using manager;
using UnityEngine;

public class ItemPropertiesDialog : SemiDialog
{
    public UIButton sellBtn;
    public UIButton moveBtn;
    public UIButton rightBtn;
    public UIButton leftBtn;

    public UIGrid itemPropertiesGrid;
    public BoxCollider2D uiCollider;

    public ItemData itemData;

    public UILabel leftLabel;
    public UILabel rightLabel;
    public UILabel moveLabel;
    public UILabel sellLabel;

    // Rotation radius is set to 45 degree
    readonly int ROTATE_RADIUS = 45;

    /// <summary>
    /// Static, so the last shown item's user id stays readable through the class after the dialog
    /// changes or closes.
    /// </summary>
    public static string userItemId { get; set; }
    public ItemController itemController { get; set; }

    void Awake()
    {
        EventDelegate.Add(sellBtn.onClick, SellItem);
        EventDelegate.Add(leftBtn.onClick, this.RotateLeft);
        EventDelegate.Add(rightBtn.onClick, this.RotateRight);
        EventDelegate.Add(moveBtn.onClick, Move);
        stayAfterDialog = true;
    }

    /// <summary>
    /// The base dialog is reopened only when closed or when switching items, so tapping the same
    /// open item only refreshes it.
    /// </summary>
    public void Show(ItemController item)
    {
        if (!IsOpen || itemController != item)
        {
            Show(isStationary: false);
        }
        leftLabel.text = StringsConstants.LEFT;
        rightLabel.text = StringsConstants.RIGHT;
        sellLabel.text = StringsConstants.SELL;
        moveLabel.text = StringsConstants.STORE_DECOR_BTN;
        // A different item that was previously shown goes back to its normal state before the new
        // one enters the free state.
        if (itemController != null && itemController != item)
        {
            itemController.SetItemNormalState();
            itemController.isTouchStarted = false;
        }

        this.itemController = item;
        this.itemController.SetItemFreeState();

        this.itemData = this.itemController.itemData;
        userItemId = this.itemData.userItemId;
        ShowRotateButtons(this.itemData.isWallItem);
        // Move is hidden only for nests. Sell is also hidden for collect items and for Easter
        // collect items while Easter is enabled; for example, an Easter collect item with
        // enableEaster false can be sold.
        ShowMoveSell(
            !this.itemData.isTypeNest, 
            !this.itemData.isTypeNest && !this.itemData.isTypeCollect && (!this.itemData.isTypeEasterCollect || !DataManager.GetInstanse().userData.configData.enableEaster)
        );
        itemPropertiesGrid.Reposition();

        SetColliderSize();
    }

    /// <summary>
    /// Same sizing as the confirm dialog: the width is the count of active grid children times
    /// cellWidth, and the height is one cellHeight.
    /// </summary>
    public void SetColliderSize()
    {
        System.Collections.Generic.IList<Transform> activeChilds = itemPropertiesGrid.GetChildList();
        int activeCount = 0;

        for (int i = 0; i < activeChilds.Count; i++)
        {
            if (activeChilds[i].gameObject.activeSelf)
            {
                activeCount++;
            }
        }

        uiCollider.size = new Vector2(
            activeCount * itemPropertiesGrid.cellWidth,
            itemPropertiesGrid.cellHeight
        );
    }

    public void RotateRight()
    {
        itemController.RotateItem(ROTATE_RADIUS);
    }

    public void RotateLeft()
    {
        itemController.RotateItem(-ROTATE_RADIUS);
    }

    public void ShowRotateButtons(bool isWallItem)
    {
        rightBtn.gameObject.SetActive(!isWallItem);
        leftBtn.gameObject.SetActive(!isWallItem);
    }

    public void ShowMoveSell(bool move, bool sell)
    {
        moveBtn.gameObject.SetActive(move);
        sellBtn.gameObject.SetActive(sell);
    }

    /// <summary>
    /// The confirm callback keeps the controller in removingItem, so the sale removes the item that
    /// was shown at confirmation even if the dialog later changes items.
    /// </summary>
    public void SellItem()
    {
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.sellItemMessage, this.itemData.sellPriceCoins), StringsConstants.SELL, StringsConstants.cancel, false, delegate ()
        {
            DialogManager.GetInstance().HideAlertDialog();
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            ItemController removingItem = itemController;
            requestObject.onSuccess += delegate (object response)
            {
                GameScene.instance.RunOnMainThread(delegate ()
                {
                    // Any status other than "ok" only hides the loading screen; the item and the
                    // dialog stay as they are.
                    if (!((System.Collections.IDictionary)response)["status"].ToString().Equals("ok"))
                    {
                        DialogManager.GetInstance().HideLoadingScreen();
                        return;
                    }
                    RemovingItem(removingItem);

                    Hide();

                    SellSound();
                });
            };
            HttpClientManager.getInstance().SellItem(itemData.userItemId, requestObject, false);
        }, delegate ()
        {
            DialogManager.GetInstance().HideAlertDialog();
        }, null, false);
    }

    public void SellSound()
    {
        if (clickSoundSource == null)
        {
            clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        manager.SoundManager.getInstance().playSound(manager.SoundManager.SELL_DECOR_SOUND, clickSoundSource, false);
    }

    /// <summary>
    /// Removes a sold item from the scene and from the cage's item list. The dialog's own
    /// references are cleared only if they still point at that item.
    /// </summary>
    public void RemovingItem(ItemController itemController) {

        ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SELL_ITEM, itemController.gameObject, true);

        AnalyticsManager.instance.LogItemSellEvent(itemData);

        GameScene.instance.removeItemById(itemController.itemData.userItemId);        
        DataManager.GetInstanse().GetUserCurCage().itemDataList.Remove(itemController.itemData);

        DialogManager.GetInstance().HideLoadingScreen();

        if (Equals(itemController, this.itemController)) {
            this.itemController = null;
            itemData = null;
        }
    }

    /// <summary>
    /// Runs only for items that are neither collect items nor Easter collect items while Easter is
    /// enabled; &amp;&amp; binds before ||, so the check follows the same rule as the sell button.
    /// Collect items still show the move button, but pressing it does nothing.
    /// </summary>
    public void Move()
    {
        if (!(itemData.isTypeCollect || itemData.isTypeEasterCollect && DataManager.GetInstanse().userData.configData.enableEaster))
        {
            manager.SoundManager.getInstance().playSound(manager.SoundManager.getInstance().GetRandomSoundNameByKey(manager.SoundManager.MOVE_DECORATION), GameScene.instance.clickSoundSource, false);
            DialogManager.GetInstance().ShowAlertDialog(null, "Move to Inventory", StringsConstants.MOVE_TO_CAGE_BUTTON, StringsConstants.cancel, false, delegate ()
            {
                DialogManager.GetInstance().HideAlertDialog();
                Hide();
                DialogManager.GetInstance().ShowLoadingScreen();
                InventoryManager.GetInstance().addItemToInventory(itemData);
            }, delegate ()
            {
                DialogManager.GetInstance().HideAlertDialog();
            }, null, false);
        }
    }

    /// <summary>
    /// Keeps the dialog open when any world raycast hit belongs to the item being shown. The touch
    /// position and the UI hits are not used.
    /// </summary>
    public override bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, 
        RaycastHit[] uiHits)
    {
        for (int i = 0; i < worldHits.Length; i++)
        {
            if (worldHits[i].transform != null &&
                worldHits[i].transform.GetComponent<ItemController>() == itemController)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The item returns to its normal state only when its triggeredItems collection is empty;
    /// otherwise it keeps its current state after the rotation is reset.
    /// </summary>
    public override void Hide() 
    {
        if (itemController != null) {
            itemController.SetOldRotation();
            if (itemController.triggeredItems.Count == 0) 
            {
                itemController.SetItemNormalState();
            }  
            itemController = null;
        }
        
        base.Hide();
    }
}
