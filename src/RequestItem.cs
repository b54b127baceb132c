/*
 * Row in the friend request list for one request. InitRequestItem fills in name and level, wires
 * the remove button, starts the avatar download, and picks the accept or waiting layout from the
 * request's FromTo value. Accepting and removing both go through FriendsManager and end with the
 * request panel dropping this row's GameObject.
 */
using UnityEngine;

using data;
using manager;

public class RequestItem : MonoBehaviour
{
    FriendRequestData friendRequestData;

    public UILabel userName;
    public UILabel levelVal;
    public UITexture friendPic;

    public GameObject acceptContainer;
    public GameObject waitingContainer;

    public UILabel hasSentYouRequestLbl;
    public UILabel youHaveSentFriendRequestLbl;
    public UILabel waitingForResponseLbl;
    public UILabel acceptLbl;


    public UIButton acceptBtn;
    public UIButton removeRequestBtn;

    /// <summary>
    /// Stored by InitRequestItem; row removal goes by GameObject, not by this index.
    /// </summary>
    private int index;
    /// <summary>
    /// Holds the FromTo constant matched at init and is passed to FriendsManager when the request
    /// is removed. It stays unset if FromTo matches neither constant.
    /// </summary>
    public string itemState;

    void Start()
    {
    }

    public void InitRequestItem(FriendRequestData requestData, int index)
    {
        this.index = index;
        friendRequestData = requestData;

        //Game client user info
        userName.text = friendRequestData.Name;
        levelVal.text = friendRequestData.Level.ToString();

        removeRequestBtn.gameObject.SetActive(true);
        // Cleared before adding, so a reused row has one remove handler.
        removeRequestBtn.onClick.Clear();

        EventDelegate.Add(removeRequestBtn.onClick, RemoveRequest);

        LoadAvatar();

        // FROM shows the has-sent-you text with an Accept button; TO shows the you-have-sent and
        // waiting texts. Any other value leaves both containers as they were.
        if (friendRequestData.FromTo.Equals(FriendRequestData.REQUEST_STATE_FROM))
        {
            initAcceptView();
            itemState = FriendRequestData.REQUEST_STATE_FROM;
        }
        else if (friendRequestData.FromTo.Equals(FriendRequestData.REQUEST_STATE_TO))
        {
            initWaitingView();
            itemState = FriendRequestData.REQUEST_STATE_TO;
        }
    }

    private void initAcceptView()
    {
        acceptContainer.SetActive(true);
        waitingContainer.SetActive(false);

        hasSentYouRequestLbl.text = StringsConstants.HAS_SENT_YOU_FRIEND_REQUEST;
        acceptLbl.text = StringsConstants.ACCEPT;

        acceptBtn.onClick.Clear();
        EventDelegate.Add(acceptBtn.onClick, AcceptRequest);
    }

    private void initWaitingView()
    {
        waitingContainer.SetActive(true);
        acceptContainer.SetActive(false);

        youHaveSentFriendRequestLbl.text = StringsConstants.YOU_HAVE_SENT_FRIEND_REQUEST;
        waitingForResponseLbl.text = StringsConstants.WAITING_FOR_RESPONSE;
    }

    void Update()
    {
    }

    void AcceptRequest()
    {
        // Blocks when the friend count minus one is at least friendsLimit. With a limit of 50, a
        // list of 51 is refused and a list of 50 may still accept.
        if ((DataManager.GetInstanse().userData.friendsDataList.Count - 1) >= DataManager.GetInstanse().userData.configData.friendsLimit)
        {
            util.Util.ShowToastMassage(StringsConstants.friendsLimit, UnityEngine.Color.white, util.UtilConstants.TOAST_TIME);
        }
        else
        {
            // The row is removed only when FriendsManager invokes the RemoveAndRefresh callback.
            FriendsManager.GetInstance().AcceptFriendrequest(friendRequestData, RemoveAndRefresh);
        }
    }

    void RemoveRequest()
    {
        FriendsManager.GetInstance().RemoveFriendrequest(friendRequestData, itemState);

        // Unlike accepting, the row is removed immediately, without waiting for a result.
        RemoveAndRefresh();
    }

    void RemoveAndRefresh()
    {
        // remove pefab 
        GameScene.instance.friendsDialogScript.requestPanelScript.RemoveRequestItemByIndex(this.gameObject);
    }

    void LoadAvatar()
    {
        //BaseAvatar
        string avatar = friendRequestData.Avatar;
        (AssetManager.GetInstance() as AssetManager).LoadImage(util.Util.getLoadUrlByType("avatar", avatar), util.Util.getLoadPathByType("avatar"), ImgDownloadComplete);
    }

    // service direct image download
    void ImgDownloadComplete(string path)
    {
        // Unity's overloaded equality makes a destroyed row compare equal to null, so late
        // download callbacks are ignored.
        if (this == null)
        {
            return;
        }

        // friend pic
        if (friendPic == null)
        {
            friendPic = GetComponent<UITexture>();
            if (friendPic == null)
            {
                return;
            }
        }

        // image
        Material result = new Material(Shader.Find("Unlit/Transparent Masked"));
        // No file-name match is checked here. The texture cached under the reported path is masked
        // with avatarMask.
        result.SetTexture("_MainTex", loader.DataLoader.getInstance().textures[path]);
        result.SetTexture("_Mask", Resources.Load("avatarMask") as Texture);
        friendPic.material = result;
    }
}
