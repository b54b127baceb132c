/*
 * Clan window with tabs for my room, the join list, the inbox, create/edit and search. The tab
 * methods turn on their own panel, turn the rest off, move the selection through SelectToggle, and
 * lay out the tab and control-button grids again. Join and search results arrive as a dictionary
 * whose "clans" entry is a list of clan dictionaries. Each clan becomes a ClanItem row, and
 * clicking the row opens ClanInfo for that clan. The update flag decides whether my room and the
 * join list reload their data. Create and edit share one panel, and flag picking goes through a
 * flags panel that returns to it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using loader;
using manager;
using util;
using data;
using System;

public class ClanDialog : Dialog {
	private UserData userData;
	public Camera uiCamera;	
	public UIButton closeBtn;
    public UIButton flagsBackBtn;
	public UIButton createClanBtn;
	public UIButton saveClanBtn;
	public UIButton browseFlagBtn;
	public ClanToggles joinToggle;
	public ClanToggles inboxToggle;
    public ClanToggles createToggle;
    public ClanToggles myRoomToggle;
    public ClanToggles searchToggle;
	private ClanToggles currentToggle;
	public UISprite blackPixel;
    public UILabel roomNameLabel;	
	public UILabel clanNameHintLabel;
	public UILabel clanDescHintLabel;
	public UILabel searchHintLabel;
	private ClanItem clanItem;
	private ClanItem searchClanItem;
    /// <summary>
    /// Flag id sent with create and edit requests; it changes when a flag is picked.
    /// </summary>
    private string clanFlagId = "1";
    /// <summary>
    /// Sprite name put on the room symbol whenever the create panel opens; it is updated to the
    /// last picked flag.
    /// </summary>
    private string defaultClanImage = "flag-1";
	private IList<GameObject> clanItemList = new List<GameObject>();
	private IList<GameObject> searchClanItemList = new List<GameObject>();
	private UIGrid joinListGrid;
	private UIGrid searchListGrid;	
	public GameObject joinListgridView;
	public GameObject searchListgridView;
	public GameObject clanItemPrefab;
	public GameObject joinPanel;
	public GameObject createPanel;
	public GameObject searchPanel;
	public GameObject flagsPanel;
    public UILabel createClanBtnLabel;
    public UISprite roomSymbol;
    private UIGrid flagsGrid;
	public GameObject flagPrefab;	
	public GameObject flagsUIGridView;
	private FlagItem flagItem;
	/// <summary>
	/// Read from config in Start and shown on the create button; CreateClan compares the user's
	/// coins against it.
	/// </summary>
	public static int createClanPrice;		
	public UILabel nameRequired;
	public UILabel descRequired;
	public UILabel levelRequired;
	/// <summary>
	/// The flag loop runs from 1 up to but not including this value, so 21 gives 20 flags with ids
	/// 1 to 20.
	/// </summary>
	private int flagsCount = 21;
	public UIInput clanName;
	public UIInput clanDesc;
	public UIInput clanRequired;
	public UIInput searchInput;
	public GameObject clanInfoPanel;
	public GameObject clanBoostView;
	public GameObject inboxPanelView;
	public GameObject messageDescPanelView; 
	public GameObject tabsTable;	
	private IList<ClanData> clansData = new List<ClanData>();
	public ClanInfo clanInfo;
	public static ClanDialog instance;
	public bool falseValue = false;
    public bool trueValue = true;
    /// <summary>
    /// Sent as the clan type by both create and edit; nothing in this class changes it.
    /// </summary>
    private int clanTypeValue = 1;
    private IList<GameObject> flagsList = new List<GameObject>();
    /// <summary>
    /// While true, ShowMyRoom reloads the clan info and ActivateJoinView fetches the join list
    /// again; each of them clears it after use. Opening a clan from search results sets it again.
    /// </summary>
    public bool update = true;
    public UIButton createBackFromEditButton;
    public GameObject controlButtonsTableObject;
    public UISprite clanNameInputBg;

	// Use this for initialization
	void Start () {		
		userData = DataManager.GetInstanse().userData;		 		
		gameScene = GameScene.instance;
		
		EventDelegate.Add(closeBtn.onClick, Hide);
		instance = this;	
		createClanPrice = DataManager.GetInstanse().userData.configData.createClanCoins;
		createClanBtnLabel.text = createClanPrice.ToString();
        // A user with no clan gets no my-room tab. The tab row is laid out again so the gap
        // closes.
        if (DataManager.GetInstanse().userData.clanData == null)
        {
            myRoomToggle.gameObject.SetActive(false);
			tabsTable.GetComponent<UIGrid>().Reposition();
        }
		flagsGrid = flagsUIGridView.GetComponent<UIGrid>();

        // In edit mode, the back button returns to the my-room view.
        this.createBackFromEditButton.onClick.Add(new EventDelegate(delegate()
		{
			  this.InitMyRoomView(false);
			
				
		}));
	}

	/// <summary>
	/// Clears the member panel and switches the toggles to my room. With searchUser set, it opens
	/// the search tab filled with the name and runs the search; otherwise it shows my room.
	/// </summary>
	public void InitMyRoomView(bool searchUser = false, string searchUserName = null) {
        ClanMemberItem.ResetCurrentPanel();
		SelectMyRoomButton();	
		RepositionControlButtons();
        this.createBackFromEditButton.gameObject.SetActive(false);
		tabsTable.GetComponent<UIGrid>().Reposition();
		if (searchUser) {
			SelectSearchTab(searchUserName);
			InitSearchView();
		} else {
			ShowMyRoom();	
		}
	}


	
    public void RepositionControlButtons()
    {
        this.controlButtonsTableObject.GetComponent<UIGrid>().Reposition();

    }
	
	public override void Show ()
	{
	    base.Show();
	    // The chat button's collider is turned off while the dialog is open; Hide turns it back
	    // on.
	    GameScene.instance.chatButton.GetComponent<BoxCollider>().enabled = false;
		ResetCreateView();
	}

	public void ResetCreateView() {
		this.clanName.value = string.Empty;
		this.clanNameHintLabel.text = StringsConstants.CLAN_NAME_HINT;
		this.clanDesc.value = string.Empty;
		this.clanDescHintLabel.text = StringsConstants.CLAN_NAME_HINT;
		this.nameRequired.gameObject.SetActive(false);
		this.descRequired.gameObject.SetActive(false);
		
	}
	
	public override void Hide ()
	{
	    base.Hide();
	    gameScene.chatButton.GetComponent<BoxCollider>().enabled = true;
	}
	

	public void ShowMyRoom() {
		joinPanel.SetActive(false);
		inboxPanelView.SetActive(false);
		createPanel.SetActive(false);		
		searchPanel.SetActive(false);
		clanInfoPanel.SetActive(true);
		clanBoostView.SetActive(false);
		if (update && DataManager.GetInstanse().userData.clanData != null) {
			
			clanInfo.InitClanInfo(DataManager.GetInstanse().userData.clanData, false, true);
			update = false;
		}
		
		// The scroll view and grids are reset even when nothing was reloaded.
		clanInfo.membersListPanel.GetComponent<UIScrollView>().ResetPosition();
		clanInfo.membersListGrid.Reposition();
		tabsTable.GetComponent<UIGrid>().Reposition();
		RepositionControlButtons();
	}	

	public void InitJoinList() {
		this.clanInfoPanel.SetActive(false);
		this.createPanel.SetActive(false);
		joinPanel.SetActive(true);
		inboxPanelView.SetActive(false);
		clanBoostView.SetActive(false);
		// The grid is fetched here because SetJoinListItems lays it out once the response arrives.
		// The loading screen shown below is hidden at the end of SetJoinListItems.
		joinListGrid = joinListgridView.GetComponent<UIGrid>();
		
		DialogManager.GetInstance().ShowLoadingScreen();	
		HttpClientManager.RequestObject requestObj = new HttpClientManager.RequestObject();
		requestObj.onSuccess += this.JoinListSuccess; 		
		HttpClientManager.getInstance().GetClandataAsync(requestObj);			

	}

	/// <summary>
	/// Empties the search grid, creates one row per entry in "clans", then ties each row to its
	/// clan by index. Clicking a row opens its info with the second argument true and sets update.
	/// </summary>
	public void InitSearchList(object jsonObject) {
		ClearSearchView();
		searchListGrid = searchListgridView.GetComponent<UIGrid>();
		IDictionary jData = (IDictionary)jsonObject;
		IList<System.Object> resultClan = (List<System.Object>)jData["clans"];
		for (int i = 0; i < resultClan.Count; i++) {
			searchClanItemList.Add(NGUITools.AddChild(searchListgridView, clanItemPrefab));
		}
		
		for (int i = 0; i < resultClan.Count; i++) {
			searchClanItem = searchClanItemList[i].GetComponent<ClanItem>();
			ClanData curClanData = new ClanData((IDictionary)resultClan[i]);
			// If tying a row fails, the error and stack trace are logged and rethrown. The rows
			// after it stay unbound, and the grid is not laid out again.
			try{
			
            searchClanItem.InitClanItem(curClanData);
			EventDelegate.Add(searchClanItem.GetComponent<UIButton>().onClick, delegate() {
				searchPanel.SetActive(false);	
				joinPanel.SetActive(false);				
				inboxPanelView.SetActive(false);				
				clanInfoPanel.SetActive(true);
				clanInfo.InitClanInfo(curClanData, true, true);
				this.update = true;

            });
			}
			catch (Exception e) {UnityEngine.Debug.Log(e.Message);UnityEngine.Debug.Log(e.StackTrace); throw e;}
		}
		searchListGrid.Reposition();
	}

	public void JoinListSuccess(object jsonObject) {
		// The list is built inside RunOnMainThread, so the UI objects are touched from the main
		// thread.
		gameScene.RunOnMainThread(delegate() {
			JoinResult(jsonObject);
        });	
	}
	
	public void JoinResult(object jsonObject) {
		SetJoinListItems(jsonObject);		
	}
	
	public void SetJoinListItems(object jsonObject) {
		IDictionary jData = (IDictionary)jsonObject;
		IList<System.Object> resultClan = (List<System.Object>)jData["clans"];
		
		// Every item is created before the grid is laid out.
		CreateJoinItems(resultClan.Count);
		joinListGrid.Reposition();
		
		
		for (int i = 0; i < resultClan.Count; i++) {
			clanItem = clanItemList[i].GetComponent<ClanItem>();
            ClanData curClanData = new ClanData((IDictionary)resultClan[i]);
            // Each parsed clan is also added to clansData.
            clansData.Add(curClanData);
			try{
			clanItem.InitClanItem(curClanData);
			
			// curClanData is declared inside the loop, so each click handler keeps its own clan.
			EventDelegate.Add(clanItem.GetComponent<UIButton>().onClick, delegate() {
				joinPanel.SetActive(false);				
				inboxPanelView.SetActive(false);				
				clanInfoPanel.SetActive(true);
				clanInfo.InitClanInfo(curClanData, false,true); 
					RepositionControlButtons();
				
			});
			}
			catch (Exception e) {UnityEngine.Debug.Log(e.Message);UnityEngine.Debug.Log(e.StackTrace); throw e;}
		}
		DialogManager.GetInstance().HideLoadingScreen();
	}
	
	/// <summary>
	/// Destroys the old items and clears the list before adding JoinItemsCount new ones, so list
	/// indexes match the new rows. A count of 0 leaves the grid empty.
	/// </summary>
	public void CreateJoinItems(int JoinItemsCount) {
		for (int i = 0; i < clanItemList.Count; i ++) {
			NGUITools.Destroy(clanItemList[i]);
		}
		
		clanItemList.Clear();
		
		for (int i = 0; i < JoinItemsCount; i++) {
			clanItemList.Add(NGUITools.AddChild(joinListgridView, clanItemPrefab));
		}
	}

	/// <summary>
	/// isLeave forces a new fetch; without it, the list is fetched again only while update is true.
	/// </summary>
	public void ActivateJoinView(bool isLeave) {
		joinPanel.SetActive(true);
		inboxPanelView.SetActive(false);
		createPanel.SetActive(false);
		clanInfoPanel.SetActive(false);
		flagsPanel.SetActive(false);
		searchPanel.SetActive(false);
		clanBoostView.SetActive(false);		
		SelectJoinButton();
		if (isLeave || this.update) {
			InitJoinList();
			this.update = false;
		}
		RepositionControlButtons();
		tabsTable.GetComponent<UIGrid>().Reposition();

	}
	
	public void ActivateInboxView() {
		inboxPanelView.SetActive(true);
		joinPanel.SetActive(false);
		createPanel.SetActive(false);
		clanInfoPanel.SetActive(false);
		flagsPanel.SetActive(false);
		searchPanel.SetActive(false);
		clanBoostView.SetActive(false);
        SelectInboxButton();
		RepositionControlButtons();
		tabsTable.GetComponent<UIGrid>().Reposition();
	}

	public void ActivateSearchView() {
		joinPanel.SetActive(false);
		inboxPanelView.SetActive(false);
		createPanel.SetActive(false);
		clanInfoPanel.SetActive(false);
		flagsPanel.SetActive(false);
		searchPanel.SetActive(true);
		clanBoostView.SetActive(false);
	}
	
	public void SetSearchHint(int count) {
		// A count of zero or less shows the no-result text; any result clears the hint.
		if (count <= 0) {
			searchHintLabel.text = StringsConstants.NO_CHAT_ROOM_RESULT;
		} else {
			searchHintLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Unlike ActivateJoinView, the path without a search always fetches the list again.
	/// </summary>
	public void JoinTabSelected(bool searchUser = false, string searchUserName = null) {
		SelectJoinButton();		
		if (searchUser) {
			SelectSearchTab(searchUserName);
			InitSearchView();
		} else {
			InitJoinList();
			this.update = false;
		}
	}

    public void SelectJoinButton()
    {
        this.createToggle.gameObject.SetActive(true);
        this.joinToggle.gameObject.SetActive(true);
        this.searchToggle.gameObject.SetActive(true);
        // The my-room tab is hidden while the other tabs are in use; SelectMyRoomButton hides join
        // and create instead.
        this.myRoomToggle.gameObject.SetActive(false);
		clanInfoPanel.SetActive(false);
		searchPanel.SetActive(false);
		flagsPanel.SetActive(false);
		clanBoostView.SetActive(false);
        SelectToggle(this.joinToggle);
        this.tabsTable.GetComponent<UIGrid>().Reposition();
        this.RepositionControlButtons();

    }

    public void SelectInboxButton()
    {
        this.createToggle.gameObject.SetActive(true);
        this.joinToggle.gameObject.SetActive(true);
        this.searchToggle.gameObject.SetActive(true);
        this.myRoomToggle.gameObject.SetActive(false);
        this.inboxToggle.gameObject.SetActive(true);
		clanInfoPanel.SetActive(false);
		searchPanel.SetActive(false);
		flagsPanel.SetActive(false);
		clanBoostView.SetActive(false);
		joinPanel.SetActive(false);
        SelectToggle(this.inboxToggle);
        this.tabsTable.GetComponent<UIGrid>().Reposition();
        this.RepositionControlButtons();

    }

	/// <summary>
	/// Edit mode locks the name input (disabled, hidden, no collider) and shows Save in place of
	/// Create; SaveClan sends no name. Only create mode moves the selected toggle.
	/// </summary>
	public void SelectCreateClanButton(bool isEditMode) {
		if (isEditMode) {
			this.clanName.enabled = false;
            this.clanNameInputBg.gameObject.SetActive(false);
			this.clanName.hideInput = true;
			this.clanName.GetComponent<Collider>().enabled = false;
			this.clanNameHintLabel.text = string.Empty;
			this.saveClanBtn.gameObject.SetActive(true);
			this.createClanBtn.gameObject.SetActive(false);
		} else {
			SelectToggle(this.createToggle);
			this.clanName.enabled = true;
            this.clanNameInputBg.gameObject.SetActive(true);
			this.clanName.hideInput = false;
			this.clanName.GetComponent<Collider>().enabled = true;
			this.saveClanBtn.gameObject.SetActive(false);
			this.createClanBtn.gameObject.SetActive(true);
		}
		
	}

	public void SelectSearchButton() {
		searchPanel.SetActive(true);
		createPanel.SetActive(false);
		joinPanel.SetActive(false);
		inboxPanelView.SetActive(false);
		clanInfoPanel.SetActive(false);
		flagsPanel.SetActive(false);
		clanBoostView.SetActive(false);
		SelectToggle(this.searchToggle);
	}

	public void SelectMyRoomButton() {
        this.myRoomToggle.gameObject.SetActive(true);
        this.joinToggle.gameObject.SetActive(false);
        this.createToggle.gameObject.SetActive(false);

		SelectToggle(this.myRoomToggle);
	}

	/// <summary>
	/// Selecting the current toggle again does nothing. Otherwise the previous toggle is deselected
	/// first, so only one shows as selected.
	/// </summary>
	public void SelectToggle(ClanToggles toggle) {
		if (this.currentToggle == toggle) {
			return;
		}
		
		if (this.currentToggle != null) {
			this.currentToggle.Deselect();
		}
		

		toggle.Select();
		this.currentToggle = toggle;
		
	}

	/// <summary>
	/// With the default empty name, the search box is cleared.
	/// </summary>
	public void SelectSearchTab(string clubName = "") {
        this.createBackFromEditButton.gameObject.SetActive(false);
		ClearSearchView();
		searchInput.value = clubName;	
		SelectSearchButton();
	}

	public void InitSearchView() {
		// An empty box sends no request and shows no loading screen.
		if (searchInput.value != string.Empty) {
			DialogManager.GetInstance().ShowLoadingScreen();

            ClanManager.GetInstance().searchClansByName(searchInput.value);
		}
	}
	
	/// <summary>
	/// Resets the room symbol to the last chosen flag. The browse handler list is cleared first so
	/// repeated calls don't pile up handlers, and the new handler keeps isEdit so flag picking
	/// returns to the same mode.
	/// </summary>
	public void CreateClanTabSelected(bool isEdit) {		
        roomSymbol.spriteName = defaultClanImage;
	    joinPanel.SetActive(false);
		inboxPanelView.SetActive(false);
		clanInfoPanel.SetActive(false);
		searchPanel.SetActive(false);
		createPanel.SetActive(true);
		flagsPanel.SetActive(false);
		clanBoostView.SetActive(false);
		SelectCreateClanButton(isEdit);
		browseFlagBtn.onClick.Clear();
		EventDelegate.Add(browseFlagBtn.onClick, delegate() {
			InitFlagView(isEdit);
		});
		if (isEdit) {
			this.createBackFromEditButton.gameObject.SetActive(true);
			this.clanName.enabled = false;
            this.clanNameInputBg.gameObject.SetActive(false);
			this.clanName.GetComponent<Collider>().enabled = false;
			this.clanName.hideInput = true;
			// In edit mode, the hints show the current clan's name and description as they appear
			// in ClanInfo.
			this.clanNameHintLabel.text = this.clanInfo.clanNameLABEL.text;
			this.clanDescHintLabel.text = this.clanInfo.clanDescription.text;
		} else {
			this.clanName.GetComponent<Collider>().enabled = true;
            this.clanName.enabled = true;
            this.clanNameInputBg.gameObject.SetActive(true);
			this.clanName.hideInput = false;
		}
	}
	
	/// <summary>
	/// Destroys the old flags, then builds one per id in order.
	/// </summary>
	public void InitFlagView(bool isEditMode) {				
		ClearFlagView();
		createPanel.SetActive(false);
        this.createBackFromEditButton.gameObject.SetActive(false);
		flagsPanel.SetActive(true);
		for (int i = 1; i < flagsCount; i++) {
            
			GameObject flag = NGUITools.AddChild(flagsUIGridView, flagPrefab);
			FlagItem flagItem = flag.GetComponent<FlagItem>();
			flagItem.Init(i);
			// Picking a flag stores its imageId, makes the sprite name from ClanData.FLAG plus
			// that id, and reopens create/edit, which puts this name on the symbol.
			EventDelegate.Add(flagItem.GetComponent<UIButton>().onClick, delegate() {
				this.clanFlagId = flagItem.imageId;				
                roomSymbol.spriteName = ClanData.FLAG + clanFlagId;
				defaultClanImage = ClanData.FLAG + clanFlagId;
				CreateClanTabSelected(isEditMode);				
			});
		}
		flagsGrid.Reposition();
        // Cleared first so only one back handler exists.
        flagsBackBtn.onClick.Clear();
        EventDelegate.Add(flagsBackBtn.onClick, delegate()
        {
            if (!isEditMode)
            {
                CreateClanTabSelected(false);
            }
            else
            {
                CreateClanTabSelected(true);
            }
        });
		
	}

	/// <summary>
	/// Acts only when the input is valid and the user has enough coins. It records the action,
	/// shows loading, and sends the name, flag, description, type and level. An empty level field
	/// sends 0.
	/// </summary>
	public void CreateClan() {
		bool validInputData = validateInputData(false);
		int level = 0;
		if (validInputData) {
			if (userData.coin >= createClanPrice) {
				ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_CREATE_CLAN);
				
				DialogManager.GetInstance().ShowLoadingScreen();
				if (clanRequired.value.Equals(string.Empty)) {
					level = 0;
				} else {
					// validateInputData has already checked this field with Util.isInteger.
					level = int.Parse(clanRequired.value);
				}
				ClanManager.GetInstance().createClan(clanName.value, clanFlagId, clanDesc.value, clanTypeValue.ToString(), level.ToString());
			} else if (userData.coin < createClanPrice) {
				Util.ShowToastMassage(StringsConstants.OUT_OF_COINS, Color.white, UtilConstants.TOAST_TIME);
			}
		}				
	}

	public void SaveClan() {
		bool validInputData = validateInputData(true);
		int level = 0;
		if (validInputData) {
			if (clanRequired.value.Equals(string.Empty)) {
				level = 0;
			} else {
				level = int.Parse(clanRequired.value);
			}
            DialogManager.GetInstance().ShowLoadingScreen();
			// The description sent is read from clanDescHintLabel.text. The level is passed as a
			// string and the type as an int.
			ClanManager.GetInstance().editClan(clanFlagId, clanDescHintLabel.text, clanTypeValue, level.ToString());			
		}

	}

	/// <summary>
	/// An empty name fails only outside edit mode, and then both required markers appear. The
	/// description is not checked. A non-null level must pass Util.isInteger.
	/// </summary>
	private bool validateInputData(bool editMode) {
		bool validClanName = true;
		bool validClanDesc = true;
		bool validClanRequiredLevel = true;
		if (!editMode && clanName.value.Length <= 0) {
			nameRequired.gameObject.SetActive(true);
			descRequired.gameObject.SetActive(true);
			validClanName = false;
		} 
	
	
		if (clanRequired.value != null && !Util.isInteger(clanRequired.value)) {
			validClanRequiredLevel = false;
		} 
		
		if (validClanName && validClanDesc && validClanRequiredLevel) {
			return true;
		}
		return false;
	}
	
	public void ClearFlagView() {
		// Destroys child 0 again and again until the grid has no children.
		while (flagsUIGridView.transform.childCount > 0) {
			NGUITools.Destroy(flagsUIGridView.transform.GetChild(0).gameObject);
		}
	}
	
	public void ClearJoinView() {
		while (joinListgridView.transform.childCount > 0) {
			NGUITools.Destroy(joinListgridView.transform.GetChild(0).gameObject);
		}
	}
	
	public void ClearSearchView() {
		while (searchListgridView.transform.childCount > 0) {
			NGUITools.Destroy(searchListgridView.transform.GetChild(0).gameObject);
		}
		
		if (searchClanItemList.Count > 0) {
			searchClanItemList.Clear();
		}
	}
    public string ClanFlagId
    {
        get { return this.clanFlagId;  }
    }

    /// <summary>
    /// Opens info for the given clan with both flags false, without changing any toggles.
    /// </summary>
    public void OpenClanInfo(ClanData clanData)
    {
        this.joinPanel.SetActive(false);
        this.inboxPanelView.SetActive(false);
        this.clanInfoPanel.SetActive(true);
        this.clanInfo.InitClanInfo(clanData, false, false);
        this.tabsTable.GetComponent<UIGrid>().Reposition();
    }

}
