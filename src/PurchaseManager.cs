/*
 * Turns a store receipt into a transaction id, then grants the purchased item when the server's
 * reply arrives. The instance is a lazily created singleton, and Init must supply the GameScene
 * before any callback runs, because both callback paths go through gameScene.RunOnMainThread.
 * Callers set purchaseIndex and purchaseType before the reply comes back; the main-thread handler
 * reads them to pick which grant action to fire and which item to grant.
 */
using System;
using System.Collections;
using System.Xml;

using UnityEngine;
using MiniJSON;
using manager;

public class PurchaseManager
{
    static PurchaseManager instance;
    GameScene gameScene;
    public string purchaseIndex = string.Empty;
    public string purchaseType = "coin";
    
    public bool purchaseInitialised {get;set;}
    
    public static PurchaseManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PurchaseManager();
        }
        
        return instance;
    }
    
    public static void ClearInstance()
    {
        instance = null;
    }

    static readonly string id_suffix = "bird_";
    
    public void Init(GameScene gScene)
    {
        gameScene = gScene;
    }
    
    private PurchaseManager() {

    }
    
    /// <summary>
    /// On the Amazon config the receipt is flat JSON, and its "receiptId" is the result. Otherwise
    /// the receipt is an envelope: "json" holds a second JSON string whose "orderId" is the result,
    /// and "json" and "signature" are copied out through the ref parameters. tID is assigned last,
    /// so any exception returns the empty string. purchaseData may already be overwritten if the
    /// failure happens at the orderId step.
    /// </summary>
    public string PurchaseItem(string receiptData, ref string purchaseData, ref string purchaseSignature)
    {
        string tID = string.Empty;
        try
        {
			if (util.UtilConstants.CONFIG_VERSION.Equals (util.UtilConstants.AMAZON_CONFIG_VERSION)) {
				//for Amazon
				IDictionary playstoreData = Json.Deserialize (receiptData) as IDictionary;
				tID = playstoreData ["receiptId"].ToString ();
			} else {
                IDictionary playstoreData = Json.Deserialize(receiptData) as IDictionary; 	              
                purchaseData = playstoreData["json"].ToString(); 
                purchaseSignature = playstoreData["signature"].ToString();
                IDictionary info = Json.Deserialize(purchaseData) as IDictionary;
                tID = info["orderId"].ToString();
  		  	}
        }
         catch (Exception ex) {
            Debug.Log("purchasemanager = " + ex.Message);
            HttpClientManager.getInstance().SendLog(ex);
         }
        
        return tID;
    }
    
    public string PurchaseItem(string receiptData, string url) { //Amazon
        string receiptId = string.Empty;

        return receiptId;
    }
    
    /// <summary>
    /// Clearing XmlResolver stops the document from loading external resources while parsing. Each
    /// ProductReceipt element overwrites receiptId, so the Id of the last one is returned, or empty
    /// if there are none. An element without an Id attribute throws, because Attributes["Id"] is
    /// null.
    /// </summary>
    string ParseReceiptXML(string xmlString) {
        string receiptId = string.Empty;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml (xmlString);
        XmlElement xmlRoot = xmlDoc.DocumentElement;
        XmlNodeList parentNode = xmlRoot.GetElementsByTagName ("ProductReceipt");

        for (int i=0; i < parentNode.Count; i++) {
            receiptId = parentNode[i].Attributes["Id"].Value; 
        }
        return receiptId;
    }
    
    /// <summary>
    /// The packet's "exist" value must parse as an int. Only 0 grants anything, and only for
    /// purchaseType "coin" or "feather"; any other type is ignored.
    /// </summary>
    void GoogleCheckoutCallbackHandleOnMainThread(System.Object jsonObject){
		IDictionary packet = jsonObject as IDictionary;
		int exist = int.Parse(packet["exist"].ToString());
		if(exist == 0){
			if(purchaseType.Equals("coin")){
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_GET_PURCHASED_COIN, purchaseIndex, false);
			}else if(purchaseType.Equals("feather")){
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_GET_PURCHASAED_FEATHER, purchaseIndex, false);
			}
		}
	}
	
	
    
    /// <summary>
    /// The loading screen is hidden before the packet is checked, so it closes even when "exists"
    /// is missing or nonzero. Only a value of 0 completes the special offer.
    /// </summary>
    void GoogleCheckoutCallbackOfferHandleOnMainThread(System.Object jsonObject){
        IDictionary packet = jsonObject as IDictionary;
        DialogManager.GetInstance().HideLoadingScreen();
        if (packet.Contains("exists")) {
            int exists = int.Parse(packet["exists"].ToString());            
            if (exists == 0) {
                gameScene.specialOfferDialog.PurchaseCompleted();
            }
        }
    }
    
    /// <summary>
    /// Server callbacks may arrive off Unity's main thread, so the handler is queued through the
    /// scene rather than called directly.
    /// </summary>
    public void GoogleCheckoutCallbackHandle(System.Object jsonObject){
        gameScene.RunOnMainThread(() => { GoogleCheckoutCallbackHandleOnMainThread(jsonObject);});
    }
    
    void GoogleCheckoutOfferCallbackHandle(System.Object jsonObject){
        gameScene.RunOnMainThread(() => { 
            GoogleCheckoutCallbackOfferHandleOnMainThread(jsonObject);
        });
    }
}
