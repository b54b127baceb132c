/*
 * A tabbed friends window with profile, friends, community, request and gift tabs. Each
 * `…TabSelected` method closes the friend and gift popups, does a one-time setup guarded by its
 * own `…Opened` flag, hides `currentTab`, shows its own tab and makes it current. Some selections
 * clear other tabs' flags so those rebuild on their next visit. `Start` stores the static
 * `instance` and opens the profile tab. `Update` polls pending friend requests every frame to show
 * or hide the request badge.
 */
using System;
using manager;
using util;
using UnityEngine;
using data;

public class FriendsDialog : Dialog
{
    public Camera uiCamera;

    public Color selectedTabColor;
    public Color defaultTabColor;

    public UIToggle friendsToggle;
    public UIToggle communityToggle;
    public UIToggle profileToggle;
    public UIToggle giftToggle;
    public UIToggle requestToggle;

    public ProfileTab profileTabScript;
    public FriendsTab friendsTabScript;
    public CommunityTab communityTabScript;
    public RequestPanelScript requestPanelScript;
    public GiftPanelScript giftPanelScript;

    public UIButton closeBtn;
    public UILabel profTabLabel;
    public UILabel frTabLabel;
    public UILabel comTabLabel;
    public UILabel requestTabLabel;

    UILabel currentLabel;

    /// <summary>
    /// Tab objects taken from their scripts' GameObjects when each tab is first selected.
    /// </summary>
    GameObject profileTab;
    GameObject giftTab;
    public GameObject friendsTab;
    GameObject communityTab;
    public GameObject requestTab;
    /// <summary>
    /// The single active tab. Every selection deactivates it before activating its own tab and then
    /// points it there.
    /// </summary>
    public GameObject currentTab;

    public UISprite blackPixel;
    public UISprite friendToggleBg;
    public UISprite friendToggleCheckedBg;
    public UISprite communityToggleBg;
    public UISprite communityToggleCheckedBg;
    public UISprite requestToggleBg;
    public UISprite requestToggleCheckedBg;

    /// <summary>
    /// A false flag means the next selection of that tab runs the full setup; a true flag means it
    /// only refreshes and switches.
    /// </summary>
    bool friendsTabOpened;
    bool communityTabOpened;
    bool requestTabOpened;
    bool profileTabOpened;
    bool giftTabOpened;

    Color purpleColor = new Color32(189, 140, 191, 255);
    Color coralColor = new Color32(122, 204, 200, 255);
    Color greenColor = new Color32(142, 209, 84, 255);

    /// <summary>
    /// Set on the first-time branch of the profile, gift, request and friends selections, and on
    /// every community selection.
    /// </summary>
    public FriendMode CurrentMode { get; set; }
    public static FriendsDialog instance;

    public UILabel friendsTabText;
    public UILabel communityTabText;
    public UILabel requestTabText;
    public UISprite giftCountContainer;
    public UILabel giftCount;
    public UISprite requestNotification;
    public UILabel requestNotificationSign;
    public override void InitDialogMode()
    {
        // Queue-last mode for this dialog.
        dialogModes.Add(MODE_TYPE_QUEUE_LAST);
    }

    public void ShowRequestNotificationSign()
    {
        requestNotification.gameObject.SetActive(true);
        // Each call plays a punch-scale on the sign; `Update` calls this every frame while any
        // request is pending.
        Util.PunchScaleGO(requestNotificationSign.gameObject);
    }

    public void HideRequestNotificationSign()
    {
        requestNotification.gameObject.SetActive(false);
    }

    public void ShowGiftCountContainer()
    {
        giftCountContainer.gameObject.SetActive(true);
    }

    public void HideGiftCountContainer()
    {
        giftCountContainer.gameObject.SetActive(false);
    }

    void Start()
    {
        gameScene = GameScene.instance;
        EventDelegate.Add(closeBtn.onClick, Hide);
        profileTab = profileTabScript.gameObject;

        instance = this;
        // Selecting the profile tab in `Start` makes it the initial tab and the first
        // `currentTab`.
        ProfileTabSelected();
    }

    void Update()
    {
        // Checks the received-requests list through GameScene's dialog reference and toggles the
        // badge to match.
        if (FriendsManager.GetInstance().receivedRequestsList.Count > 0)
        {
            GameScene.instance.friendsDialogScript.ShowRequestNotificationSign();
        }
        else
        {
            GameScene.instance.friendsDialogScript.HideRequestNotificationSign();
        }
    }

    public override void Show()
    {
        base.Show();
        friendsTabText.text = StringsConstants.FRIENDS;
        communityTabText.text = StringsConstants.COMMUNITY;
        requestTabText.text = StringsConstants.REQUEST;
        requestNotificationSign.text = StringsConstants.EXCLAMATION_SIGN;
        InitGiftsNotification();
    }

    public override void Hide()
    {
        base.Hide();
        // Closing also closes both popups and resets the friends tab's info flags.
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog();
        friendsTabScript.isInfoOpened = false;
        friendsTabScript.isGiftInfoOpened = false;
    }

    public void ResetToggleButtons()
    {
        // `optionCanBeNone` is set before each value is cleared, so the toggle group may end with
        // all toggles off.
        giftToggle.optionCanBeNone = true;
        giftToggle.value = false;

        profileToggle.optionCanBeNone = true;
        profileToggle.value = false;

        friendsToggle.optionCanBeNone = true;
        friendsToggle.value = false;

        requestToggle.optionCanBeNone = true;
        requestToggle.value = false;

        communityToggle.optionCanBeNone = true;
        communityToggle.value = false;
    }

