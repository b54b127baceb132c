/*
 * Builds and maintains the friends list tab. InitFriendView resolves the grid, stores the friend
 * data list and wires the info, gift-info and remove buttons. UpdateView then rebuilds the item
 * objects only when the friend count has changed or a rebuild is forced through the update flag. A
 * rebuild destroys every grid child, creates one prefab item per friend (or a find-in-community
 * entry when there are none) and fills each item from the friend at the same index, so
 * friendItemList and friendsData stay parallel. Update runs each frame to enforce a cooldown on
 * removing friends, while the gift methods only write label text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using manager;
using data;
using util;

public class FriendsTab : MonoBehaviour {
    public GameObject gridView;
    public GameObject friendItemPrefab;
    public GameObject addFriendPrefab;
    public GameObject addFriendContainer;
    public GameObject giftContainer;
    public UILabel giftCountLimitLabel;
    public UILabel gifttimerLabel;
        
    /// <summary>
    /// Item objects in the same order as friendsData; UpdateFriendItems and ShowRemoveBtns index
    /// both lists with the same i.
    /// </summary>
    private IList<GameObject> friendItemList = new List<GameObject>();
    private GameObject addFriend;
    private GameObject findInCommunity;
    private GameObject infiteFbFriends;
    public UIButton addFriendBtn;
    private AddFriend addFriendScript;
    private UIGrid uiGrid;
    private IList<FriendData> friendsData = new List<FriendData>();
    private FriendItem friendItem;
    private FriendItem findInCommunityScript;
    private FriendItem inviteFbFriends;
    /// <summary>
    /// The item whose data Id equals the current user's id, kept so UserRenamed can change its
    /// label without searching.
    /// </summary>
    private FriendItem userItem;

    public Camera uiCamera;

    /// <summary>
    /// Friend count at the last rebuild; UpdateView compares it with friendsData.Count to skip work
    /// when nothing changed.
    /// </summary>
    private int currentFriedsCount;
    public bool removeBtnsVisible = false;
    /// <summary>
    /// Forces the next UpdateView to rebuild even if the count is unchanged, and lets
    /// ShowRemoveBtns run again while the buttons are already marked visible.
    /// </summary>
    public bool update = false;

    public UIButton removeFriendsBtn;
    public UILabel removeText;
    public UILabel removeFriendBtnText;
    
   
    public GameObject TimerContainer;
    public UILabel feahterCountLabel;
    public UILabel timerLabel;

    public UILabel addFriendLabel;
    public UILabel addFriendBtnLabel;
    public UIButton infoBtn;
    public UIButton giftInfoBtn;
    public bool isInfoOpened = false;
    public bool isGiftInfoOpened = false;

    /// <summary>
    /// Appends items without clearing, so UpdateView clears first. uiGrid must already be set by
    /// InitFriendView, because Reposition is called on it here.
    /// </summary>
    public void CreateFriendItems(int itemsCount) {
        for (int i = 0; i < itemsCount; i++) {
            friendItemList.Add(NGUITools.AddChild(gridView, friendItemPrefab));
        }

        // With no friends, the add-friend prompt is shown and a single prefab item is turned into
        // a find-in-community entry. The remove button is hidden because there is nothing to
        // remove.
        if (itemsCount == 0) {

            addFriendContainer.SetActive(true);

            EventDelegate.Add(addFriendBtn.onClick, AddFriendBtn);

            findInCommunity = NGUITools.AddChild(gridView, friendItemPrefab);
            findInCommunityScript = findInCommunity.GetComponent<FriendItem>();
            findInCommunityScript.ShowFindInCommunityContainer();

            removeFriendsBtn.gameObject.SetActive(false);
        } else {

            addFriendContainer.SetActive(false);

            removeFriendsBtn.gameObject.SetActive(true);
        }

        uiGrid.Reposition();

        HideTimerContainer();

        giftContainer.SetActive(true);

    }

    /// <summary>
    /// When not logged in to Facebook, this appends one more prefab item that shows an invite
    /// entry. When logged in, it hides the invite entry made by an earlier call, if there is one.
    /// The appended item is a grid child, so the next ClearView destroys it too.
    /// </summary>
    public void InitFbConnectView() {

        if (!FB.IsLoggedIn) {

            infiteFbFriends = NGUITools.AddChild(gridView, friendItemPrefab);
            inviteFbFriends = infiteFbFriends.GetComponent<FriendItem>();

            inviteFbFriends.ShowInviteFriendContainer();
        } else 
        {
            if (inviteFbFriends != null) {
                inviteFbFriends.HideInviteFriendContainer();
            }
        }
    }

    public void ShowTimerContainer()
    {
        TimerContainer.SetActive(true);
    }

    public void HideTimerContainer()
    {
        TimerContainer.SetActive(false);
    }

    public void InitFriendView(IList<FriendData> friendDataList) {

		// Must run before UpdateView, since CreateFriendItems repositions this grid.
		uiGrid = gridView.GetComponent<UIGrid>();

        friendsData = friendDataList;

        UpdateView();

        EventDelegate.Add(removeFriendsBtn.onClick, ShowRemoveBtns);
        // The flag flips on every click, so clicks alternate between opening and hiding the popup.
        EventDelegate.Add(infoBtn.onClick, () => {

            if(!isInfoOpened) {
                OpenFriendInfoDialog();
                isInfoOpened = true;
            } else {
                HideFriendInfoDialog();
                isInfoOpened = false;
            }
        });

        EventDelegate.Add(giftInfoBtn.onClick, () => {

            if(!isGiftInfoOpened) {
                OpenGiftInfoDialog();
                isGiftInfoOpened = true;
            } else {
                HideGiftInfoDialog();
                isGiftInfoOpened = false;
            }
        });

        removeFriendBtnText.text = StringsConstants.REMOVE_FRIENDS;
        addFriendLabel.text = StringsConstants.ADD_FRIENDS;
        addFriendBtnLabel.text = StringsConstants.ADD_FRIENDS_BTN_LABEL;
    }

    public void OpenFriendInfoDialog() {

        manager.DialogManager.GetInstance().ShowFriendPopupDialog();
    }

    public void HideFriendInfoDialog() {

        manager.DialogManager.GetInstance().HideFriendPopupDialog();
    }

    public void OpenGiftInfoDialog() {

        manager.DialogManager.GetInstance().ShowGiftPopupDialog();
    }

    public void HideGiftInfoDialog() {

        manager.DialogManager.GetInstance().HideGiftPopupDialog();
    }

    public void UpdateView() {
        // An empty list always forces a rebuild, so the find-in-community entry is recreated even
        // when the count stays at zero.
        if (friendsData.Count == 0)
        {
            update = true;
        }
        
        // Example: a count of 5 at the last rebuild and 5 now, with update false, returns here.
        // After a deletion leaves 4, the counts differ and the view is rebuilt.
        if (currentFriedsCount == friendsData.Count && !update) {
            return;
        }

        currentFriedsCount = friendsData.Count;

        friendItemList.Clear();

        ClearView();

        CreateFriendItems(currentFriedsCount);

        UpdateFriendItems();

        // update is still true at this point, so ShowRemoveBtns passes its guard and puts remove
        // buttons on the freshly created items.
        if (removeBtnsVisible)
        {
            ShowRemoveBtns();
        }

        // Cleared only after the remove buttons are restored; clearing it earlier would make
        // ShowRemoveBtns return without touching the new items.
        update = false;
    }

    /// <summary>
    /// Pairs item i with friendsData[i]. CreateFriendItems made exactly friendsData.Count items, so
    /// the indexes line up. Exceptions are logged with their stack trace and then rethrown.
    /// </summary>
    public void UpdateFriendItems() {
        for (int i = 0; i < friendItemList.Count; i++) {
            friendItem = friendItemList[i].GetComponent<FriendItem>();
            FriendData data = friendsData[i];
            try {
                friendItem.InitFriendItem(data, i);
                friendItem.InitVisitBtn();
                friendItem.SetVisitedDate();
                // The current user can appear in the list; remembering that item lets UserRenamed
                // update it later.
                if (data.Id == DataManager.GetInstanse().userData.id) {
                    userItem = friendItem;
                }
            } catch (Exception ex) {
                Debug.Log(ex.Message);
                Debug.Log(ex.StackTrace);
                throw ex;
            }
        }
    }

    public void InitVisitedFriends() {

        for (int i = 0; i < friendItemList.Count; i++) {
            friendItem = friendItemList[i].GetComponent<FriendItem>();
            friendItem.SetVisitedDate();
        }
    }

    /// <summary>
    /// Does nothing if the user's own entry was not found during the last fill.
    /// </summary>
    public void UserRenamed(string newName) {
        if (userItem == null) {
            return;
        }
        userItem.userName.text = newName;
    }

    public void AddFriendBtn () {

		GameScene.instance.friendsDialogScript.CommunityTabSelected(null);
	}

    /// <summary>
    /// Finds the insert index in a list kept in descending Level order: i moves past each friend
    /// with a higher level and stops at the first with an equal or lower level. Example: levels 9,
    /// 7, 4 and a new friend at level 7 give i = 1. The insert goes into the user data's friends
    /// list and does not itself rebuild the view.
    /// </summary>
    public void AddFriend(FriendData newFriend) {

        int i = 0;

        for (int j = 0; j < friendsData.Count; j++) {
            if (newFriend.Level < friendsData[i].Level)
            {
                i++;
                continue;
            }
            break;
        }

        DataManager.GetInstanse().userData.friendsDataList.Insert(i, newFriend);
    }

    /// <summary>
    /// Setting update makes the view rebuild even when the count check alone would skip it.
    /// </summary>
    public void DeleteFriend(FriendData delFriend) {
        friendsData.Remove(delFriend);
        update = true;
        UpdateView();
    }

    /// <summary>
    /// NGUITools.Destroy detaches the child before destroying it, so childCount falls on each pass
    /// and the loop ends. This removes friend items and any extra entries added by
    /// CreateFriendItems or InitFbConnectView.
    /// </summary>
    public void ClearView() {
        while (gridView.transform.childCount > 0) {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    public void ShowRemoveBtns() {

        // Skipped when the buttons are already shown, unless a rebuild is in progress and the new
        // items need buttons.
        if (removeBtnsVisible && !update) {
            return;
        }

        for (int i = 0; i < friendItemList.Count; i++) {
            // The user's own entry never gets a remove button.
            if (friendsData[i].Id == DataManager.GetInstanse().userData.id) {
                continue;
            }
            friendItemList[i].GetComponent<FriendItem>().ShowBtnRemove();
        }

        removeBtnsVisible = true;

    }

    public void HideRemoveBtns() {

        for (int i = 0; i < friendItemList.Count; i++) {
            friendItemList[i].GetComponent<FriendItem>().HideBtnRemove();
        }

        removeBtnsVisible = false;
    }


    void Start () {

    }

    /// <summary>
    /// Runs each frame, and a last-removed time of zero means no cooldown. Example: last removal at
    /// 1000, server time 1030 and a delay of 60 give 30 &lt; 60, so the remove button is hidden.
    /// The label then shows the 30 remaining, computed as delay - serverTime + lastRemoved = 60 -
    /// 1030 + 1000.
    /// </summary>
    void Update () {

        if (PreferenceManager.getInstance().GetLastRemovedTime() > 0L && DataManager.GetInstanse().userData.serverTime -
            PreferenceManager.getInstance().GetLastRemovedTime() < DataManager.GetInstanse().userData.configData.removeFriendDelay)
        {
            removeFriendsBtn.enabled = false;

            // Called every frame while the cooldown lasts, so remove buttons that were opened
            // earlier disappear too.
            HideRemoveBtns();

            removeText.gameObject.SetActive(true);
            removeFriendsBtn.gameObject.SetActive(false);
          
            removeText.text = string.Format(StringsConstants.AVAILABLE_IN, 
                Util.convertTimeInSecondsToString(DataManager.GetInstanse().userData.configData.removeFriendDelay - DataManager.GetInstanse().userData.serverTime + 
                                                  PreferenceManager.getInstance().GetLastRemovedTime()));

        } else {
            removeFriendsBtn.enabled = true;
            removeText.gameObject.SetActive(false);
            removeFriendsBtn.gameObject.SetActive(true);
        }

    }

    public void EnableTouches() {
    }

    public void ClearGiftTimerLimit() {
        if (gifttimerLabel != null) {
            gifttimerLabel.text = string.Empty;
        }
    }

    public void InitGiftTimerLimit(int remainingTime) {
        if (gifttimerLabel != null) {
            gifttimerLabel.text = StringsConstants.NEXT_IN + Util.convertTimeInSecondsToString(remainingTime);
        }
    }

    /// <summary>
    /// Shown as current over limit; for example, 2 and 5 give "2/5".
    /// </summary>
    public void InitGiftLimitCount(int currentLimitCount, int limitCount) {
        if (giftCountLimitLabel != null) {
            giftCountLimitLabel.text = currentLimitCount + "/" + limitCount;
        }
    }
}
