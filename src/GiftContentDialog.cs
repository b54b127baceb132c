/*
 * Opens a gift box. SetGiftBox hides the dialog, shows the loading screen and sends a buy request
 * for the gift box item. On success the response is handled on the main thread and its resources
 * are downloaded. Only after that download completes is the item built, added to the scene and
 * counted, the loading screen hidden and item positions refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using util;
using loader;
using manager;

public class GiftContentDialog : Dialog {

    void Start() {
        gameScene = GameScene.instance;

    }

    public  void SetGiftBox() {
        Hide();
        DialogManager.GetInstance().ShowLoadingScreen();

        HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
        request.onSuccess += delegate (object response) {
            gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
                IDictionary resp = (IDictionary)response;
                DataLoader.getInstance().DownloadItemsResources((IDictionary)resp["resources"], delegate () {
                    ItemData item = new ItemData((IDictionary)resp["item"]);

                    gameScene.AddItem(item);
                    DataManager.GetInstanse().userData.AddItemCount(item);

                    DialogManager.GetInstance().HideLoadingScreen();
                    gameScene.itemPositionUpdate();
                });
            }));
        };
        HttpClientManager.getInstance().BuyItem(UtilConstants.GIFT_BOX_ID, "x:0,y:0,z:0,onOff:false,rotateY:0,wallIndex:1", 
            true, Global.sizeString, 0, request);
    }
}
