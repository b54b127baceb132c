/*
 * Tracks the player's pending friend requests in three lists (sent, received and all) and runs
 * send, accept and remove calls against the backend. InitFriendRequestLists fills the lists from
 * server JSON. Each request method shows a loading screen, calls HttpClientManager and handles the
 * reply inside GameScene.RunOnMainThread, where the status string picks the outcome.
 * ChangeAllRequestsList keeps allRequestsList in step with the other two lists. CheckFriendState
 * and GetRequestDataByFriendId read the lists to decide how a user is shown.
 */
using System.Collections.Generic;
using System.Collections;
using data;
using util;
using UnityEngine;

namespace manager
{
    public class FriendsManager
    {
        private static FriendsManager instance;
        /// <summary>
        /// Resolved in GetInstance from a LoadingScene on the main camera, or else from
        /// GameScene.instance; ClearInstance does not reset it.
        /// </summary>
        private static GlobalScene scene;


        /// <summary>
        /// The values returned by CheckFriendState.
        /// </summary>
        public static readonly int STATE_REQUESTED = 1;
        public static readonly int STATE_CAN_ACCEPT = 2;
        public static readonly int STATE_CAN_INVITE = 3;

        /// <summary>
        /// Status strings compared with the backend's "status" field.
        /// </summary>
        private readonly string STATUS_OK = "ok";
        private readonly string STATUS_LIMIT_PASSED = "friends_limit_passed";
        private readonly string STATUS_ADD_FRIEND = "friend_add";
        private readonly string STATUS_FRIEND_REQUEST_REMOVED = "request_removed";

        /// <summary>
        /// Requests whose FromTo equals REQUEST_STATE_TO, i.e. those the player sent.
        /// </summary>
        public IList<FriendRequestData> sentRequestsList;
        /// <summary>
        /// Requests whose FromTo equals REQUEST_STATE_FROM, i.e. those the player received.
        /// </summary>
        public IList<FriendRequestData> receivedRequestsList;

        /// <summary>
        /// Holds every request, including any whose FromTo matches neither state.
        /// </summary>
        public IList<FriendRequestData> allRequestsList;

        /// <summary>
        /// Flags for ChangeAllRequestsList.
        /// </summary>
        private readonly int ADD_FLAG = 1;
        private readonly int REMOVE_FLAG = 0;

        /// <summary>
        /// Refreshed from GameScene.instance at the start of each request method.
        /// </summary>
        private GameScene gameScene;

        private FriendsManager()
        {
            sentRequestsList = new List<FriendRequestData>();
            receivedRequestsList = new List<FriendRequestData>();
            allRequestsList = new List<FriendRequestData>();
        }

        /// <summary>
        /// While scene is still null, each call tries to resolve it again.
        /// </summary>
        public static FriendsManager GetInstance()
        {
            if (instance == null)
            {
                instance = new FriendsManager();
            }
            if (scene == null)
            {
                scene = Camera.main.GetComponent<LoadingScene>();
                if (scene == null)
                {
                    scene = GameScene.instance;
                }
            }
            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        /// <summary>
        /// Appends to the lists without clearing them, so a second call adds the same requests
        /// again.
        /// </summary>
        public void InitFriendRequestLists(IList<object> jsonArray)
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                FriendRequestData data = new FriendRequestData((System.Collections.IDictionary)jsonArray[i]);
                if (data.FromTo.Equals(FriendRequestData.REQUEST_STATE_TO))
                {
                    sentRequestsList.Add(data);
                }
                else if (data.FromTo.Equals(FriendRequestData.REQUEST_STATE_FROM))
                {
                    receivedRequestsList.Add(data);
                }
                allRequestsList.Add(data);
            }
        }

        public delegate void OnLoadComplete();

