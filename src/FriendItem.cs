/*
 * Drives one row of the friends and community lists. InitFriendItem stores the FriendData, loads
 * the avatar, fills every label and shows the friend view, while ShowRequestsView swaps in the
 * waiting, accept or invite container for the state FriendsManager reports. Button handlers send
 * requests through FriendsManager or HttpClientManager, and the success callbacks push their UI
 * work through GameScene.RunOnMainThread before updating the friends tab, goals and loading
 * screen. Visits are kept in PreferenceManager as "day-hour" strings that SetVisitedDate reads
 * back, and removals are limited by a count and a timestamp kept there. InitFriendItem must run
 * before any handler, because each of them reads friendData.
 */
using UnityEngine;
using System.Collections;
using data;
using System;
using manager;
using util;
using loader;
using System.Collections.Generic;

public class FriendItem : MonoBehaviour {

    // Gift button
    public UISprite giftIcon;

	// Gift label
	public UILabel btnText;

	/// <summary>
	/// Set in Start, so ShowFriendClub, AddUserSuccess, VisitUser and the other methods that use
	/// this field need Start to have run first; several methods read GameScene.instance directly
	/// instead.
	/// </summary>
	private GameScene gameScene;	
	public GameObject waitingContainer;
	public GameObject friendsContainer;	
	public GameObject inviteContainer;
	public GameObject acceptContainer;
	public GameObject mainContainer;
	public GameObject inviteFriendContainer;
	public GameObject FindInCommunityContainer;
	public UILabel findInCommunityLabel;
	public UIButton findInCommunityBtn;
	public UIButton fbInviteButton;
	public UILabel fbInviteConnectLabel;
	public UILabel fbInviteGetFreeLabel;
	public UILabel fbGemCountLabel;
	public UILabel hasSentYouRequestLbl;
	public UILabel acceptLbl;
	public UIButton acceptBtn;
	public UILabel youHaveSentFriendRequestLbl;
	public UILabel waitingForResponseLbl;
	public UIButton inviteBtn;
	public UIButton sendGiftBtn;
	public UILabel sendGiftLabel;
	public UILabel inviteLabel;
    public GameObject visitedFlag;
	public UISprite background;
	public GameObject removeBtn;
	public UIButton visitBtnNew;
	public UISprite btnSprite;	
	public UISprite fbFrame;
	public UITexture friendPic;
	public UILabel userName;
	public UILabel level;
	public UILabel levelVal;
	public UILabel index;
	public UISprite indexBg;
	public UISprite clubIcon;
	public UILabel clubName;
	public GameObject clubInfo;
	private FriendData friendData;
	/// <summary>
	/// Static, so every FriendItem shares it: ResetCurrentPanel hides whichever panel it holds,
	/// which lets a click on one row close a panel opened from another row.
	/// </summary>
	private static GameObject currentPanel;
	public UILabel visitLabel;
	public UILabel removeLabel;
	public UILabel visited;
	public UILabel lastVisitLabel;
	/// <summary>
	/// Widths for the userName label: the long one when nothing sits beside the name, the short one
	/// when the friend buttons or the invite container take room next to it.
	/// </summary>
	private int labelLongWidth = 170;
	private int labelShortWidth = 139;

	private void Start()
    {
		gameScene = GameScene.instance;
	}

    /// <summary>
    /// The button looks green only when gifts are enabled in config and GiftGameObject's limit
    /// check passes for this friend's numeric id. Otherwise it is greyed out. friendData.Id must
    /// parse as an int, or int.Parse throws.
    /// </summary>
    public void InitGiftButtonState()
    {
        if (DataManager.GetInstanse().userData.configData.enableGifts &&  GiftGameObject.instance.CheckGiftLimit(int.Parse(friendData.Id)))
        {
            EnableGiftButton();
        }
        else
        {
            DisableGiftButton();
        }
    }

