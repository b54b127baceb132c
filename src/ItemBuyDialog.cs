/*
 * Shows a shop item's purchase dialog: InitItemBuy fills name, description, experience, sell price
 * and the price icon, and the arrow buttons cycle a label through UtilConstants.PARROT_NAMES.
 * ItemBuy hides this dialog, shows a loading screen, enters decor mode and splits on the shop's
 * current category. Themes apply the new wall, floor, ceiling or room model, and other items are
 * placed as objects. Either path uses an asset bundle already loaded under its key or downloads it
 * first. It ends by opening the item confirm dialog with the preview, and Hide re-enables touches
 * on the shop underneath.
 */
using UnityEngine;
using data;
using loader;
using manager;
using util;
using item;

public class ItemBuyDialog : Dialog
{

    public UILabel title;
    public UILabel desc;
    public UILabel colorLabel;
    public UILabel buyLabel;
    public UITexture itemImage;
    public UIButton cancelBtn;
    public UIButton buyBtn;
    FlingerItemData flingerItemData;
    static readonly string ITEM_BUY_BTN = "itemBuyBtn";
    static readonly string ITEM_BUY_BTN_PRESSED = "itemBuyBtnPressed";
    static readonly string COIN_IMG = "coin";
    static readonly string FEATHER_IMG = "feather";
	public UIPanel mainPanel;
    public UILabel price;
    public UILabel sellExp;
    public UILabel sellPrice;
    public UIButton switchNameLeft;
    public UIButton switchNameRight;
    /// <summary>
    /// Current PARROT_NAMES index; starts at 0 and is kept in range by the switch methods.
    /// </summary>
    private string tempName;
    private int arrIndex;
    public UISprite coinImg;
    public UILabel buyExpLabel;
    public UILabel sellPriceLabel;

    public override void Show()
    {
        base.Show();

        EventDelegate.Add(cancelBtn.onClick, Hide);
        EventDelegate.Add(buyBtn.onClick, () => {
            ItemBuy();
        });

        EventDelegate.Add(switchNameLeft.onClick, () => {
            ColorLeftSwitch();
        });

        EventDelegate.Add(switchNameRight.onClick, () => {
            ColorRightSwitch();
        });

        buyExpLabel.text = StringsConstants.BUY_EXP;
        sellPriceLabel.text = StringsConstants.SELL_PRICE;
        buyLabel.text = StringsConstants.BUY;
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(MODE_TYPE_SUB_DIALOG);
    }

    /// <summary>
    /// Wraps around: with three names, index 0 moves to index 2.
    /// </summary>
    public void ColorLeftSwitch()
    {
        if (arrIndex > 0)
        {
            arrIndex--;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            colorLabel.text = tempName;
        }
        else
        {
            arrIndex = UtilConstants.PARROT_NAMES.Length - 1;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            colorLabel.text = tempName;
        }
    }

    /// <summary>
    /// Wraps around: with three names, index 2 moves to index 0.
    /// </summary>
    public void ColorRightSwitch()
    {
        if (arrIndex < UtilConstants.PARROT_NAMES.Length - 1)
        {
            arrIndex++;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            colorLabel.text = tempName;
        }
        else
        {
            arrIndex = 0;
            tempName = UtilConstants.PARROT_NAMES[arrIndex];
            colorLabel.text = tempName;
        }
    }

    /// <summary>
    /// flingerItemData must be a ShopItemData, or the cast throws. This sets gameScene, which
    /// ItemBuy and Hide both use.
    /// </summary>
    public void InitItemBuy(FlingerItemData flingerItemData, Texture image)
    {
        this.flingerItemData = flingerItemData;
        gameScene = GameScene.instance;
        ShopItemData itemData = (ShopItemData)flingerItemData;
        itemImage.mainTexture =  image;
        title.text = itemData.Name;
        desc.text = itemData.Description;
        sellExp.text = itemData.BuyExp.ToString();
        sellPrice.text = itemData.SellPriceCoins.ToString();

        InitItemBuyButtonStyle(itemData);
    }

    /// <summary>
    /// A coin icon is used when only the coin price is set, and a feather icon when only the
    /// feather price is set. Either way the shown number is SalePrice. If both prices are zero or
    /// both are non-zero, the icon and price keep whatever they showed before.
    /// </summary>
    public void InitItemBuyButtonStyle(ShopItemData itmData)
    {
        if (itmData.BuyPriceFeather == 0 && itmData.Price != 0)
        {
            coinImg.spriteName = COIN_IMG;
            price.text = itmData.SalePrice.ToString();
        }
        else if(itmData.BuyPriceFeather != 0 && itmData.Price == 0)
        {
            coinImg.spriteName = FEATHER_IMG;
            price.text = itmData.SalePrice.ToString();
        }
    }

