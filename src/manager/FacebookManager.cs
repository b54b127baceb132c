/*
 * Links the player's Facebook account to the game's backend and pulls Facebook profile and friend
 * data into DataManager and the friends dialog. FacebookLogin leads to FBLoginCallBack, which asks
 * the Graph API for email, name and picture. SignInToFbInBackend stores the picture URL and then
 * sends the id, name, email and URL to the backend. SignInToFbInBackendHandle reads the backend's
 * status and either shows a toast or offers a choice between restoring another saved game and
 * remapping the account. Friends travel from the Graph API to the backend, then into
 * friendsDataList and the friends tab. The constructor reads GameScene.instance once, so a later
 * scene is seen only after ClearInstance lets GetInstance build a new instance.
 */
using Facebook.Unity;
using UnityEngine;
using System.Collections.Generic;
using loader;
using System.Collections;
using System;
using data;
using logger;

namespace manager
{
    public class FacebookManager
    {

        private bool rewardFeatherForPageLike;
        private bool hasUserTakenAction;

        /// <summary>
        /// Lazily created by GetInstance and dropped by ClearInstance.
        /// </summary>
        private static FacebookManager instance;

        /// <summary>
        /// Captured once at construction and null if no GameScene existed then; the login, picture
        /// and friend-list callbacks skip their UI work while it is null.
        /// </summary>
        private GameScene gameScene;

        /// <summary>
        /// Raw friend entries from the latest Graph friends response; each is a dictionary holding
        /// id, name and picture.
        /// </summary>
        public IList<object> friends;
        /// <summary>
        /// Maps friend id to picture URL; cleared and rebuilt on each friends response that
        /// contains a friends object.
        /// </summary>
        public Dictionary<string, string> friendsPictureURL = new Dictionary<string, string>();
        /// <summary>
        /// Picture URL of the logged-in user, set by GetUserInfoResponce; it is sent to the backend
        /// and downloaded by LoadImage.
        /// </summary>
        public string userPicUrl = string.Empty;
        public Dictionary<string, string> friendsName = new Dictionary<string, string>();

        /// <summary>
        /// Set by LoadImage once the download finishes; null until then.
        /// </summary>
        private Texture fbTexture;

        private FacebookManager()
        {
            this.gameScene = GameScene.instance;
        }

        public static FacebookManager GetInstance()
        {
            if (instance == null)
            {
                instance = new FacebookManager();
            }
            return instance;
        }

        public static void ClearInstance()
        {
            instance = null;
        }

        /// <summary>
        /// Asks for profile, email and friend-list read permissions; the login result goes to
        /// FBLoginCallBack.
        /// </summary>
        public void FacebookLogin()
        {
            List<string> permissions = new List<string> { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(permissions, FBLoginCallBack);
        }

        /// <summary>
        /// Acts only if the SDK reports a login, so a cancelled or failed login changes nothing.
        /// fbId is taken from the token here and overwritten later with the id from the Graph
        /// reply.
        /// </summary>
        public void FBLoginCallBack(ILoginResult response)
        {
            if (FB.IsLoggedIn)
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                DataManager.GetInstanse().userData.fbId = token.UserId;

                logger.Logger.GetInstance().DebugLog("fblogincallback ");
                AnalyticsManager.instance.LogEventSignUp(AnalyticsManager.EVENT_FB_SIGNUP, "facebook");

                // The Graph reply with email, name and picture goes to SignInToFbInBackend.
                FB.API("/me?fields=email,name,picture", HttpMethod.GET, SignInToFbInBackend);

                // Shows the invite button and marks the save status text in green.
                if (this.gameScene != null)
                {
                    this.gameScene.friendsDialogScript.profileTabScript.inviteBtn.gameObject.SetActive(true);
                    this.gameScene.settingsDialog.loginTxt.text = StringsConstants.GAME_SAVED;
                    this.gameScene.settingsDialog.loginTxt.color = this.gameScene.settingsDialog.greenColor;
                }
            }
        }

        /// <summary>
        /// GetUserInfoResponce runs first so that userPicUrl holds this reply's picture before
        /// ConnectToFb sends it.
        /// </summary>
        public void SignInToFbInBackend(IGraphResult response)
        {
            GetUserInfoResponce(response);

            // id and name are read with no check; email becomes an empty string when absent,
            // because the non-generic dictionary indexer yields null for a missing key.
            var dict = response.ResultDictionary as System.Collections.IDictionary;
            DataManager.GetInstanse().userData.fbId = dict["id"].ToString();

            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            // The backend's reply is handled by SignInToFbInBackendHandle.
            requestObject.onSuccess += SignInToFbInBackendHandle;

            string email = string.Empty;
            if (dict["email"] != null)
            {
                email = dict["email"].ToString();
            }

            HttpClientManager.getInstance().ConnectToFb(DataManager.GetInstanse().userData.fbId, dict["name"].ToString(), email, userPicUrl, requestObject);

            logger.Logger.GetInstance().DebugLog("sign in to fb in backend");
        }

