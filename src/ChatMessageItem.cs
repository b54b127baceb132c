/*
 * Renders one clan chat row and handles the actions a player can take on its sender. drawMessage
 * fills the name, role, relative time and a colored message from the ChatItemData, and
 * InitRowHeight then resizes the background and collider to fit the text. InitListener toggles the
 * row's visit and add-friend buttons. Two static fields remember the buttons shown last, so
 * opening one row closes those of any other row. The add-friend button sends a neighbor request,
 * and its success result is handled on the main thread. Visit opens the sender's cage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using UnityEngine;
using manager;
using util;

public class ChatMessageItem : MonoBehaviour
{
    public UILabel name;

    public UILabel message;

    public UILabel grade;

    public UILabel time;

    public UISprite bg;

    public UIButton visitButton;

    public UIButton addFriendBtn;

    public BoxCollider boxCollider;

    public Color messageColor;

    public Color greenColor;

    public Color redColor;

    private ChatItemData chatItemData;

    private float borderHeight;

    private int additionalHeight = -20;

    private int messageAdditionalHeight = 50;

    /// <summary>
    /// Scratch vector reused by InitRowHeight, first as the collider size and then as the name
    /// label position.
    /// </summary>
    private Vector2 namePosition = new Vector2();

    /// <summary>
    /// Shared by every row: the visit button most recently shown by InitListener. HideVisitButton
    /// closes it from any row, and Visit hides it. Null until some row shows its button.
    /// </summary>
    private static UIButton currentButton;

    /// <summary>
    /// The add-friend button of the same row as currentButton, closed by HideAddFriendButton.
    /// </summary>
    private static UIButton currentFriendButton;

    private FriendData friendData;

    /// <summary>
    /// Captured in drawMessage and used by AddUserSuccess and AddUserFromChat. drawMessage also
    /// hooks AddUser to the button, so a request started from that hook finds it set.
    /// </summary>
    private GameScene gameScene;

    public ChatMessageItem(ChatItemData chatItemData)
    {
        this.chatItemData = chatItemData;
    }

    /// <summary>
    /// Measures the gap between the background's top and the name label's top, then sizes the
    /// background to the name and message heights plus three such gaps. The result follows
    /// message.height for the current text. Example: bg height 100, name y 30 and name height 20
    /// give a gap of 50-30-10 = 10. With message height 40, bg becomes 20+40+30 = 90, the collider
    /// becomes bg.width by 90, and the name moves to y 45-10-10 = 25.
    /// </summary>
    public void InitRowHeight()
    {
        // The heights are integers, so each half rounds down: a bg height of 101 still counts as
        // 50.
        borderHeight = (bg.height) / 2 - (name.transform.localPosition.y) - (name.height) / 2;

        bg.height = name.height + message.height + (int) (3 * (borderHeight));

        namePosition.x = bg.width;
        namePosition.y = bg.height;
        // BoxCollider.size is a Vector3; the Vector2 converts to it with z 0.
        boxCollider.size = namePosition;

        namePosition.x = name.transform.localPosition.x;
        namePosition.y = (bg.height) / 2 - borderHeight - (name.height) / 2;
        name.transform.localPosition = namePosition;
    }

    public ChatItemData getChatItemData()
    {
        return chatItemData;
    }

    public void setChatItemData(ChatItemData chatItemData)
    {
        this.chatItemData = chatItemData;
    }

    public void drawMessage()
    {
        gameScene = GameScene.instance;
        name.text = chatItemData.userName;
        // Overwrites the stored role with its display string, so the ChatItemData keeps the
        // display text after this call.
        if (chatItemData.role.Equals(ClanMemberData.ROLE_CO_OWNER))
        {
            chatItemData.role = StringsConstants.CO_OWNER;
        }
        grade.text = chatItemData.role;
        // The timestamp is parsed as a double and truncated. Example: serverTime 1000 and
        // timestamp "940.7" give 1000-940 = 60 seconds ago.
        long timeAgo = DataManager.GetInstanse().userData.serverTime - (long)(double.Parse(chatItemData.timestamp));

        // A timestamp at or past the server time shows "just now" instead of a zero or negative
        // age.
        if (timeAgo <= 0)
        {
            time.text = StringsConstants.JUST_NOW;
        }
        else
        {
            time.text = Util.convertTimeInSecondsToString(timeAgo) + StringsConstants.AGO;
        }
        // Plain messages use messageColor. Promotions and donations are green, while demotions,
        // kicks and bans are red. An unknown type shows empty text.
        if (chatItemData.messageType.Equals(ChatItemData.TYPE_MESSAGE))
        {
            message.color = messageColor;
            message.text = chatItemData.message;
        }
        else if (chatItemData.messageType.Equals(ChatItemData.TYPE_PROMOTE))
        {
            message.color = greenColor;
            message.text = string.Format(StringsConstants.WAS_PROMOTED_BY, chatItemData.targetName);
        }
        else if (chatItemData.messageType.Equals(ChatItemData.TYPE_DEMOTE))
        {
            message.color = redColor;
            message.text = string.Format(StringsConstants.WAS_DEMOTED_BY, chatItemData.targetName);
        }
        else if (chatItemData.messageType.Equals(ChatItemData.TYPE_KICK))
        {
            message.color = redColor;
            message.text = string.Format(StringsConstants.WAS_KICKED_OUY_BY, chatItemData.targetName);
        }
        else if (chatItemData.messageType.Equals(ChatItemData.TYPE_BAN))
        {
            message.color = redColor;
            message.text = string.Format(StringsConstants.WAS_BANNED_BY, chatItemData.targetName);
        }
        else if (chatItemData.messageType.Equals(ChatItemData.TYPE_DONATE_MONEY))
        {
            message.color = greenColor;
            // Donations are formatted with the sender's own name; the other event types use
            // targetName.
            message.text = string.Format(StringsConstants.HAS_DONATED_CONS, chatItemData.userName);
        }
        else
        {
            message.color = messageColor;
            message.text = string.Empty;
        }
        EventDelegate.Add(addFriendBtn.onClick, AddUser);
    }

    /// <summary>
    /// Works as a toggle. If this row's visit button is already showing, the tap hides it and
    /// returns. Otherwise it closes the previous row's buttons, shows this visit button and records
    /// this row's two buttons as current. For the user's own messages it only closes the other
    /// row's visit button.
    /// </summary>
    public void InitListener()
    {
        HideAddFriendButton();
        if (!chatItemData.userId.Equals(DataManager.GetInstanse().userData.id))
        {
            if (visitButton.gameObject.activeSelf)
            {
                visitButton.gameObject.SetActive(false);
                return;
            }
            else
            {
                HideVisitButton();
                visitButton.gameObject.SetActive(true);
                currentButton = visitButton;
                currentFriendButton =   addFriendBtn;
            }
        }
        else
        {
            HideVisitButton();
        }
        HideAddFriendButton();
        InitFriendButton();
    }

    /// <summary>
    /// Shows the add-friend button unless the sender is already a friend or is the user, also when
    /// the friends list is empty.
    /// </summary>
    public void InitFriendButton()
    {
        // A match on the sender's id hides the button and returns at once. Non-matching entries
        // may show it first, but the return overrides that.
        for (int i = 0; i < DataManager.GetInstanse().userData.friendsDataList.Count; i++)
        {
            if (DataManager.GetInstanse().userData.friendsDataList[i].Id.Equals(chatItemData.userId))
            {
                addFriendBtn.gameObject.SetActive(false);
                HideAddFriendButton();
                return;
            }
            else
            {
                if (!chatItemData.userId.Equals(DataManager.GetInstanse().userData.id))
                {
                    addFriendBtn.gameObject.SetActive(true);
                }
              
            }
        }
        // Reached when no friend matched, including when the list is empty: the button is shown
        // for anyone but the user.
        if (!chatItemData.userId.Equals(DataManager.GetInstanse().userData.id))
        {
            addFriendBtn.gameObject.SetActive(true);
        }
    }

    public void AddUser()
    {
        // Example: with friendsLimit 50, a list of 51 entries shows the limit toast, while 50
        // entries lets the request go out.
        if (DataManager.GetInstanse().userData.friendsDataList.Count-1 >= DataManager.GetInstanse().userData.configData.friendsLimit)
        {
            Util.ShowToastMassage(string.Format(StringsConstants.friendsLimit), Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            // The loading screen stays up until AddUserFromChat hides it.
            DialogManager.GetInstance().ShowLoadingScreen();

            HttpClientManager.RequestObject request = new HttpClientManager.RequestObject();
            request.onSuccess += AddUserSuccess;
            HttpClientManager.getInstance().AddNeighbor(chatItemData.userId, request);
        }
    }
	public void AddUserSuccess(object jsonObject)
    {
        // The UI work is deferred to GameScene.RunOnMainThread because AddUserFromChat touches
        // Unity objects, and Unity's API is meant to be used from the main thread.
        gameScene.RunOnMainThread(() => { AddUserFromChat(jsonObject); });
    }
    public void AddUserFromChat(object jsonObject)
    {
        // Expects a dictionary whose "neighbor" entry is itself a dictionary. Either cast throws
        // InvalidCastException if the value has another type.
        IDictionary responseData = (IDictionary)(jsonObject);
        IDictionary friendDict = (IDictionary)responseData["neighbor"];
        friendData = new FriendData(friendDict);

        gameScene.friendsDialogScript.friendsTabScript.AddFriend(friendData);
        GoalManager.getInstance().HandleGoal(25);

        // Restores the UI: the loading screen goes off, community-tab and UI touches come back on,
        // and the chat closes.
        DialogManager.GetInstance().HideLoadingScreen();
        gameScene.friendsDialogScript.communityTabScript.EnableTouches();
        gameScene.chatScript.Close();
        InputController.GetInstance().EnableUITouches();
    }


    /// <summary>
    /// Hides the visit button recorded by InitListener and points HttpClientManager at the sender.
    /// GameScene then shows the cage for a FriendData built only from the sender's name and id.
    /// </summary>
    public void Visit()
    {
        currentButton.gameObject.SetActive(false);

        HttpClientManager.getInstance().cageOwnerId = chatItemData.userId;
        FriendData neighbor = new FriendData();
        neighbor.FirstName = chatItemData.userName;
        neighbor.Id = chatItemData.userId;
        // With no Cages list the cage id passed is null; otherwise the id of the first cage is
        // used.
        if (neighbor.Cages == null)
        {
            GameScene.instance.setCage(neighbor, null);
        }
        else
        {
            GameScene.instance.setCage(neighbor, neighbor.Cages[0].userCageId);
        }
        try
        {
            if (!neighbor.Id.Equals(DataManager.GetInstanse().userData.id))
            {
            }
            
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);  
            Debug.Log(e.StackTrace);
            throw e;
        }
    }

    public void HideVisitButton()
    {
        if(currentButton != null)
        currentButton.gameObject.SetActive(false);
    }

    public void HideAddFriendButton()
    {
        if (currentFriendButton != null)
            currentFriendButton.gameObject.SetActive(false);
    }
}
