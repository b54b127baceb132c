/*
 * Drives the main menu dialog. Awake wires each button to a handler that opens a dialog or
 * switches game mode, and Show resets labels and hides decor in tutorial or friend view. Button
 * visibility changes through level checks, chat toggles and the friend/user view switch. Each
 * change is followed by a grid reposition so the remaining buttons close the gaps. SetMenuSize
 * derives the background height from how many grid children are active and fits both colliders to
 * it. CheckTouch reports whether a touch hit the menu button.
 */
using data;
using loader;
using manager;
using UnityEngine;
using util;

public class MenuDialog : SemiDialog {
    public UIButton inventoryBtn;
    public UIButton shopBtn;
    public UIButton cagesBtn;
    public UIButton friendsBtn;
    public UIButton chatBtn;
    public UIButton breedBtn;
    public UIButton petListBtn;
    public UIButton newsBtn;
    public UIButton decorBtn;

    public UIGrid buttonsGrid;
    public UISprite background;
    public BoxCollider2D uiCollider;
    public Transform menuBtnTransform;

    public UILabel shopLabel;
    public UILabel roomLabel;
    public UILabel friendsLabel;
    public UILabel breedLabel;
    public UILabel moveLabel;
    public UILabel inventoryLabel;

	/// <summary>
	/// Assigned in Awake and looked up again in SetMenuSize if still null, so SetMenuSize also
	/// works when it runs before Awake.
	/// </summary>
	public BoxCollider bgCollider
	{
		get;
		set;
	}

	/// <summary>
	/// Labels are rewritten on every Show. The decor button is hidden during tutorial mode or while
	/// viewing a friend, then the grid is repositioned so the visible buttons close ranks.
	/// </summary>
	public  override void Show(bool isStationary)
	{
		base.Show(isStationary);

		roomLabel.text = StringsConstants.ROOMS;
		friendsLabel.text = StringsConstants.FRIENDS;
		breedLabel.text = StringsConstants.BREED;
		moveLabel.text = StringsConstants.MOVE;
		inventoryLabel.text = StringsConstants.INVENTORY;

        if (InputController.GetInstance().isTutorialMode || Global.currentViewMode == Global.ViewMode.viewModeFriend)
        {
            decorBtn.gameObject.SetActive(false);
        }
        else
        {
            decorBtn.gameObject.SetActive(true);
        }

        buttonsGrid.Reposition();
	}

    void Awake()
    {
        // Handlers are added once here. Later, only the shop button's list is cleared and
        // replaced, by ChangeToFriendView and ChangeToUserView.
        shopBtn.onClick.Add(new EventDelegate(ShopBtnClick));
        cagesBtn.onClick.Add(new EventDelegate(CagesBtnClick));
        friendsBtn.onClick.Add(new EventDelegate(FriendsBtnClick));
        breedBtn.onClick.Add(new EventDelegate(BreedBtnClick));
        petListBtn.onClick.Add(new EventDelegate(PetListBtnClick));
        newsBtn.onClick.Add(new EventDelegate(NewsBtnClick));
        decorBtn.onClick.Add(new EventDelegate(DecorBtnClick));
        inventoryBtn.onClick.Add(new EventDelegate(InventoryClick));

        stayAfterDialog = false;
		bgCollider = gameObject.GetComponent<BoxCollider>();
    }

	/// <summary>
	/// The shop dialog is shown first, then GameScene's shop dialog script is switched to the
	/// inventory items.
	/// </summary>
	public void InventoryClick()
	{
		DialogManager.GetInstance().ShowShopDialog();
		GameScene.instance.ShopDialogScript.OpenInventory(ShopDataManager.INVENTORY_ITEMS);
	}

    public void HomeClick () {
        GameScene.instance.HomeBtnPressed ();
    }

    public void ShopBtnClick () {
        DialogManager.GetInstance().ShowShopDialog();
    }

    public void CagesBtnClick () {
        GameScene.instance.InitCageCells ();
    }

    public void FriendsBtnClick () {
        DialogManager.GetInstance().ShowFriendsDialog(true, string.Empty);
    }

    public void ChatBtnClick()
    {
        GameScene.instance.initClanDialog(null);
    }

    /// <summary>
    /// Outside breed mode, opens the quests/story dialog and moves it to its breed tab. Inside
    /// breed mode, only a toast saying the nest is blocked appears.
    /// </summary>
    public void BreedBtnClick () {
       if(GameModeManager.instance.IsBreedMode() == false)
       {
           DialogManager.GetInstance().ShowQuestsStoryDialog(false);

           GameScene.instance.questStoryDialog.CheckBreedTab();
           GameScene.instance.questStoryDialog.InitBreedTab();
       }
       else
       {
           Util.ShowToastMassage(StringsConstants.nestBlocked, Color.white, UtilConstants.TOAST_TIME);
       }
    }

    public void PetListBtnClick () {
        GameScene.instance.birdListDialog.Show ();
    }

    public void NewsBtnClick() 
    {
        GameScene.instance.ShowNewsDialog();
    }

    public void DecorBtnClick() 
    {
        GameModeManager.instance.SetDecorMode();
    }