        /// <summary>
        /// On "ok" the request is stored with its new id. On the limit status a toast shows the
        /// configured limit. On "friend_add" the user becomes a friend at once and no list changes.
        /// onComplete runs after any reply, including unknown statuses.
        /// </summary>
        public void SendFriendrequest(FriendRequestData requestData, OnLoadComplete onComplete)
        {
            gameScene = GameScene.instance;

            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    DialogManager.GetInstance().HideLoadingScreen();

                    var jsonObjectComplete = (System.Collections.IDictionary)jsonObject;

                    if (jsonObjectComplete["status"].ToString().Equals(STATUS_OK))
                    {

                        // Takes the request id from the reply, with null passed as the fallback.
                        requestData.RequestID = util.Util.OptString(jsonObjectComplete, "request_id", null);

                        Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_SENT_FRIEND_REQUEST, Color.white, UtilConstants.TOAST_TIME);

                        sentRequestsList.Add(requestData);

                        // Keeps allRequestsList in step with sentRequestsList.
                        ChangeAllRequestsList(requestData, ADD_FLAG);

                        GoalManager.getInstance().HandleGoal(57);
                        AnalyticsManager.instance.LogEventAboutFriend(AnalyticsManager.EVENT_INVITE_FRIEND, requestData.UserId, 1);
                    }
                    else if (jsonObjectComplete["status"].ToString().Equals(STATUS_LIMIT_PASSED))
                    {
                        int limit = DataManager.GetInstanse().userData.configData.friendsLimit;
                        Util.ShowToastMassage(string.Format(StringsConstants.WARNING_FRIENDS_LIMIT, limit), Color.white, UtilConstants.TOAST_TIME);
                    }
                    else if (jsonObjectComplete["status"].ToString().Equals(STATUS_ADD_FRIEND))
                    {
                        FriendData newFriend = new FriendData(requestData);
                        gameScene.friendsDialogScript.friendsTabScript.AddFriend(newFriend);

                        Util.ShowToastMassage(StringsConstants.SUCCESSSFULLY_ADDED_FRINED_REQUESTED, Color.white, UtilConstants.TOAST_TIME);
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            };
            HttpClientManager.getInstance().SendFriendRequest(requestData.UserId, requestObject);
        }

        /// <summary>
        /// On "ok" the friend is added and the request is dropped from the received and all lists.
        /// On "request_removed" it is only dropped, with a warning. In every case onComplete runs
        /// and the request panel's empty view is refreshed.
        /// </summary>
        public void AcceptFriendrequest(FriendRequestData requestData, OnLoadComplete onComplete)
        {
            gameScene = GameScene.instance;

            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    DialogManager.GetInstance().HideLoadingScreen();

                    var jsonObjectComplete = (System.Collections.IDictionary)jsonObject;

                    if (jsonObjectComplete["status"].ToString().Equals(STATUS_OK))
                    {
                        FriendData newFriend = new FriendData(requestData);
                        gameScene.friendsDialogScript.friendsTabScript.AddFriend(newFriend);

                        receivedRequestsList.Remove(requestData);
                        ChangeAllRequestsList(requestData, REMOVE_FLAG);
                        Util.ShowToastMassage(StringsConstants.SUCCESSFULLY_ACCEPTED_FRIEND_REQUEST, Color.white, UtilConstants.TOAST_TIME);

                        AnalyticsManager.instance.LogEventAboutFriend(AnalyticsManager.EVENT_ADD_FRIEND, requestData.UserId, 1);
                    }
                    else if (jsonObjectComplete["status"].ToString().Equals(STATUS_FRIEND_REQUEST_REMOVED))
                    {
                        receivedRequestsList.Remove(requestData);
                        ChangeAllRequestsList(requestData, REMOVE_FLAG);
                        Util.ShowToastMassage(StringsConstants.WARNING_ACCEPTING_REMOVED_REQUEST, Color.white, UtilConstants.TOAST_TIME);
                    }


                    if (onComplete != null)
                    {
                        onComplete();
                    }

                    gameScene.friendsDialogScript.requestPanelScript.InitEmptyView(FriendsManager.GetInstance().allRequestsList);
                });
            };
            HttpClientManager.getInstance().AcceptFriendRequest(requestData.UserId, requestData.RequestID, requestObject);
        }
        /// <summary>
        /// FromTo picks which list loses the request. Only an "ok" reply changes anything, and
        /// there is no completion callback.
        /// </summary>
        public void RemoveFriendrequest(FriendRequestData friendData, string FromTo)
        {
            gameScene = GameScene.instance;

            DialogManager.GetInstance().ShowLoadingScreen();
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += (jsonObject) =>
            {
                gameScene.RunOnMainThread(() =>
                {
                    DialogManager.GetInstance().HideLoadingScreen();

                    var jsonObjectComplete = (System.Collections.IDictionary)jsonObject;

                    if (jsonObjectComplete["status"].ToString().Equals(STATUS_OK))
                    {
                        if (FromTo.Equals(FriendRequestData.REQUEST_STATE_FROM))
                        {
                            receivedRequestsList.Remove(friendData);
                        }
                        else if (FromTo.Equals(FriendRequestData.REQUEST_STATE_TO))
                        {
                            sentRequestsList.Remove(friendData);
                        }
                        ChangeAllRequestsList(friendData, REMOVE_FLAG);
                        Util.ShowToastMassage(StringsConstants.SUCCESSSFULLY_REMOVED_FRINED_REQUEST, Color.white, UtilConstants.TOAST_TIME);
                        gameScene.friendsDialogScript.requestPanelScript.InitEmptyView(FriendsManager.GetInstance().allRequestsList);
                    }
                });
            };
            HttpClientManager.getInstance().RemoveFriendRequest(friendData.RequestID, requestObject);
        }

        /// <summary>
        /// flag is compared with ADD_FLAG (1) and REMOVE_FLAG (0); any other value does nothing.
        /// Remove drops only the first entry equal to requestData.
        /// </summary>
        public void ChangeAllRequestsList(FriendRequestData requestData, int flag)
        {
            if (flag.Equals(ADD_FLAG))
            {
                allRequestsList.Add(requestData);
            }
            else if (flag.Equals(REMOVE_FLAG))
            {
                allRequestsList.Remove(requestData);
            }
        }

        /// <summary>
        /// allRequestsList is checked first, then sent before received. Example: an id in the sent
        /// list gives 1, one only in the received list gives 2, and one in neither gives 3. An id
        /// that is only in allRequestsList also gives 3.
        /// </summary>
        public int CheckFriendState(FriendData friendData)
        {
            if (checkIfUserIsInList(allRequestsList, friendData.Id))
            {
                if (checkIfUserIsInList(sentRequestsList, friendData.Id))
                {
                    return STATE_REQUESTED;
                }
                else if (checkIfUserIsInList(receivedRequestsList, friendData.Id))
                {
                    return STATE_CAN_ACCEPT;
                }
            }
            return STATE_CAN_INVITE;
        }

        /// <summary>
        /// Linear scan that compares UserId with ordinal, case-sensitive string equality.
        /// </summary>
        private bool checkIfUserIsInList(IList<FriendRequestData> requests, string id)
        {
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].UserId.Equals(id))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first request for that user id, or null if none exists.
        /// </summary>
        public FriendRequestData GetRequestDataByFriendId(string id)
        {
            for (int i = 0; i < allRequestsList.Count; i++)
            {
                if (allRequestsList[i].UserId.Equals(id))
                {
                    return allRequestsList[i];
                }
            }
            return null;
        }
    }
}