        public void GetUserInfo()
        {
            //fetching facebook user detail    
            if (FB.IsLoggedIn)
            {
                // Same query as the login path, but the reply only refreshes the picture URL and
                // texture and is not sent to the backend.
                FB.API("/me?fields=email,name,picture", HttpMethod.GET, GetUserInfoResponce);
            }
        }

        /// <summary>
        /// The URL is nested as picture.data.url, e.g. {"picture":{"data":{"url":"…"}}} gives
        /// userPicUrl "…". A new download into fbTexture is then started on the scene.
        /// </summary>
        public void GetUserInfoResponce(IGraphResult response)
        {
            var dict = response.ResultDictionary as System.Collections.IDictionary;
            var data = dict["picture"] as Dictionary<string, object>;
            userPicUrl = ((Dictionary<string, object>)data["data"])["url"].ToString();
            if (gameScene != null)
            {
                gameScene.StartCoroutine(this.LoadImage());
            }
        }

        public void GetFBFriends()
        {
            if (FB.IsLoggedIn)
            {
                // Asks for each friend's id, name and picture in one request.
                FB.API("/me?fields=friends.fields(id,name,picture)", HttpMethod.GET, GetFriendsResponce);
            }
        }

        public void GetFriendsResponce(IGraphResult response)
        {
            var dict = response.ResultDictionary as System.Collections.IDictionary;
            var data = dict["friends"] as System.Collections.IDictionary;

            // With no friends object in the reply, the maps and the friends list keep their
            // previous contents.
            if (data != null)
            {
                friendsPictureURL.Clear();
                friendsName.Clear();
                friends = (List<object>)data["data"];
                string id;
                // Collects the ids into a comma-separated list with commas only between entries,
                // e.g. ids 11, 22, 33 give "11,22,33".
                string str = string.Empty;
                for (int i = 0; i < friends.Count; i++)
                {
                    // GetDataValueForKey yields an empty string when an entry has no id.
                    id = GetDataValueForKey(((Dictionary<string, object>)friends[i]), "id");
                    str += id;
                    if (i < friends.Count - 1)
                    {
                        str += ",";
                    }

                    var _data = ((Dictionary<string, object>)friends[i])["picture"] as Dictionary<string, object>;
                    string picURL = ((Dictionary<string, object>)_data["data"])["url"].ToString();
                    // Dictionary.Add throws if the same id occurs twice in one reply.
                    friendsPictureURL.Add(id, picURL);
                    friendsName.Add(id, GetDataValueForKey(((Dictionary<string, object>)friends[i]), "name"));
                }

                HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                requestObject.onSuccess += GetFBFriendsInfoResponce;
                // The id list goes to the backend, and its reply is handled by
                // GetFBFriendsInfoResponce.
                HttpClientManager.getInstance().GetFBFriendsInfo(str, requestObject);
            }
        }

        /// <summary>
        /// Expects a "friends" array in the backend reply; each element becomes one FriendData.
        /// </summary>
        private void GetFBFriendsInfoResponce(object jsonObject)
        {
            IList<object> friendsList = (List<object>)((System.Collections.IDictionary)jsonObject)["friends"];

            List<FriendData> list = new List<FriendData>();
            FriendData friendOnServer = null;
            for (int i = 0; i < friendsList.Count; i++)
            {
                friendOnServer = new FriendData((System.Collections.IDictionary)friendsList[i]);
                list.Add(friendOnServer);
            }

            // Inserted at index 0, so these entries come before whatever the list already held.
            DataManager.GetInstanse().userData.friendsDataList.InsertRange(0, list);

            if (this.gameScene != null)
            {
                // The friends tab is rebuilt through RunOnMainThread with the whole
                // friendsDataList.
                gameScene.RunOnMainThread(() =>
                {
                    gameScene.friendsDialogScript.friendsTabScript.InitFriendView(DataManager.GetInstanse().userData.friendsDataList);
                });
            }
        }

