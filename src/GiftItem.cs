/*
 * Shows one received gift: the sender's name and picture, a message button, and an expired,
 * claimable or waiting state chosen from ExpireTime and ClaimTime. While waiting, a Timer
 * registered with the game scene calls WaitView to redraw the countdown until ClaimTime reads 0;
 * ClaimView or RemoveItem then disposes it. Both claim buttons send OpenGift with claimfeather,
 * and the response, handled on the main thread, grants curGiftData's rewards and removes the gift
 * from the dialog and from the user's gift list. GetGiftSuccess and SellGift form a second path
 * that downloads bird resources and offers to sell the gift for coins.
 */
using UnityEngine;
using System.Collections;
using manager;
using data;
using System;
using System.Collections.Generic;
using util;
using loader;

public class GiftItem : MonoBehaviour {

	public UISprite giftPic;	
	public UISprite background;
	public UILabel expireLbl;
	public UILabel sentYouAGift;
	public UILabel fromLbl;
	public UILabel claimInLbl;
	public UILabel nameLbl;
	public UILabel timeLbl;
	public UIButton messageBtn;
	public UIButton instantClaimBtn;
	private Color nameColor = new Color32(73, 26, 3, 255);
	public GiftData curGiftData;
    private GameScene gameScene;
    public Timer timer;
    public BirdData birdData;
    public ItemData itemData;
    public GameObject nameObject;
    private int claimEarly;
    public UILabel instantClaimLabel;
    public UILabel instantClaimLabelFree;
    public UILabel instantClaimPriceLabel;

	/// <summary>
	/// The amount sent with OpenGift: 0 after ClaimView and instantClaimPrice after
	/// InstantClaimView.
	/// </summary>
	private int claimfeather;
	public UIButton claimBtn;

	public GameObject senderFrameGO;
	public UITexture senderTexture;
	/// <summary>
	/// Shown on the instant-claim price label and sent as claimfeather.
	/// </summary>
	private static readonly int instantClaimPrice = 1;
    private static readonly int giftTexturesCount = 5;
    private static readonly string GIFT_TYPE_BIRD = "bird";
	private static readonly string GIFT_TYPE_CLUB_GIFT = "club_gift";  

	void Start () {
	}	
	
	public void InitGiftItem(GiftData giftData, int i) {
        // Set here and not in Start, so InitGiftItem must run before any other method that uses
        // gameScene.
        gameScene = GameScene.instance;
        curGiftData = giftData;

        sentYouAGift.text = StringsConstants.SENT_YOU_A_GIFT;
        nameLbl.color = (nameColor);
        nameLbl.text =curGiftData.SenderName;
        // A sender picture is loaded only when the sender is in the friends list. The Facebook URL
        // is used when one is known for a non-empty fbId; otherwise the game avatar is used.
        FriendData friendData = DataManager.GetInstanse().userData.getFriendById(giftData.SenderId);
        if(friendData != null)
        {
            if (FacebookManager.GetInstance().friendsPictureURL.ContainsKey(friendData.fbId) && friendData.fbId != string.Empty)
            {
                StartCoroutine("LoadImage", FacebookManager.GetInstance().friendsPictureURL[friendData.fbId]);
            }
            else
            {
                LoadFriendAvatar(friendData);
                
            }
        }
		if (!curGiftData.Message.Equals(string.Empty)) {
			messageBtn.gameObject.SetActive (true);
		}

		// Buttons states depending on time to server request, expired gifts and wait time
		if (curGiftData.ExpireTime == 0) {
			ExpireView ();
		} else if (curGiftData.ClaimTime == 0) {
			ClaimView ();
		} else {
			InstantClaimView ();

			WaitView ();
			// The timer is registered with the scene and calls WaitView when it completes;
			// WaitView switches to ClaimView, which disposes the timer, once ClaimTime reads 0.
			timer = new Timer(1, true, true);
			timer.completeTimerHandler += WaitView;
            gameScene.AddUpdateable(timer);
        }
			// Both buttons are cleared before one handler is added, so setting up the item again
			// doesn't stack handlers. Both go to InitInstantClaim, which sends the current
			// claimfeather.
			instantClaimBtn.onClick.Clear();
			EventDelegate.Add(instantClaimBtn.onClick, new EventDelegate.Callback(() => {InitInstantClaim(0);}));
			claimBtn.onClick.Clear();
			EventDelegate.Add(claimBtn.onClick, new EventDelegate.Callback(() => {InitInstantClaim(0);}));			
	}

