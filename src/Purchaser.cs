using System;
using UnityEngine;
using UnityEngine.Purchasing;
using data;
using manager;
using util;

/// <summary>
/// Buys the feather and coin packages from the app store. BuyNonConsumable buys the package whose
/// sku the buy dialog has just put in kProductIDNonConsumable; a paid purchase goes through
/// PurchaseManager to the server check, whose reply credits the package.
/// </summary>
public class Purchaser : IStoreListener
{
    static Purchaser instance;

    public static string kProductIDNonConsumable = string.Empty;
    // Price of the package being bought, for the payment analytics.
    public static float dollarPrice;

    IStoreController storeController;

    public static Purchaser GetInstance()
    {
        if (instance == null)
        {
            instance = new Purchaser();
        }
        return instance;
    }

    public static void ClearInstance()
    {
        instance = null;
    }

    private Purchaser()
    {
    }

    /// <summary>
    /// Opens the store once with every feather and coin sku of the config. The scene is handed to
    /// PurchaseManager, which posts the server reply through it.
    /// </summary>
    public void Init(GameScene gScene)
    {
        PurchaseManager.GetInstance().Init(gScene);
        if (storeController != null)
        {
            return;
        }
        ConfigData config = DataManager.GetInstanse().userData.configData;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        AddProducts(builder, config.feather_skus);
        AddProducts(builder, config.coin_skus);
        UnityPurchasing.Initialize(this, builder);
    }

    void AddProducts(ConfigurationBuilder builder, string[] skus)
    {
        for (int i = 0; i < skus.Length; i++)
        {
            // A config list shorter than 4 leaves null entries.
            if (!string.IsNullOrEmpty(skus[i]))
            {
                builder.AddProduct(skus[i], ProductType.Consumable);
            }
        }
    }

    public void BuyNonConsumable()
    {
        if (storeController == null)
        {
            Debug.Log("Purchaser: store not initialised, " + kProductIDNonConsumable + " not bought");
            ShowPurchaseFailed();
            return;
        }
        storeController.InitiatePurchase(kProductIDNonConsumable);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        PurchaseManager.GetInstance().purchaseInitialised = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchaser: store initialisation failed: " + error);
    }

    /// <summary>
    /// The package is found by its sku in the config lists; its index is what the server reply
    /// credits (ACTION_GET_PURCHASAED_FEATHER / ACTION_GET_PURCHASED_COIN).
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string sku = e.purchasedProduct.definition.id;
        ConfigData config = DataManager.GetInstanse().userData.configData;
        string goodType = "feather";
        int index = Array.IndexOf(config.feather_skus, sku);
        if (index < 0)
        {
            goodType = "coin";
            index = Array.IndexOf(config.coin_skus, sku);
        }

        string purchaseData = string.Empty;
        string purchaseSignature = string.Empty;
        string txnId = PurchaseManager.GetInstance().PurchaseItem(e.purchasedProduct.receipt, ref purchaseData, ref purchaseSignature);
        if (index < 0 || txnId.Equals(string.Empty))
        {
            Debug.Log("Purchaser: purchase of " + sku + " not recognised");
            ShowPurchaseFailed();
            return PurchaseProcessingResult.Complete;
        }

        PurchaseManager.GetInstance().purchaseType = goodType;
        PurchaseManager.GetInstance().purchaseIndex = index.ToString();
        AnalyticsManager.instance.LogEventPayment(dollarPrice, goodType, sku, UtilConstants.CONFIG_VERSION);

        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += PurchaseManager.GetInstance().GoogleCheckoutCallbackHandle;
        HttpClientManager.getInstance().GoogleCheckoutCallback(txnId, goodType, sku, Util.GetUnixTimestamp(DateTime.Now), purchaseData, purchaseSignature, requestObject);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchaser: purchase of " + product.definition.id + " failed: " + failureReason);
        ShowPurchaseFailed();
    }

    void ShowPurchaseFailed()
    {
        Util.ShowToastMassage(StringsConstants.failure, Color.white, UtilConstants.TOAST_TIME);
    }
}