    /// <summary>
    /// Changes only the sprites and sets half alpha on the label and icon; this method does not
    /// touch the button's click handlers.
    /// </summary>
    public void DisableGiftButton()
    {
        sendGiftBtn.normalSprite = "btn_disabled";
        sendGiftBtn.pressedSprite = "btn_disabled";
        sendGiftLabel.alpha = 0.5f;
        giftIcon.alpha = 0.5f;
    }
    public void EnableGiftButton()
    {
        sendGiftBtn.normalSprite = "btn_green";
        sendGiftBtn.pressedSprite = "btn_green";
        sendGiftLabel.alpha = 1f;
        giftIcon.alpha = 1f;
    }

	void OnLongTouch(){		
	}

	/// <summary>
	/// Sends the gift first, then runs the same config and limit check as InitGiftButtonState
	/// again, and greys the button out when that check holds.
	/// </summary>
	public void SendGift() {
        GiftGameObject.instance.SendGiftToFriend(int.Parse(friendData.Id));

        if (DataManager.GetInstanse().userData.configData.enableGifts && GiftGameObject.instance.CheckGiftLimit(int.Parse(friendData.Id)))
        {
            DisableGiftButton();
        }
    }

	public void Visit() {
	}
	
	public void ShowFindInCommunityContainer(){
		// The main and invite containers are hidden first, so only the community prompt is left on
		// the row.
		HideMainContainer();
        HideInviteFriendContainer();
        FindInCommunityContainer.SetActive(true);
	}

    public void HideFindInCommunityContainer()
    {
        FindInCommunityContainer.SetActive(false);
    }

	public void AddFriendBtn(){
		GameScene.instance.friendsDialogScript.CommunityTabSelected(null);		
	}

    public void FBLogIn()
    {
        FacebookManager manager = FacebookManager.GetInstance();
        manager.FacebookLogin();
    }
	
	public void InitFriendItem(FriendData friendData, int index) {
        HideFindInCommunityContainer();
        HideInviteFriendContainer();

        // Stored before the avatar is loaded, because LoadFriendAvatar and InitClub read this
        // field and not the parameter.
        this.friendData = friendData;		
		SetFacebookFrameView(friendData);
		// "fb" avatars load ThumbUrl through the LoadImage coroutine, which is started by name, so
		// the string must match the method. With no URL, the shared FriendData's avatar is
		// rewritten to "1" and the regular avatar download is used.
		if (friendData.Avatar.Equals("fb")){
			if (friendData.ThumbUrl != null){
				StartCoroutine("LoadImage", friendData.ThumbUrl);				
			} else {
				friendData.Avatar = "1";
				LoadFriendAvatar();	
			}			
		} else {					
			LoadFriendAvatar();						
		}		 		
		// The local player's own row shows the YOU string and a blank button label.
		if (friendData.Id.Equals(DataManager.GetInstanse().userData.id)) {
			userName.text = StringsConstants.YOU;			
			btnText.text = string.Empty;
		} else {
			userName.text = friendData.FirstName;
		}		
		ShowFriendView();		
		// index is zero-based, so in friends mode row 0 shows "1". Other modes hide the rank badge
		// and try to show club info instead.
		if (GameScene.instance.friendsDialogScript.CurrentMode == FriendsDialog.FriendMode.friends) {
			this.index.text = (index + 1).ToString();
			indexBg.gameObject.SetActive(true);
		} else {
			this.index.text = string.Empty;
			indexBg.gameObject.SetActive(false);
			InitClub();
		}
		level.text = StringsConstants.FRIEND_LEVEL_ORIG;
		levelVal.text = friendData.Level.ToString();		
		youHaveSentFriendRequestLbl.text = StringsConstants.YOU_HAVE_SENT_FRIEND_REQUEST;
		waitingForResponseLbl.text = StringsConstants.WAITING_FOR_RESPONSE;
		inviteLabel.text = StringsConstants.INVITE;
		sendGiftLabel.text = StringsConstants.GIFT;		
		hasSentYouRequestLbl.text = StringsConstants.HAS_SENT_YOU_FRIEND_REQUEST;
		acceptLbl.text = StringsConstants.ACCEPT;		
		fbInviteConnectLabel.text = StringsConstants.CONNECT;
		fbInviteGetFreeLabel.text = StringsConstants.GET_FREE;
		findInCommunityLabel.text = StringsConstants.FIND_IN_COMMUNITY;
		// The click listener is added only to other players' rows in friends mode; it closes
		// whatever panel currentPanel holds.
		if (!friendData.Id.Equals(DataManager.GetInstanse().userData.id) && 
			GameScene.instance.friendsDialogScript.CurrentMode == FriendsDialog.FriendMode.friends) {
			EventDelegate.Add(GetComponent<UIButton>().onClick, new EventDelegate.Callback(InitMemberItemListener));  
		}
		visitLabel.text = StringsConstants.VISIT;
		removeLabel.text = StringsConstants.REMOVE;
		visited.text = StringsConstants.VISITED;
        InitGiftButtonState();
    }