	public void ShowSenderFrameGO() {
		senderFrameGO.SetActive (true);
	}

	public void HideSenderFrameGO() {
		senderFrameGO.SetActive (false);
	}

	IEnumerator LoadImage(string url) {		
		WWW www = new WWW(url);		
		yield return www;
		senderTexture.mainTexture = www.texture;
	}

    private void LoadFriendAvatar(FriendData friendData)
    {
		string cageID = friendData.Avatar;
        AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("avatar", cageID),
                                             Util.getLoadPathByType("avatar"),
                                             new AssetManager.DownloadCompleted(ImgDownloadComplete));
	}

	public void ImgDownloadComplete(string path) {
		if (senderTexture == null) {
			return;
		}
		Material mat = new Material(Shader.Find("Unlit/Transparent Masked"));
		mat.SetTexture ("_MainTex", DataLoader.getInstance().textures[path]);
		mat.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
		senderTexture.material = mat;
	}

	public void ExpireView() {
		instantClaimBtn.gameObject.SetActive(false);
		claimInLbl.gameObject.SetActive(false);
		timeLbl.gameObject.SetActive(false);
		instantClaimBtn.gameObject.SetActive(false);
		expireLbl.gameObject.SetActive(true);
		// The timer labels are hidden, so fromLbl is moved to the item's own vertical position.
		fromLbl.transform.position = new Vector2(fromLbl.transform.position.x, transform.position.y);
		claimBtn.gameObject.SetActive(false);
	}

	public void ClaimView() {
		instantClaimBtn.gameObject.SetActive(true);
		claimInLbl.gameObject.SetActive(false);
		timeLbl.gameObject.SetActive(false);
		instantClaimBtn.gameObject.SetActive(false);
		fromLbl.transform.position = new Vector2(fromLbl.transform.position.x, transform.position.y);
		// A regular claim is free, and the countdown timer is no longer needed, so it is disposed.
		claimfeather = 0;
        if (timer != null)
        {
            timer.Dispose(gameScene);
        }
		claimBtn.gameObject.SetActive(true);
	}

	public void InstantClaimView() {
		claimBtn.gameObject.SetActive(true);
		claimfeather = instantClaimPrice;
		instantClaimLabelFree.gameObject.SetActive(false);
		instantClaimLabel.gameObject.SetActive(true);
		instantClaimPriceLabel.text = "" + instantClaimPrice;

		instantClaimBtn.normalSprite = "present_speedup_blue";
		instantClaimBtn.pressedSprite = "present_speedup_pressed_blue";
	}

	/// <summary>
	/// Returns early while the gift dialog is closed, so the label is not updated then. Example:
	/// 3725 seconds gives hours 1, then 125 left gives mins 2 and secs 5, shown as "1h 2m 5s"; 65
	/// seconds shows "1m 5s".
	/// </summary>
	public void WaitView() {
        if (!gameScene.giftDialogScript.IsOpen)
        {
            return;
        }
		int seconds = curGiftData.ClaimTime;
		if (seconds == 0) {
			ClaimView ();
			return;
		}
		int hours = seconds / 3600;
		seconds = seconds - (hours * 3600);
		int mins = seconds / 60;
		seconds = seconds - (mins * 60);
		int secs = seconds;
		string hms = hours + "h " + mins + "m " + secs + "s";
		if (hours == 0) {
			hms = mins + "m " + secs + "s";
			if (mins == 0) {
				hms = secs + "s";
				if (secs == 0) {
					hms = string.Empty;
				}
			}
		}
		timeLbl.text = hms;
	}

	public void ShowMessage() {
		DialogManager.GetInstance().ShowOkDialog(string.Format(StringsConstants.giftMessage, curGiftData.SenderName), curGiftData.Message, 
		                                         "Close",  
		                                         new EventDelegate.Callback(DialogManager.GetInstance().HideAlertDialog), null );
	}

	/// <summary>
	/// Coin gifts have no instant-claim button.
	/// </summary>
	public void InitGiftGromClubView() {
		if (curGiftData.Type.Equals("coin")) {
			instantClaimBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The loading screen shown here is hidden by GiftClaim. The request sends the gift id together
	/// with claimfeather.
	/// </summary>
	public void InitInstantClaim(int instantGrowFeather) {
        DialogManager.GetInstance().HideFriendsDialog();
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();

        requestObject.onSuccess += ClaimSuccess;
        HttpClientManager.getInstance().OpenGift(curGiftData.Id.ToString(), claimfeather, requestObject);
	}

    /// <summary>
    /// The response must carry "resources" and "parrot". Once DownloadBirdResources finishes, the
    /// loading screen is hidden and the claim dialog opens with a sell option. Exceptions raised
    /// while the download call runs are only logged.
    /// </summary>
    public void GetGiftSuccess(System.Object jsonObject)
    {
        gameScene.RunOnMainThread(() =>
        {
            IDictionary response = ((IDictionary)jsonObject);

            try
            {
                DataLoader.getInstance().DownloadBirdResources((IDictionary)response["resources"], () =>
                {
                    OptimalData optimalData = new OptimalData((IDictionary)response["parrot"]);
                    DialogManager.GetInstance().HideLoadingScreen();
                    DialogManager.GetInstance().ShowGiftClaimDialog(optimalData, null, StringsConstants.NO_SPACE_CAGE_AND_INVENTORY,
                        new EventDelegate.Callback(() => { SellGift(optimalData); }),
                        new EventDelegate.Callback(() => { DialogManager.GetInstance().HideGiftClaimDialog(); }), null);
                });
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        });
    }

    /// <summary>
    /// Sends the gift id and claimEarly. When the status is "ok", the gift is removed, the dialog
    /// closed and sellPriceCoins added. Any other status only hides the loading screen and leaves
    /// the dialog open.
    /// </summary>
    public void SellGift(OptimalData curData)
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += (object jsonObject) => 
        {
            gameScene.RunOnMainThread(() =>
            {
                IDictionary response = (IDictionary)jsonObject;
                if (!response["status"].ToString().Equals("ok"))
                {
                    DialogManager.GetInstance().HideLoadingScreen();
                    return;
                }
                gameScene.giftDialogScript.RemoveGift(curGiftData);
                DialogManager.GetInstance().HideGiftClaimDialog();
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_COIN, curData.sellPriceCoins);
                DialogManager.GetInstance().HideLoadingScreen();
            });
        };
        HttpClientManager.getInstance().SellGift(curGiftData.Id.ToString(), claimEarly, requestObject);
    }

	public void ClaimSuccess(System.Object jsonObject) {		
		gameScene.RunOnMainThread(() => {			
			GiftClaim(jsonObject);
		});		
	}

    public void AddItem() {
        gameScene.AddItem(itemData);
    }
    public void AddBird()
    {
        gameScene.AddBirdByData(birdData, false);
    }
	
	public void GiftClaim(System.Object jsonObject) {	
		IDictionary jsonData = ((IDictionary)jsonObject);
		DialogManager.GetInstance().HideLoadingScreen();
        // Reward
        RewardManager.GetInstance().GiveTrueReward(curGiftData.rewardList);
        gameScene.giftDialogScript.RemoveGift(curGiftData);
        DataManager.GetInstanse().userData.giftsList.Remove(curGiftData);
	}

    public void RemoveGiftItem(GiftItem giftItem)
    {
        // Destroys the row, then repositions the grid and resets the scroll view so the remaining
        // rows close the gap.
        NGUITools.Destroy(giftItem.gameObject);
        RepositionGrid();
        ResetGridPosition();
    }

    public void ResetGridPosition()
    {
        gameScene.friendsDialogScript.giftPanelScript.giftDragablePanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public void RepositionGrid()
    {
        UIGrid grid = gameScene.friendsDialogScript.giftPanelScript.gridView.GetComponent<UIGrid>();
        // If the grid view has no UIGrid, the reposition is skipped.
        if (grid != null)
        {
            grid.Reposition();
        }
    }

	public void Link() {        
		DialogManager.GetInstance().HideGiftDialog();	
		DialogManager.GetInstance().ShowFriendsDialog(false, curGiftData.SenderName);
	}

	public void RemoveItem()
    {
        // The timer is disposed before the object is destroyed, so the scene stops calling
        // WaitView on a destroyed item.
        if (timer != null)
        {
            timer.Dispose(gameScene);
        }
        NGUITools.Destroy(this.gameObject);
    }
}