        /// <summary>
        /// Returns the value cast to string, or an empty string for a missing key; a non-string
        /// value makes the cast throw.
        /// </summary>
        private string GetDataValueForKey(Dictionary<string, object> dict, string key)
        {
            object temp;
            if (dict.TryGetValue(key, out temp))
            {
                return (string)temp;
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends an app invite with the store link and preview image; the callback is empty, so the
        /// result is ignored.
        /// </summary>
        public void FacebookInvaite()
        {
            Uri appLinkUrl = new Uri(StringsConstants.APP_URL_GOOGLE_PLAY);
            Uri previewImageUrl = new Uri(StringsConstants.FB_INVITE_PREVIEW_IMAGE_URL);
            FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, FacebookInvaiteCAllBack);
        }

        private void FacebookInvaiteCAllBack(IAppInviteResult response)
        {
        }

        /// <summary>
        /// Logs out on the backend first; the Facebook SDK logout happens only in the backend's
        /// success callback.
        /// </summary>
        public void LogOut()
        {
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += LogOutSuccess;
            HttpClientManager.getInstance().FbLogOut(requestObject);
        }

        private void LogOutSuccess(object jsonObject)
        {
            FB.LogOut();
        }

        /// <summary>
        /// Status "replace" offers a choice between the account already saved on the server and the
        /// current one; "add" or "done" shows a success toast; any other status shows a failure
        /// toast and hides the alert dialog.
        /// </summary>
        private void SignInToFbInBackendHandle(object jsonObject)
        {
            gameScene.RunOnMainThread(() =>
            {
                System.Collections.IDictionary _jsonObject = jsonObject as System.Collections.IDictionary;
                string status = _jsonObject["status"].ToString();

                logger.Logger.GetInstance().DebugLog("sign in to fb in backend handle");

                if (status.Equals("replace"))
                {
                    // The level of the saved server account and the current level are put into the
                    // same button template, the first for the restore button and the second for
                    // the keep button.
                    string level = _jsonObject["restoringUserLvl"].ToString();
                    string lvlCurrent = DataManager.GetInstanse().userData.level.ToString();

                    string str1 = string.Format(StringsConstants.gameRestartBtnText, level);
                    string str2 = string.Format(StringsConstants.gameRestartBtnText, lvlCurrent);

                    logger.Logger.GetInstance().DebugLog("show alert in fbmanager");

                    // The first callback restores the server account and the second keeps the
                    // current game.
                    DialogManager.GetInstance().ShowAlertDialog(StringsConstants.gameExists, StringsConstants.gameExistsDecs, str1, str2, false, () =>
                    {
                        System.Collections.IDictionary dict = (System.Collections.IDictionary)jsonObject;
                        try
                        {
                            // Hides every open dialog before the scene is cleared.
                            for (int i = 0; i < InputController.GetInstance().dialogList.Length; i++)
                            {
                                if (InputController.GetInstance().dialogList[i].IsOpen)
                                {
                                    InputController.GetInstance().dialogList[i].Hide();
                                }
                            }
                            // The scene, loader and user data are reset before the restored id is
                            // written, so the restart starts from that account.
                            GameScene.instance.clearScene();
                            DataLoader.getInstance().Reset();

                            DialogManager.GetInstance().HideAlertDialog();

                            DataManager.GetInstanse().userData.clear();

                            string restoringId = dict["restoringUserId"].ToString();

                            logger.Logger.GetInstance().DebugLog("restoring user id = " + restoringId);
                            DataManager.GetInstanse().userData.id = restoringId;
                            // Marks both tutorials passed, sets the social id to "-1" and the name
                            // flag, and saves the restored id in preferences before RestartGame.
                            PreferenceManager.getInstance().SetOldTutorialPassed(true);
                            PreferenceManager.getInstance().SetTutorialPassed(true);
                            PreferenceManager.getInstance().SetSocialinUserId("-1");

                            PreferenceManager.SetUserId(restoringId);
                            PreferenceManager.getInstance().SetHasName(true);

                            GlobalScene.RestartGame();
                        }
                        catch (Exception)
                        {
                        }
                    }, () =>
                    {
                        System.Collections.IDictionary dict = (System.Collections.IDictionary)jsonObject;
                        try
                        {
                            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                            // The remap response restarts the game with the kept save.
                            requestObject.onSuccess += UpdateGooglePlusOrFbMapHandle;
                            // Asks the backend to map this fbId to the current account, with "fb"
                            // as the account type.
                            HttpClientManager.getInstance().UpdateGooglePlusOrFbMap(DataManager.GetInstanse().userData.fbId, "fb", requestObject);
                        }
                        catch (Exception)
                        {
                        }

                    }, null, false);


                    // Set as soon as the dialog is shown, before either button is chosen.
                    PreferenceManager.getInstance().SetJustConnected(true);
                }
                else if (status.Equals("add") || status.Equals("done"))
                {
                    util.Util.ShowToastMassage(StringsConstants.success, Color.white, util.UtilConstants.TOAST_TIME);
                }
                else
                {
                    util.Util.ShowToastMassage(StringsConstants.failure, Color.white, util.UtilConstants.TOAST_TIME);
                    DialogManager.GetInstance().HideAlertDialog();
                }
            });
        }

        public void UpdateGooglePlusOrFbMapHandle(object jsonObject)
        {
            GameScene.instance.RunOnMainThread(() => GlobalScene.RestartGame());
        }

        /// <summary>
        /// When no texture is loaded yet, this starts a download but still assigns the current
        /// texture, which may be null. The picture gets the loaded texture only on a later call
        /// made after the download has finished.
        /// </summary>
        public void SetFbAvatar(UITexture picture)
        {
            if (fbTexture == null)
            {
                gameScene.StartCoroutine(this.LoadImage());
            }
            picture.mainTexture = fbTexture;
        }

        /// <summary>
        /// Yields until the WWW download completes, then stores its texture.
        /// </summary>
        private IEnumerator LoadImage()
        {
            WWW www = new WWW(userPicUrl);

            yield return www;

            fbTexture = www.texture;
        }
    }
}
