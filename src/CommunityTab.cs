/*
 * Runs the community list. It fetches random users, or searches by name, over HTTP and then fills
 * a grid with one friend item per returned user. Each request shows the loading screen, and its
 * success callback passes the JSON to RunOnMainThread so that SetItems, which creates NGUI
 * objects, runs on Unity's main thread. SetItems builds the items, marks each as a friend or not
 * by comparing ids with the user's friends list, hides the loading screen and scrolls the panel
 * back to the position saved in Start. Both entry paths clear the item list, the parsed data and
 * the grid children before items are rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using manager;
using System.Collections;
using System;
using data;

public class CommunityTab : MonoBehaviour
{
    public UIInput input;
    public UILabel inputLabel;
    public UIPanel communityPanel;
    private GameScene gameScene;
    public GameObject gridView;
    public GameObject friendItemPrefab;
    private UIGrid uiGrid;
    private FriendItem friendItem;
    private string searchName;
    /// <summary>
    /// Index-aligned with the users array of the latest response.
    /// </summary>
    private IList<GameObject> friendItemList = new List<GameObject>();
    private IList<FriendData> friendsData = new List<FriendData>();
    private IList<FriendData> userFriends = new List<FriendData>();
    private bool isFirstTime = true;
    private Vector3 panelDefaultPosition;
    private Vector2 panelDefaultOffset;

    public UILabel searchLabel;
    
    void Start()
    {
        panelDefaultPosition = communityPanel.gameObject.transform.localPosition;
        panelDefaultOffset = communityPanel.clipOffset;
    }

    public void CreateCommunityItems(int CommunityItemsCount)
    {
        for (int i = 0; i < CommunityItemsCount; i++)
        {
            friendItemList.Add(NGUITools.AddChild(gridView, friendItemPrefab));
        }
    }

    public void InitCommunityView(string friendName = null)
    {
        // The scene and grid are looked up only on the first call.
        if (isFirstTime)
        {
            gameScene = GameScene.instance;
            uiGrid = gridView.GetComponent<UIGrid>();            
            isFirstTime = false;
        }
        // Takes a fresh snapshot on each call, so friend status follows the current user data.
        userFriends = DataManager.GetInstanse().userData.friendsDataList;
        friendItemList.Clear();
        friendsData.Clear();
        ClearView();
        // With no name, the search box is emptied and random users are requested. With a name, the
        // box is filled and the search path is used instead.
        if (friendName == null)
        {
            input.value = string.Empty;
            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += GetUsersSuccess;
            HttpClientManager.getInstance().GetRandomUsers(requestObject);
        }
        else
        {
            input.value = friendName;
            SearchUser();
        }

        this.searchLabel.text = StringsConstants.SEARCH;
        this.inputLabel.text = StringsConstants.SEARCH_FOR_FRIENDS; 
    }

    public void GetUsersSuccess(object jsonObject)
    {
        this.gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
            SetItems(jsonObject);
        }));
    }

    public void SetItems(object jsonObject)
    {
        IDictionary responseObject = (IDictionary)jsonObject;
        // Expects a "users" list in the response. Each entry is a dictionary that FriendData
        // parses.
        IList<System.Object> usersResponce = (List<object>)responseObject["users"];
        // Items are appended to the list that was just cleared, so item i belongs to users[i].
        CreateCommunityItems(usersResponce.Count);
        uiGrid.Reposition();
        for (int i = 0; i < usersResponce.Count; i++)
        {
            friendItem = friendItemList[i].GetComponent<FriendItem>();
            FriendData frData = new FriendData((IDictionary)usersResponce[i]);
            friendsData.Add(frData);
            // A failure is logged and rethrown. That stops the loop and skips the loading-screen
            // hide and the scroll reset below.
            try
            {
                friendItem.InitFriendItem(frData, i);
                if (IsUserFriend(frData))
                {
                    friendItem.ShowFriendView();
                }
                else
                {
                    friendItem.ShowRequestsView();
                }
            }
            catch (Exception exc)
            {
                Debug.Log(exc.Message);
                Debug.Log(exc.StackTrace);
                throw exc;
            }
        }
        DialogManager.GetInstance().HideLoadingScreen();
        EnableTouches();
        // Restores the clip offset and position saved in Start, which returns the scroll view to
        // its start.
        communityPanel.clipOffset = panelDefaultOffset;
        communityPanel.gameObject.transform.localPosition = panelDefaultPosition;
    }

    public void EnableTouches()
    {
    }

    public bool IsUserFriend(FriendData frData)
    {
        // Linear match by Id against the snapshot taken in InitCommunityView.
        for (int i = 0; i < userFriends.Count; i++)
        {
            if (userFriends[i].Id == frData.Id)
            {
                return true;
            }
        }

        return false;
    }

    public void SearchUser()
    {
        // The query is read from the input field at the moment of the call.
        searchName = input.value;
        DialogManager.GetInstance().ShowLoadingScreen();
        HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
        requestObject.onSuccess += SearchingSuccess;
        HttpClientManager.getInstance().SearchNeighborByName(searchName, requestObject);
    }

    public void SearchingSuccess(object jsonObject)
    {
        this.gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
            SearchResult(jsonObject);
        }));
    }

    public void SearchResult(object jsonObject)
    {
        friendItemList.Clear();
        friendsData.Clear();
        ClearView();
        SetItems(jsonObject);
    }

    public void ClearView()
    {
        // Always removes child 0. The loop ends only because each destroy takes the child out of
        // the grid at once, so childCount drops on every pass.
        while (gridView.transform.childCount > 0)
        {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

}