    public void ItemBuy()
    {
        ShopItemData itmData = (ShopItemData)flingerItemData;
        Hide();
        DialogManager.GetInstance().ShowLoadingScreen();
        GameModeManager.instance.SetDecorMode();
        string key = Util.getBundleKey(itmData.Type, itmData.bundleName);
        // Taken before anything is applied, so ShowThemeBuy receives both the theme in use and the
        // one being bought.
        ThemeData curTheme = DataManager.GetInstanse().userData.cageData.getCurrentThemeByType(itmData.Type);
        if (gameScene.ShopDialogScript.curCategory.Contains(ShopDataManager.CATEGORY_THEME))
        {
            HttpClientManager.RequestObject requestData = new HttpClientManager.RequestObject();
            ThemeData buyingTheme = new ThemeData(itmData);
            // A bundle already loaded under this key is applied at once; otherwise the same steps
            // run in the download callback.
            if (AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(key))
            {
                Hide();
                gameScene.ShopDialogScript.Hide();
                DialogManager.GetInstance().HideLoadingScreen();

                // "model" rebuilds the room; the other three apply the bundle name to one surface.
                // Any other type applies nothing but still opens the confirm dialog.
                if (itmData.Type.Equals("model"))
                {
                    gameScene.InitRoomModel();
                }
                else if (itmData.Type.Equals("wall"))
                {
                    gameScene.setRoomWalls(buyingTheme.bundleName);
                }
                else if (itmData.Type.Equals("floor"))
                {
                    gameScene.setRoomGround(buyingTheme.bundleName);
                }
                else if (itmData.Type.Equals("ceiling"))
                {
                    gameScene.setRoomCeiling(buyingTheme.bundleName);
                }

                gameScene.itemConfirmDialogScript.ShowThemeBuy(buyingTheme, itmData, curTheme);
            }
            else
            {
                try {
                    DataLoader.getInstance().DownloadThemesAssetBundle(buyingTheme, () => {
                        if (itmData.Type.Equals("model")) {
                            gameScene.InitRoomModel ();
                        } else if (itmData.Type.Equals ("wall")) {
                            gameScene.setRoomWalls (buyingTheme.bundleName);
                        } else if (itmData.Type.Equals ("floor")) {
                            gameScene.setRoomGround (buyingTheme.bundleName);
                        } else if (itmData.Type.Equals ("ceiling")) {
                            gameScene.setRoomCeiling (buyingTheme.bundleName);
                        }

                        DialogManager.GetInstance ().HideLoadingScreen ();
                        gameScene.itemConfirmDialogScript.ShowThemeBuy (buyingTheme, itmData, curTheme);   
                    });
                    // Runs right after the download starts, so the shop is hidden while the
                    // loading screen waits for the callback.
                    Hide ();
                    gameScene.ShopDialogScript.Hide ();
                } catch(System.Exception ex) {
                    Debug.Log(ex.Message);
                    Debug.Log(ex.StackTrace);
                    HttpClientManager.getInstance().SendLog(ex);
                    DialogManager.GetInstance().ShowSomethingWentWrong();
                }
            }
        }
        else
        {
            ItemData curData = new ItemData(itmData);
            GameObject itemObject = null;
            GameModeManager.instance.SetDecorMode();
            // Items use a key built from "item" rather than the shop type used for themes.
            key = Util.getBundleKey("item", itmData.bundleName);
            if (AssetBundleManager.GetInstance().loadedObjectRefs.ContainsKey(key))
            {
                Hide();
                gameScene.ShopDialogScript.Hide();
                itemObject = gameScene.AddItem(curData);
                DialogManager.GetInstance().HideLoadingScreen();
                // The new object is put into its placement state before the confirm dialog opens
                // on it.
                itemObject.GetComponent<ItemController>().InitMouseDown();
                itemObject.GetComponent<ItemController>().SetItemFreeState();
                itemObject.GetComponent<ItemController>().InitItemFirstPos();
                gameScene.itemConfirmDialogScript.ShowItemBuy(itemObject.GetComponent<ItemController>(), false, itmData);
            }
            else
            {
                try
                {
                    DataLoader.getInstance().DownloadItemAssetBundle(curData, "item", () => {
                        itemObject = gameScene.AddItem(curData);
                        DialogManager.GetInstance().HideLoadingScreen();
                        itemObject.GetComponent<ItemController>().InitMouseDown();
                        itemObject.GetComponent<ItemController>().SetItemFreeState();
                        itemObject.GetComponent<ItemController>().InitItemFirstPos();
                        gameScene.itemConfirmDialogScript.ShowItemBuy(itemObject.GetComponent<ItemController>(), false, itmData);
                    });
                    Hide();
                    gameScene.ShopDialogScript.Hide();
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                    Debug.Log(ex.StackTrace);
                    HttpClientManager.getInstance().SendLog(ex);
                    DialogManager.GetInstance().ShowSomethingWentWrong();
                }
            }
        }
    }

    /// <summary>
    /// Needs gameScene to be set, as InitItemBuy does, before the base hide runs.
    /// </summary>
    public override void Hide()
    {
        gameScene.ShopDialogScript.EnableShopTouches();
        base.Hide();
    }

}