    /// <summary>
    /// Counts direct children of the grid whose own active flag is set. A button turned off with
    /// SetActive(false) is not counted.
    /// </summary>
    public int GetMenuActiveButtonsCount()
    {
        int count = 0;
        for(int i = 0; i < buttonsGrid.transform.childCount; i++)
        {
            if(buttonsGrid.transform.GetChild(i).transform.gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }


    /// <summary>
    /// Heights step by 135: up to 3 buttons gives 185, 4 to 6 gives 320, and 7 or more gives 455.
    /// For example, 5 active buttons yield 320. Both colliders then take the background size,
    /// centred at half that size, so each box spans from the widget origin to its far corner.
    /// </summary>
    public void SetMenuSize()
    {
        int buttonsCount = GetMenuActiveButtonsCount();
        // count of visible buttons
    	if(buttonsCount <= 3)
        {
            background.height = 185;
        }
        else if(buttonsCount <= 6)
        {
            background.height = 320;
        }
        else if(buttonsCount >= 7)
        {
            background.height = 455;
        }

        if (bgCollider == null) {
				bgCollider = gameObject.GetComponent<BoxCollider> ();
		}
        bgCollider.size = background.localSize;
        bgCollider.center = bgCollider.size / 2;

		uiCollider.size = background.localSize;
		uiCollider.offset = uiCollider.size / 2;
	}

    /// <summary>
    /// The friends button shows only once the player's level reaches FRIENDS_BUTTON_LEVEL.
    /// </summary>
    public void SetFriendButtonMode()
    {
        friendsBtn.gameObject.SetActive(DataManager.GetInstanse().userData.level >= UtilConstants.FRIENDS_BUTTON_LEVEL);

		buttonsGrid.Reposition ();
        
    }

    /// <summary>
    /// The cages button shows from CAGES_BUTTON_LEVEL upward, and always while viewing a friend,
    /// whatever the level.
    /// </summary>
    public void SetCageButtonMode()
    {
        cagesBtn.gameObject.SetActive(DataManager.GetInstanse().userData.level >= UtilConstants.CAGES_BUTTON_LEVEL || Global.currentViewMode == Global.ViewMode.viewModeFriend);

		buttonsGrid.Reposition ();


    }

    /// <summary>
    /// Always hides chat. It delegates to DisableChatButton without any level check.
    /// </summary>
    public void SetChatButtonMode()
    {
        DisableChatButton();
    }

    /// <summary>
    /// Of the per-button setters, only the chat one is applied here.
    /// </summary>
    public void BlockButtonsByLevel()
    {
        if (GameScene.instance == null)
        {
            GameScene.instance = GameScene.instance;
        }
        SetChatButtonMode();
    }

    public void EnableShopBtn()
    {
        shopBtn.enabled = true;
    }

    /// <summary>
    /// The shop button is disabled only while shop data is not yet initialized. EnableShopBtn
    /// re-enables it unconditionally.
    /// </summary>
    public void DisableShopBtn()
    {
        if(!ShopDataManager.IsInitialized)
            shopBtn.enabled = false;
    }

    /// <summary>
    /// If chat is open, it is closed first and the settings and news buttons are re-enabled. Then
    /// both the scene's chat button and the menu's chat entry are hidden.
    /// </summary>
    public void DisableChatButton()
    {
        if(GameScene.instance.chatScript.isOpen)
        {
            GameScene.instance.chatScript.Close();
            GameScene.instance.settingsBtn.enabled = true;
            newsBtn.enabled = true;
        }

        GameScene.instance.chatButton.gameObject.SetActive(false);
        chatBtn.gameObject.SetActive(false);
        buttonsGrid.Reposition();
    }

    /// <summary>
    /// The menu's chat entry returns only outside friend view, but the scene's chat button is shown
    /// in both views.
    /// </summary>
    public void EnableChatButton()
    {
        if(Global.currentViewMode != Global.ViewMode.viewModeFriend)
        {
            chatBtn.gameObject.SetActive(true);
            buttonsGrid.Reposition();
        }

        GameScene.instance.chatButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns the shop button into a home button by swapping its sprites, label and click list.
    /// Clearing the list first keeps ShopBtnClick from also firing. The player's own features are
    /// hidden, and newsBtn is null-checked before use, unlike the other buttons.
    /// </summary>
    public void ChangeToFriendView()
    {
        shopBtn.normalSprite = "homeBtn";
        shopBtn.pressedSprite = "homeBtn";
        shopLabel.text = StringsConstants.HOME;
        shopBtn.onClick.Clear();
        shopBtn.onClick.Add(new EventDelegate(HomeClick));
        breedBtn.gameObject.SetActive(false);
        petListBtn.gameObject.SetActive(false);
        chatBtn.gameObject.SetActive(false);
        decorBtn.gameObject.SetActive(false);
        inventoryBtn.gameObject.SetActive(false);

        if (newsBtn != null)
        {
            newsBtn.gameObject.SetActive(false);
        }

        buttonsGrid.Reposition ();
    }

    /// <summary>
    /// Reverses ChangeToFriendView for the shop, breed, chat, decor and inventory buttons. The pet
    /// list and news buttons stay hidden in both views.
    /// </summary>
    public void ChangeToUserView()
    {
        shopBtn.normalSprite = "shopBtn";
        shopBtn.pressedSprite = "shopBtn";
        shopLabel.text = StringsConstants.SHOP_TITLE;
        shopBtn.onClick.Clear();
        shopBtn.onClick.Add(new EventDelegate(ShopBtnClick));
        breedBtn.gameObject.SetActive(true);
        petListBtn.gameObject.SetActive(false);
        chatBtn.gameObject.SetActive(true);
        decorBtn.gameObject.SetActive(true);
        inventoryBtn.gameObject.SetActive(true);

        if (newsBtn != null)
        {
            newsBtn.gameObject.SetActive(false);
        }

        buttonsGrid.Reposition ();
    }

    /// <summary>
    /// Returns true when any UI hit's collider transform is menuBtnTransform. World hits and the
    /// touch position are not consulted.
    /// </summary>
    public override bool CheckTouch(Vector2 touchPosition, RaycastHit[] worldHits, RaycastHit[] uiHits)
    {
        for (int i = 0; i < uiHits.Length; i++)
        {
            if (uiHits[i].collider.transform == menuBtnTransform)
            {
                return true;
            }
        }
        return false;
    }

}