	public void SetFacebookFrameView(FriendData friendData){		
		// The Facebook frame is shown only when fbId is not empty.
		if (friendData.fbId.Equals(string.Empty)){
			fbFrame.gameObject.SetActive(false);
		} else {
			fbFrame.gameObject.SetActive(true);
		}
	}

    public void ShowMainContainer()
    {
        mainContainer.SetActive(true);
    }

    public void HideMainContainer()
    {
        mainContainer.SetActive(false);
    }

    /// <summary>
    /// Narrows the name label because the invite container takes space beside it;
    /// HideInviteFriendContainer restores the long width.
    /// </summary>
    public void ShowInviteFriendContainer()
    {
        HideMainContainer();
        HideFindInCommunityContainer();        
        inviteFriendContainer.SetActive(true);
        userName.GetComponent<UILabel>().width = labelShortWidth;
    }

    public void HideInviteFriendContainer()
    {
        inviteFriendContainer.SetActive(false);
        userName.GetComponent<UILabel>().width = labelLongWidth;
    }

	/// <summary>
	/// Runs as a coroutine: the yield suspends until the WWW request finishes, and then the
	/// downloaded texture replaces the picture.
	/// </summary>
	IEnumerator LoadImage(string url) {		
		WWW www = new WWW(url);
		yield return www;
		friendPic.mainTexture = www.texture;
	}

