/*
 * Slide-in clan chat panel. Start caches the scene, disables the anchor and sizes both colliders
 * to the background. InitChat shows either an empty "no clan" view or a filled one, and Init
 * reuses or grows a pool of row objects to show ClanChatManager's messages. Open and Close slide
 * the panel and its button by the background width, blocking the scene's chat button while a tween
 * runs. Send posts the typed text and rebuilds the view.
 */
using UnityEngine;
using data;
using System.Collections.Generic;
using System;
using manager;

public class Chat : MonoBehaviour
{

    private GameScene gameScene;
   
    private UITable chatListTable;
    public GameObject chatListgridView; 
    public GameObject chatItemPrefab;

    public GameObject chatContainer;

    /// <summary>
    /// A pool of row objects that Init only ever adds to. ClearAllChatItems is the one place rows
    /// are destroyed.
    /// </summary>
    private IList<GameObject> chatItemList = new List<GameObject>();

    public bool isOpen;
    private float chatAnimSpeed = .5f;
    public UIInput messageInput;
    private ChatMessageItem chatMessageItem;


    public UILabel noClanabel;

    public static Chat instance;
    public UISprite clanIcon;
    public UILabel clanNameLabel;
    public UILabel clanName;


    public UISprite bg;
    public UISprite arrow;
    public UIButton chatButton;
    private Vector3 moveBy;

    public BoxCollider coll;
    // Use this for initialization
    void Start()
    {
        gameScene = GameScene.instance;
        noClanabel.text = StringsConstants.EMPTY_CLAN_MESSAGE;

        instance = this;
        // Turned off so the anchor does not keep repositioning the panel that Open and Close move
        // by hand.
        this.gameObject.GetComponent<UIAnchor>().enabled = false;

        if (gameScene.notificationImage.gameObject.activeSelf)
        {
            gameScene.notificationImage.gameObject.SetActive(false);
        }

        moveBy = new Vector3(bg.worldCorners[2].x - bg.worldCorners[0].x, 0);

        (this.gameObject.GetComponent<BoxCollider2D>()).size = new Vector2(bg.width, bg.height);
        coll.size = new Vector2(bg.width, bg.height);



    }

    public void StartChatTimers()
    {
        // Message preloading and the polling timer start only when the user belongs to a clan.
        if (DataManager.GetInstanse().userData.clanData != null)
        {
            ClanChatManager.GetInstance().PreloadMessages();    
            ClanChatManager.GetInstance().SetTimerForEventPooling();
        }
    }
    public void InitChat()
    {
        // Without a clan, the label reads "Club", the icon is hidden and the empty-clan message
        // replaces the chat.
        if (DataManager.GetInstanse().userData.clanData == null)
        {
            clanNameLabel.text = "Club";
            clanIcon.gameObject.SetActive(false);
            DeactivateChatView();
        }
        else
        {
            ActivateChatView();
            this.Init();
        }

       
    }

    public void ActivateChatView()
    {
        messageInput.enabled = true;
        noClanabel.gameObject.SetActive(false);
        chatContainer.SetActive(true);
        SetClanNameView();
    }

    private void DeactivateChatView()
    {
        messageInput.enabled = false;
        noClanabel.gameObject.SetActive(true);
        chatContainer.SetActive(false);
        SetClanNameView();
    }

    public void SetClanNameView()
    {
        if (DataManager.GetInstanse().userData.clanData != null)
        {
            clanNameLabel.gameObject.SetActive(true);
            clanName.gameObject.SetActive(true);
        }
        else
        {
            clanNameLabel.gameObject.SetActive(false);
            clanName.gameObject.SetActive(false);
        }
    }
    