    public void ProfileTabSelected()
    {
        // Only the profile selection clears every toggle first.
        ResetToggleButtons();
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog();
        if (!profileTabOpened)
        {
            profileTabOpened = true;
            profileToggle.value = true;
            // The first time, the profile slot points at the profile tab object, so later
            // profile selections reuse that object.
            profileTab = profileTabScript.gameObject;
            profileTab.SetActive(true);
            // `currentTab` is still null on the first call from `Start`.
            if (currentTab != null)
            {
                currentTab.SetActive(false);
            }
            currentTab = profileTab;
            CurrentMode = FriendMode.profile;
        }
        else
        {
            // Later selections refresh the profile data before switching to it.
            profileTabScript.UpdateProfile();
            profileToggle.value = true;
            currentTab.SetActive(false);
            profileTab.SetActive(true);
            currentTab = profileTab;
        }
    }

    public void GiftTabSelected()
    {
        // The gift list is cleared and rebuilt from the user's gifts on every selection, first or
        // not.
        giftPanelScript.ClearView();
        giftPanelScript.InitGiftDialog(DataManager.GetInstanse().userData.giftsList);
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog();

        if (!giftTabOpened)
        {
            giftTabOpened = true;
            giftToggle.value = true;
            giftTab = giftPanelScript.gameObject;
            giftTab.SetActive(true);
            if (currentTab != null)
            {
                currentTab.SetActive(false);
            }
            currentTab = giftTab;
            CurrentMode = FriendMode.gift;
        }
        else
        {
            // Later visits refresh the gift-count badge and lay the grid out again from its start.
            InitGiftsNotification();
            giftToggle.value = true;
            currentTab.SetActive(false);
            giftTab.SetActive(true);
            currentTab = giftTab;
            giftPanelScript.RepositionGrid();
            giftPanelScript.ResetGridPosition();
        }
    }

    public void RequestTabSelected()
    {
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog();
        // Any visible remove buttons on the friends tab are hidden when leaving for requests.
        if (friendsTabScript.removeBtnsVisible)
        {
            friendsTabScript.HideRemoveBtns();
        }
        if (!requestTabOpened)
        {
            requestTabOpened = true;
            requestToggle.value = true;
            requestTab = requestPanelScript.gameObject;
            requestTab.SetActive(true);
            if (currentTab != null)
            {
                currentTab.SetActive(false);
            }
            currentTab = requestTab;
            CurrentMode = FriendMode.request;
            // The request view is built from the full request list only on the first open, or
            // after the friends tab has cleared the flag.
            requestPanelScript.InitRequestView(FriendsManager.GetInstance().allRequestsList);
        }
        else
        {
            requestToggle.value = true;
            // Clearing this flag makes the community tab rebuild on its next selection.
            communityTabOpened = false;
            currentTab.SetActive(false);
            requestTab.SetActive(true);
            currentTab = requestTab;
        }
    }

    public void FriendTabSelected()
    {
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog();

        if (friendsTabScript.removeBtnsVisible)
        {
            friendsTabScript.HideRemoveBtns();
        }

        if (!friendsTabOpened)
        {
            friendsTabOpened = true;
            friendsToggle.value = true;
            friendsTab = friendsTabScript.gameObject;
            friendsTab.SetActive(true);
            currentLabel = frTabLabel;
            if (currentTab != null)
            {
                currentTab.SetActive(false);
            }
            currentTab = friendsTab;
            CurrentMode = FriendMode.friends;

            /*
             * getting friends updates before showing
            */
            FacebookManager.GetInstance().GetFBFriends();
            // The friends view is built from the friends list stored in the user data.
            friendsTabScript.InitFriendView(DataManager.GetInstanse().userData.friendsDataList);
            friendsTabScript.EnableTouches();
        }
        else
        {
            // Later visits refresh visited friends and the view, and clear the request and
            // community flags so both rebuild on their next selection.
            friendsTabScript.InitVisitedFriends();
            friendsToggle.value = true;
            requestTabOpened = false;
            communityTabOpened = false;
            currentLabel = frTabLabel;
            currentTab.SetActive(false);
            friendsTab.SetActive(true);
            currentTab = friendsTab;
            friendsTabScript.UpdateView();
            friendsTabScript.EnableTouches();
        }
    }

    /// <summary>
    /// `friendName` reaches `InitCommunityView` only when the community tab rebuilds. With the flag
    /// still set, a passed name is ignored and the tab is only shown.
    /// </summary>
    public void CommunityTabSelected(String friendName = null)
    {
        manager.DialogManager.GetInstance().HideFriendPopupDialog();
        manager.DialogManager.GetInstance().HideGiftPopupDialog(); 
        friendsTabScript.isInfoOpened = false;
        friendsTabScript.isGiftInfoOpened = false;
        if (!communityTabOpened)
        {
            communityTabOpened = true;
            communityTab = communityTabScript.gameObject;
            communityTabScript.InitCommunityView(friendName);
        }
        // The current tab is hidden even when it is the community tab itself; it is shown again a
        // few lines down.
        if (currentTab != null)
        {
            currentTab.SetActive(false);
        }


        communityToggle.value = true;
        requestTabOpened = false;
        currentLabel = comTabLabel;
        communityTab.SetActive(true);
        currentTab = communityTab;
        CurrentMode = FriendMode.community;
    }

    void InitGiftsNotification()
    {
        // A count above zero shows the badge with that number; zero hides the badge.
        int giftCountNum = DataManager.GetInstanse().userData.giftsList.Count;
        if (giftCountNum > 0)
        {
            ShowGiftCountContainer();
            giftCount.text = giftCountNum.ToString();
        }
        else
        {
            HideGiftCountContainer();
        }
    }

    /// <summary>
    /// Which tab the dialog is on, as stored in `CurrentMode`.
    /// </summary>
    public enum FriendMode
    {
        profile,
        friends,
        community,
        request,
        gift
    };
}