	private void LoadFriendAvatar() {	
		string cageID = friendData.Avatar;
		// AssetManager downloads into the avatar path and then calls ImgDownloadComplete with the
		// key under which DataLoader caches the texture.
		AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("avatar", cageID), 
                                             Util.getLoadPathByType("avatar"), 
                                             new AssetManager.DownloadCompleted(ImgDownloadComplete));
	}
	
	public void ImgDownloadComplete(string path) {
		// Unity's null check is also true for a destroyed component, so a row destroyed before the
		// download ends is skipped.
		if (friendPic == null) {
			return;
		}
		// The masked shader takes the cached avatar as its main texture and the "avatarMask"
		// resource as its mask, so the avatar is cut to the mask's shape.
		Material mat = new Material(Shader.Find("Unlit/Transparent Masked"));
		mat.SetTexture("_MainTex", DataLoader.getInstance().textures[path]);
		mat.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
		friendPic.material = mat;		
	}

	public void InitClub() {	
		// Club info is shown only when both the icon and the name are present; otherwise clubInfo
		// keeps whatever active state it already had.
		if (friendData.ClubIcon != null && friendData.ClubName != null) {
			clubInfo.SetActive(true);
			clubIcon.spriteName = friendData.ClubIcon;
			clubName.text = friendData.ClubName;
		}
	}
	
	public void ShowFriendClub() {		
		DialogManager.GetInstance().HideFriendsDialog();
		gameScene.initClanDialog(friendData.ClubName);		
	}

	public void InitMemberItemListener() {
		ResetCurrentPanel();
	}

	public static void ResetCurrentPanel() {		
		if (currentPanel != null) {
			currentPanel.SetActive(false);
		}		
	}

    /// <summary>
    /// Hides all four state containers and resets the name to the long width, so each show method
    /// starts from an empty row.
    /// </summary>
    private void clearView() {
		friendsContainer.SetActive(false);
        userName.GetComponent<UILabel>().width = labelLongWidth;
        inviteContainer.SetActive(false);
		waitingContainer.SetActive(false);
		acceptContainer.SetActive(false);
    }

	public void ShowFriendView() {
		clearView();
		friendsContainer.SetActive(true);
        // The friend view has buttons beside the name, so it needs the short width.
        userName.GetComponent<UILabel>().width = labelShortWidth;
        InitVisitBtn();
	}

    public void ShowRequestsView()
    {
        clearView();
        // Any state other than these three leaves every state container hidden after clearView.
        int state = FriendsManager.GetInstance().CheckFriendState(friendData);
        if (state == FriendsManager.STATE_REQUESTED)
        {
            showWaitingView();
        }
        else if (state == FriendsManager.STATE_CAN_ACCEPT)
        {
            showAcceptView();
        }
        else if (state == FriendsManager.STATE_CAN_INVITE)
        {
            showInviteView();
        }
    }

    private void showInviteView()
    {
        clearView();
        inviteContainer.SetActive(true);
        // The handlers are cleared before one is added, so calling this view again still leaves a
        // single SendFriendRequest handler.
        inviteBtn.onClick.Clear();
        EventDelegate.Add(inviteBtn.onClick, new EventDelegate.Callback(SendFriendRequest));
    }

    private void SendFriendRequest()
    {
        data.FriendRequestData friendRequestData = new FriendRequestData(friendData);
        // Hidden at once so the invite button can't be pressed again while the request is pending;
        // CheckAndShowView then picks the next view.
        inviteContainer.SetActive(false);
        FriendsManager.GetInstance().SendFriendrequest(friendRequestData, new FriendsManager.OnLoadComplete(CheckAndShowView));
    }

	private void CheckAndShowView() {
		// If the friend is now in the friends list, the friend view is shown; otherwise the
		// request state is read again and the matching container is shown.
		if (DataManager.GetInstanse().userData.friendsDataList.Contains(friendData)) {
			ShowFriendView();
		} else {
			ShowRequestsView();
		}

	}

    private void showWaitingView()
    {
        clearView();
        waitingContainer.SetActive(true);
    }

    private void showAcceptView()
    {
        clearView();
        acceptContainer.SetActive(true);
        acceptBtn.onClick.Clear();
        EventDelegate.Add(acceptBtn.onClick, new EventDelegate.Callback(AcceptFriendRequest));          
    }

    private void AcceptFriendRequest()
    {
        // Count - 1 leaves one entry out of the limit check. With friendsLimit 50, a list of 51
        // gives 50 >= 50 and shows the toast, while a list of 50 gives 49 and the accept goes
        // ahead.
        if (DataManager.GetInstanse().userData.friendsDataList.Count - 1 >= DataManager.GetInstanse().userData.configData.friendsLimit )
        {
            Util.ShowToastMassage(StringsConstants.friendsLimit, Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            // Accepts only if FriendsManager still holds a request for this id; if it returns
            // null, nothing happens. On success the row switches to the friend view.
            FriendRequestData friendRequestData = FriendsManager.GetInstance().GetRequestDataByFriendId(friendData.Id);
            if (friendRequestData != null)
            {				    
                FriendsManager.GetInstance().AcceptFriendrequest(friendRequestData, new FriendsManager.OnLoadComplete(ShowFriendView));
            }
        }
    }
	
	public void InitVisitBtn() {
		visitBtnNew.gameObject.SetActive(true);
        EventDelegate.Add(visitBtnNew.onClick, new EventDelegate.Callback(VisitUser));            
	}
	
	public void AddUser() {
        // Uses the same Count - 1 limit check as AcceptFriendRequest.
        if (DataManager.GetInstanse().userData.friendsDataList.Count - 1 >= DataManager.GetInstanse().userData.configData.friendsLimit)
        {
	        Util.ShowToastMassage(string.Format(StringsConstants.friendsLimit), Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            // The loading screen stays up until SetFriendItem hides it.
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += AddUserSuccess;
            HttpClientManager.getInstance().AddNeighbor(friendData.Id, requestObject);
        }
	}

	public void AddUserSuccess(System.Object jsonObject) {		
		// Server callback: the UI changes go through RunOnMainThread because Unity objects must be
		// touched from the main thread.
		gameScene.RunOnMainThread(() => {
			SetFriendItem(jsonObject);			
		});				
	}
	
	public void SetFriendItem(System.Object jsonObject) {	
        IDictionary jsonData = ((IDictionary)jsonObject);
		// The response must hold a "neighbor" dictionary. friendData is replaced by a copy built
		// from it, so later handlers use the server's data.
		IDictionary neighbor = ((IDictionary)jsonData["neighbor"]);
		friendData = new FriendData(neighbor);
		gameScene.friendsDialogScript.friendsTabScript.AddFriend(friendData);
		// The friend-count goal is checked only after the friend has been added to the friends
		// tab.
		GoalManager.getInstance().HandleGoal(GoalData.TYPE_HAVE_X_FRIEND, 0, 0);
		InitVisitBtn();
		DialogManager.GetInstance().HideLoadingScreen();
		gameScene.friendsDialogScript.communityTabScript.EnableTouches();
	}
	
	public void ShowBtnRemove() {
		removeBtn.SetActive(true);	
	}
	
	public void HideBtnRemove() {
		removeBtn.SetActive(false);		
	}
	
	public void Visited() {		
		visitedFlag.SetActive(true);
	}
	
	public void InviteToClub() {
		DialogManager.GetInstance().ShowAlertDialog(
			null, string.Format(StringsConstants.SURE_TO_INVITE, friendData.FirstName)
			, StringsConstants.ok, StringsConstants.cancel, false, new EventDelegate.Callback(InitInvite), new EventDelegate.Callback(Cancel));
	}
	
	public void InitInvite() {
		MessageLogManager.GetInstance().SendInviteToCLubMessage(friendData.Id);
	}

	/// <summary>
	/// Stored value is "day-hour" as written by VisitUser; the friend counts as visited when
	/// fewer than 12 hours have passed since that day and hour, otherwise the entry is cleared.
	/// </summary>
	public void SetVisitedDate() {
		string nextVisitTimeS = PreferenceManager.getInstance().GetVisitedFriend(friendData.Id);
		if (!nextVisitTimeS.Equals(string.Empty)) {
			int lastVisitDay = 0;
			int lastVisitHour = 0;
			int hoursForNextVisit = 12;
			string[] dd = nextVisitTimeS.Split("-"[0]);
			if (dd.Length != 0){
				if (!dd[0].Equals(string.Empty)) {
					lastVisitDay = int.Parse(dd[0]);
					lastVisitHour = int.Parse(dd[1]);
				}
			}
			// Today.DayOfYear matches the DayOfYear that VisitUser stores.
			int todayDay = DateTime.Today.DayOfYear;
			int todayHour = DateTime.Now.Hour;
			// Example: stored "40-20", with today being day 41 at hour 5, gives (41-40)*24+5-20 =
			// 9, so the friend counts as visited; at hour 9 the same day the result is 13 and the
			// entry is cleared. A negative result, such as day 1 against a stored day 365, also
			// clears the entry.
			int hoursSinceVisit = (todayDay - lastVisitDay) * 24 + todayHour - lastVisitHour;
			if (hoursSinceVisit >= 0 && hoursSinceVisit < hoursForNextVisit){
				friendData.VisitedFlag = true;
			} else {
				PreferenceManager.getInstance().SetVisitedFriend(friendData.Id, string.Empty);
				friendData.VisitedFlag = false;
			}						
		} else {
			friendData.VisitedFlag = false;
		}
		if (friendData.VisitedFlag) Visited(); else NotVisited();
	}
	
	public void NotVisited() {
		visitedFlag.SetActive(false);		
	}

	/// <summary>
	/// Returns true while the removed count is under removeFriendLimit. At the limit it returns
	/// false, and once serverTime minus the stored last removal exceeds removeFriendDelay, it
	/// resets both values but still returns false for this call, so only the next call passes.
	/// Example: delay 3600, last removal 1000, now 5000 gives 4000 &gt; 3600, so both values are
	/// reset.
	/// </summary>
	public bool CheckCanRemvoe() {		
		long serverTime = DataManager.GetInstanse().userData.serverTime;
		long maxTime = DataManager.GetInstanse().userData.configData.removeFriendDelay;
		int countRemovedFriends = PreferenceManager.getInstance().GetRemovedFriendsCount();
		long lasttimeRemovedFriend = PreferenceManager.getInstance().GetLastRemovedTime();
		if (countRemovedFriends < DataManager.GetInstanse().userData.configData.removeFriendLimit) {
			return true;
		} else {
			if (lasttimeRemovedFriend > 0 && (serverTime - lasttimeRemovedFriend) > maxTime){
				PreferenceManager.getInstance().SetRemovedFriendsCount(0);
				PreferenceManager.getInstance().SetLastRemovedTime(0);
			}
			return false;
		}		
	}

	public void RemoveUser() {
		// When removal is blocked, no dialog or message is shown.
		if (CheckCanRemvoe()) {
			DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.removeFriend, friendData.FirstName)
				, StringsConstants.ok, StringsConstants.cancel, false, new EventDelegate.Callback(InitRemoveUser), new EventDelegate.Callback(Cancel));
		}
	}
	
	public void InitRemoveUser() {
		// The confirm alert is closed before the loading screen opens; DeleteFriendItem, reached
		// through RemoveUserSuccess, hides the loading screen.
		DialogManager.GetInstance().HideAlertDialog();
		DialogManager.GetInstance().ShowLoadingScreen();			
		HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
		requestObject.onSuccess += RemoveUserSuccess;
		HttpClientManager.getInstance().RemoveNeighbor(friendData.Id, requestObject);
	}

	public void Cancel() {
		DialogManager.GetInstance().HideAlertDialog();
	}
	
	public void RemoveUserSuccess(System.Object jsonObject) {
		gameScene.RunOnMainThread(() => {						
			DeleteFriendItem(jsonObject);
		});				
	}
	
	public void DeleteFriendItem(System.Object jsonObject) {
		gameScene.friendsDialogScript.friendsTabScript.DeleteFriend(friendData);
		AnalyticsManager.instance.LogEventAboutFriend(AnalyticsManager.EVENT_REMOVE_FRIEND, friendData.Id, 1);
		// The counter goes up once per removal. When it equals the limit exactly, serverTime is
		// stored as the start of the delay that CheckCanRemvoe measures.
		PreferenceManager.getInstance().SetRemovedFriendsCount(PreferenceManager.getInstance().GetRemovedFriendsCount() + 1);
		if (PreferenceManager.getInstance().GetRemovedFriendsCount() == DataManager.GetInstanse().userData.configData.removeFriendLimit) {
			PreferenceManager.getInstance().SetLastRemovedTime(DataManager.GetInstanse().userData.serverTime);
		}
		DialogManager.GetInstance().HideLoadingScreen();
	}
		
	/// <summary>
	/// Other players not yet flagged are marked as visited, and the friends tab is told to update.
	/// The preference is written only when empty, so the first visit's day-hour is kept in the
	/// format SetVisitedDate parses.
	/// </summary>
	public void VisitUser(){
		DialogManager.GetInstance().HideFriendsDialog();
		if (!friendData.Id.Equals(DataManager.GetInstanse().userData.id) && (!friendData.VisitedFlag)) {
			friendData.VisitedFlag = true;
			gameScene.friendsDialogScript.friendsTabScript.update = true;
			if (PreferenceManager.getInstance().GetVisitedFriend(friendData.Id) == string.Empty) {
				PreferenceManager.getInstance().SetVisitedFriend(friendData.Id, DateTime.Today.DayOfYear + "-" + DateTime.Now.Hour);
			}
			
		}
		// The player's own row goes home. A friend with no Cages opens with a null cage id;
		// otherwise the first cage's userCageId is used.
		if (friendData.Id.Equals(DataManager.GetInstanse().userData.id)){
			gameScene.HomeBtnPressed();			
		} else if (friendData.Cages == null) {			
			gameScene.setCage(friendData, null);
		} else {	
			gameScene.setCage(friendData, friendData.Cages[0].userCageId);	
		}
	}
	
}