    public void Init()
    {
        chatListTable = chatListgridView.GetComponent<UITable>();
        List<ChatItemData> chatItemDataList = ClanChatManager.GetInstance().GetChatItemDataList();
        // Only the shortfall is created: with 5 rows and 8 messages, 3 rows are added. Extra rows
        // beyond the message count are left as they are.
        CreateChatItems(chatItemDataList.Count);
        for (int i = 0; i < chatItemDataList.Count; i++)
        {
            chatMessageItem = chatItemList[i].GetComponent<ChatMessageItem>();
            chatMessageItem.setChatItemData(chatItemDataList[i]);
            chatMessageItem.drawMessage();
            chatMessageItem.InitRowHeight();
        }

        // The first row always has its visit and add-friend buttons hidden.
        if (chatItemList.Count > 0)
        {
            chatItemList[0].GetComponent<ChatMessageItem>().HideVisitButton();
            chatItemList[0].GetComponent<ChatMessageItem>().HideAddFriendButton();
        }
        chatListTable.Reposition();


        if (DataManager.GetInstanse().userData.clanData != null)
        {
            clanNameLabel.text = DataManager.GetInstanse().userData.clanData.name;
            clanIcon.gameObject.SetActive(true);
            clanIcon.spriteName = DataManager.GetInstanse().userData.clanData.icon;
        }

        // The badge shows only when the user is in a clan, the panel is closed and the manager
        // reports a received message. Otherwise it is hidden.
        if (DataManager.GetInstanse().userData.clanData != null && !this.isOpen &&
            ClanChatManager.GetInstance().GetIsChatMessageReceived())
        {
            this.showNotificationImage();
        }
        else
        {
            this.hideNotificationImage();
        }
    }
    public void CreateChatItems(int ChatItemsCount)
    {
        int tempNeddedItemCount = 0;
        if (chatItemList.Count < ChatItemsCount)
        {
            tempNeddedItemCount = ChatItemsCount - chatItemList.Count;
        }
        for (int i = 0; i < tempNeddedItemCount; i++)
        {
            chatItemList.Add(NGUITools.AddChild(chatListgridView, chatItemPrefab));
        }

    }

    public void ClearAllChatItems()
    {
        for (int i = 0; i < chatItemList.Count; i++)
        {
            NGUITools.Destroy(chatItemList[i]);
        }
        chatItemList.Clear();

    }

    public void Open()
    {
        gameScene = GameScene.instance;
        this.gameObject.SetActive(true);
        // Slides left by the background's world width. OnStart disables the scene's chat button
        // collider and OnComplete re-enables it.
        iTween.MoveBy(this.gameObject,iTween.Hash("x", -(bg.worldCorners[2].x - bg.worldCorners[0].x),
            "time", chatAnimSpeed, "oncomplete", "OnComplete", "onstart", "OnStart"));

        iTween.MoveBy(chatButton.gameObject, iTween.Hash("x", -(bg.worldCorners[2].x - bg.worldCorners[0].x),
            "time",chatAnimSpeed));
        this.isOpen = true;
        this.hideNotificationImage();
        arrow.flip = UISprite.Flip.Horizontally;
        if (gameScene != null)
        {
            gameScene.chatButton.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void OnComplete()
    {
        if (gameScene != null)
        {
            gameScene.chatButton.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void OnCompleteClose()
    {
        if (gameScene != null)
        {
            gameScene.chatButton.GetComponent<BoxCollider>().enabled = true;
        }
        // The panel is deactivated only after the closing slide finishes.
        this.gameObject.SetActive(false);
    }

    public void OnStart()
    {
        if (gameScene != null)
        {
            gameScene.chatButton.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void Close()
    {

        // Moves right by the same width that Open moved left, restoring the starting position.
        iTween.MoveBy(this.gameObject, iTween.Hash("x", bg.worldCorners[2].x - bg.worldCorners[0].x,
            "time", chatAnimSpeed, "oncomplete", "OnCompleteClose", "onstart", "OnStart"));

        iTween.MoveBy(chatButton.gameObject, iTween.Hash("x", (bg.worldCorners[2].x - bg.worldCorners[0].x),
            "time", chatAnimSpeed));
        this.isOpen = false;
        arrow.flip = UISprite.Flip.Nothing;


        if (chatItemList.Count > 0)
        {
            chatItemList[0].GetComponent<ChatMessageItem>().HideVisitButton();
            chatItemList[0].GetComponent<ChatMessageItem>().HideAddFriendButton();
        }
    }

    public void OpenClanDialog()
    {
        Close();
        // The settings button is re-enabled before the clan dialog opens with a null argument.
        this.gameScene.settingsBtn.enabled = true;
        this.gameScene.initClanDialog(null);
    }
    public void Send()
    {

        if (DataManager.GetInstanse().userData.clanData != null  )
        {
            // Empty input is ignored. After sending, the field is cleared and InitChat reloads the
            // rows.
            if (messageInput.value.Length > 0)
            {
                ClanChatManager.GetInstance().SendChatMessage(messageInput.value, ChatItemData.TYPE_MESSAGE);
                messageInput.value = string.Empty;
                InitChat();
            }
        }
       
        
    }

    public void showNotificationImage()
    {
        // gameScene is assigned only in Start and Open, so it may still be null here.
        if (gameScene != null)
        {
            gameScene.notificationImage.gameObject.SetActive(true);
        }
    }

    public void hideNotificationImage()
    {
        if (gameScene != null)
        {
            gameScene.notificationImage.gameObject.SetActive(false);
        }
    }
}
