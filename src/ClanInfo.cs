/*
 * Drives the clan details panel: header labels, the join, leave and edit buttons chosen by the
 * user's relation to the shown clan, a grid of member rows, and an experience bar with the current
 * boost. InitClanInfo runs first and stores clanData and gameScene, which the other methods read.
 * Member rows are ClanMemberItem prefabs kept in membersItems alongside the grid's children. The
 * member count label is recomputed from clanData's member list when rows are added or removed.
 * Joining and leaving go through a confirmation dialog before ClanManager is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using util;

public class ClanInfo : MonoBehaviour
{
    public ClanData clanData;
    public System.Collections.Generic.IList<ClanMemberData> clanMembers;

    /// <summary>
    /// Mirrors the rows under membersListGrid; RemoveMemberItem and UpdateItemRole search it by
    /// userId.
    /// </summary>
    public IList<ClanMemberItem> membersItems = new List<ClanMemberItem>();

    public UISprite clanIcon;
    public UILabel clanNameLABEL;
    public UILabel membersCountLABEL;
    public UILabel clanTypeLabel;
    public UILabel clanDescription;
    public UIButton joinButton;
    public UIButton leaveButton;
    public UIButton editButton;
    public UIButton backButton;
    public UIButton boostInfoButton;
    public UIGrid membersListGrid;
    public UIPanel membersListPanel;
    public GameObject memberItemPrefab;

    public UILabel requiredRating;
    public UILabel clanLevel;
    public UILabel clanExp;
    public UILabel currentBoost;
    public UISlider clanExpSlider;
    public UILabel sliderLabel;

    public GameObject boostContainer;
    

    /// <summary>
    /// Set by InitClanInfo; decides where the back button leads.
    /// </summary>
    private bool isFromSearch;

    private string lastMemberID = "-1";
    private GameScene gameScene;

    /// <summary>
    /// Renders as current/max members, e.g. "12/30".
    /// </summary>
    string membersCountFormat = "{0}/{1}";
    
    void Start()
    {
        // Goes to the search view when the panel came from search or shows the user's own clan;
        // otherwise it returns to the join view.
        EventDelegate.Add(backButton.onClick, () =>
        {
            if (isFromSearch || DataManager.GetInstanse().userData.getClanId().Equals(clanData.clanId))
            {
                ClanDialog.instance.ActivateSearchView();
            }
            else
            {
                ClanDialog.instance.ActivateJoinView(false);
            }
        });
    }

    void Update()
    {

    }

    public void InitClanInfo(ClanData clanData, bool isFromSearch, bool createItems = false)
    {
        gameScene = GameScene.instance;
        this.clanData = clanData;
        clanMembers = clanData.getMembersDataList();
        this.isFromSearch = isFromSearch;

        // The back button is first hidden for users in a clan, then forced back on below when the
        // panel came from search.
        if (DataManager.GetInstanse().userData.clanData != null)
        {
            backButton.gameObject.SetActive(false);  
        }
        else
        {
            backButton.gameObject.SetActive(true);
        }
        if (DataManager.GetInstanse().userData.configData.canShowClubExp)
        {
            boostContainer.gameObject.SetActive(true);
        }
        else
        {
            boostContainer.gameObject.SetActive(false);
        }
        if (isFromSearch)
        {
            backButton.gameObject.SetActive(true);
        }

        if (clanData.clanTypeId == 1)
        {
            joinButton.gameObject.SetActive(true);
        }

        // Each branch sets both join and leave. Own clan shows leave, plus edit for the owner. No
        // clan shows join only. Another clan shows neither.
        if (DataManager.GetInstanse().userData.clanData != null && DataManager.GetInstanse().userData.getClanId().Equals(clanData.clanId))
        {
            joinButton.gameObject.SetActive(false);
            leaveButton.gameObject.SetActive(true);
            if (ClanManager.GetInstance().isOwner(clanData))
            {
                editButton.gameObject.SetActive(true);
            }

        }
        else if (DataManager.GetInstanse().userData.clanData == null)
        {
            joinButton.gameObject.SetActive(true);
            leaveButton.gameObject.SetActive(false);
            editButton.gameObject.SetActive(false);
        }
        else
        {
            joinButton.gameObject.SetActive(false);
            leaveButton.gameObject.SetActive(false);
            editButton.gameObject.SetActive(false);
        }

        // A null icon leaves the current sprite in place.
        if (clanData.icon != null)
        {
            clanIcon.spriteName = clanData.icon;
        }

        clanNameLABEL.text = clanData.name;
        clanTypeLabel.text = clanData.getClanAccessability();
        clanDescription.text = clanData.description;


        requiredRating.text = clanData.requiredRating.ToString();
        clanLevel.text = clanData.clanLevel.ToString();
        clanExp.text = clanData.clanExp.ToString();


        // Rows are rebuilt only on request; by default the existing rows stay.
        if (createItems)
            CreateClanMembersItems();

        //init Exp
        SetClanExpSlider();
    }

    /// <summary>
    /// Hides every other ClanDialog panel, fills the boost view for this clan's level, and hooks
    /// its back button to ShowMyRoom.
    /// </summary>
    public void  ShowClubBoostView()
    {
        ClanDialog.instance.clanBoostView.SetActive(true);
        ClanDialog.instance.joinPanel.SetActive(false);
        ClanDialog.instance.clanInfoPanel.SetActive(false);
        ClanDialog.instance.searchPanel.SetActive(false);
        ClanDialog.instance.createPanel.SetActive(false);
        ClanDialog.instance.flagsPanel.SetActive(false);
        ClanDialog.instance.clanBoostView.GetComponent<BoostInfo>().InitBoostInfoDialog(DataManager.GetInstanse().userData.clanLevelDataList, clanData.clanLevel);
        EventDelegate.Add(ClanDialog.instance.clanBoostView.GetComponent<BoostInfo>().backBtn.onClick, ClanDialog.instance.ShowMyRoom);
    }

    /// <summary>
    /// Returns the first boost value of the level entry matching clanData.clanLevel, or 0 when no
    /// entry matches. If levels repeat, the last match wins. Example: level 3 whose first boost is
    /// 10 gives 10.
    /// </summary>
    public int GetCurrentBoostValue()
    {
        int boost = 0;
        
        for (int i = 0; i < DataManager.GetInstanse().userData.clanLevelDataList.Count; i++)  
        {
            if (DataManager.GetInstanse().userData.clanLevelDataList[i].Level == clanData.clanLevel)
            {
                boost = (DataManager.GetInstanse().userData.clanLevelDataList[i]).ClanBoostsList[0].ClubBoostValue;
            }
        }
     
        return boost;
    }

    /// <summary>
    /// Adds exp to the user's clan data, parsed with int.Parse, so non-numeric text throws
    /// FormatException. The bar and the level check then read this panel's clanData, so they see
    /// the gain only when it is the same object as the user's clan data.
    /// </summary>
    public void ChangeClanExpAndLevel(string exp)
    {
        IList<ClanLevelData> clanLevelDataList = DataManager.GetInstanse().userData.clanLevelDataList;
        DataManager.GetInstanse().userData.clanData.clanExp += int.Parse(exp);
        clanExp.text = DataManager.GetInstanse().userData.clanData.clanExp.ToString();
        for (int i = 0; i < clanLevelDataList.Count; i++)
        {
            if (clanData.clanLevel == clanLevelDataList[i].Level)
            {
                float minExp = (DataManager.GetInstanse().userData.clanLevelDataList[i]).MinExp;
                if (i < clanLevelDataList.Count-1)
                {
                    // Progress within a level runs up to the next level's MinExp. Example: MinExp
                    // 100, next MinExp 300 and exp 250 give 0.75 and the label "250/300". minExp
                    // is a float, so this is not integer division.
                    clanExpSlider.value = (clanData.clanExp - minExp)/(clanLevelDataList[i + 1].MinExp - minExp);
                    sliderLabel.text = clanData.clanExp + "/" + (clanLevelDataList[i+1].MinExp);
                    // The level rises by one only when exp exceeds the next MinExp: 300 keeps the
                    // level, 301 raises it. When clanData is the user's clan data, the loop's next
                    // pass matches the new level and recomputes the bar for it.
                    if (clanLevelDataList[i + 1].MinExp < clanData.clanExp)
                    {
                        DataManager.GetInstanse().userData.clanData.clanLevel += 1;
                        clanLevel.text = (DataManager.GetInstanse().userData.clanData.clanLevel).ToString();
                        gameScene.clubLevelLabel.text = (DataManager.GetInstanse().userData.clanData.clanLevel).ToString();
                    }
                }
                else
                {
                    // The top level has no next entry, so its own MaxExp ends the bar.
                    clanExpSlider.value = (clanData.clanExp - minExp)/(clanLevelDataList[i].MaxExp-minExp);
                    sliderLabel.text = clanData.clanExp + "/" + (clanLevelDataList[i].MaxExp);
                }
            }
        }
        // Refreshed after any level change, so the boost shown matches the new level.
        currentBoost.text = "+" + (GetCurrentBoostValue()).ToString() + "%";
    }

    /// <summary>
    /// Sets the bar from clanData alone, against the current level's own MaxExp. Example: MinExp
    /// 100, MaxExp 300 and exp 250 give 0.75 and "250/300". If no level entry matches, only the
    /// boost label changes, to +0%.
    /// </summary>
    public void SetClanExpSlider()
    {
        IList<ClanLevelData> clanLevelDataList = DataManager.GetInstanse().userData.clanLevelDataList;
        for (int i = 0; i < clanLevelDataList.Count; i++)
        {
            if (clanData.clanLevel == clanLevelDataList[i].Level)
            {
                float minExp = (DataManager.GetInstanse().userData.clanLevelDataList[i]).MinExp;
                if (i < clanLevelDataList.Count - 1)
                {
                    clanExpSlider.value = (clanData.clanExp - minExp) / (clanLevelDataList[i].MaxExp - minExp);
                    sliderLabel.text = clanData.clanExp + "/" + (clanLevelDataList[i].MaxExp);
                }
                else
                {
                    clanExpSlider.value = (clanData.clanExp - minExp) / (clanLevelDataList[i].MaxExp - minExp);
                    sliderLabel.text = clanData.clanExp + "/" + (clanLevelDataList[i].MaxExp);
                }
            }
        }
        currentBoost.text = "+" + (GetCurrentBoostValue()).ToString() + "%";
    }
    
    /// <summary>
    /// Does nothing until InitClanInfo has stored gameScene. Passes the matching level's boost list
    /// with Level + 1 as the level argument.
    /// </summary>
    public void InitBoostDialog()
    {
        if (gameScene != null)
        {
            gameScene.boostInfoDialogScript.Show();
            for (int i = 0; i < DataManager.GetInstanse().userData.clanLevelDataList.Count; i++)
            {
                if (clanData.clanLevel == DataManager.GetInstanse().userData.clanLevelDataList[i].Level)
                {
                    gameScene.boostInfoDialogScript.InitBoostInfoDialog(DataManager.GetInstanse().userData.clanLevelDataList[i].ClanBoostsList, DataManager.GetInstanse().userData.clanLevelDataList[i].Level + 1);
                }
            }
        }   
    }
	
    /// <summary>
    /// AddMemberItem sets the count label once per row, so an empty list needs the 0/max text set
    /// here.
    /// </summary>
    public void CreateClanMembersItems()
    {
        ClearMembersView();
        for (int i = 0; i < clanMembers.Count; i++)
        {
            AddMemberItem(clanMembers[i]);
        }
        if (clanMembers.Count == 0)
        {
            membersCountLABEL.text =
                string.Format(membersCountFormat, 0, DataManager.GetInstanse().userData.configData.maxMembersInClan);
        }
    }


    public void AddMemberItem(ClanMemberData data)
    {
        // Instantiates the prefab under the grid and initialises it with this panel as its owner.
        // The count shown comes from clanData's member list, not from membersItems.
        ClanMemberItem memberItem = NGUITools.AddChild(membersListGrid.gameObject, memberItemPrefab).GetComponent<ClanMemberItem>();
        memberItem.InitMemberItem(data, clanData, this);
        membersItems.Add(memberItem);

        if (clanData != null)
        {
            membersCountLABEL.text =
                string.Format(membersCountFormat, clanData.getMembersDataList().Count,
                    DataManager.GetInstanse().userData.configData.maxMembersInClan);
        }
        membersListGrid.Reposition();
        
    }

    public void RemoveMemberItem(ClanMemberData data)
    {
        // Only the first row with the member's userId is removed. Breaking out right after avoids
        // walking the list once it has shifted.
        for (int i = 0; i < membersItems.Count; i++)
        {
            ClanMemberItem item = membersItems[i];
            if (item.clanMemberData.userId.Equals(data.userId))
            {
                membersItems.Remove(item);
                NGUITools.Destroy(item.gameObject);
                break;
            }
        }


        // Reads clanData's member list, so the count drops only if the member is gone from that
        // list as well.
        if (clanData != null)
        {
        membersCountLABEL.text =
                string.Format(membersCountFormat, clanData.getMembersDataList().Count,
                    DataManager.GetInstanse().userData.configData.maxMembersInClan);
        }
        membersListGrid.Reposition();
    }
    public void UpdateItemRole(ClanMemberData data)
    {
        // Updates every row showing this userId.
        for (int i = 0; i < membersItems.Count; i++)
        {
            if (membersItems[i].clanMemberData.userId.Equals(data.userId))
            {
                membersItems[i].UpdateRole(data.role);
            }
        }
    }

    public void ClearmemberItemsControlPanel()
    {
        for (int i = 0; i < membersItems.Count; i++)
        {
            membersItems[i].controlPanel.gameObject.SetActive(false);
        }
    }

    public void ClearMembersView()
    {
        // NGUITools.Destroy detaches the child immediately, so childCount falls. membersItems is
        // cleared as well, so it never refers to destroyed rows.
        while (membersListGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(membersListGrid.transform.GetChild(0).gameObject);
        }
        membersItems.Clear();
    }

    public void JoinClan()
    {
        // Example: with maxMembersInClan 30, a clan of 30 members is full. The next check compares
        // requiredRating with the user's level.
        if (clanData.getMembersDataList().Count >=
                   DataManager.GetInstanse().userData.configData.maxMembersInClan)
        {
            Util.ShowToastMassage(StringsConstants.CLAN_IS_FULL, Color.white, UtilConstants.TOAST_TIME);
        }
        else if (clanData.requiredRating > DataManager.GetInstanse().userData.level)
        {
            Util.ShowToastMassage(string.Format(StringsConstants.LOW_LEVEL, clanData.requiredRating), Color.white, UtilConstants.TOAST_TIME_SLOW);
        }
        else
        {
            DialogManager.GetInstance().ShowAlertDialog(StringsConstants.JOIN_CLAN, StringsConstants.JOIN_CLAN_TITLE,
                       StringsConstants.ok,
                        StringsConstants.cancel,
                        false,
                        JoinToClan,
                        DialogManager.GetInstance().HideAlertDialog);
        }

       
    }

    /// <summary>
    /// Runs from the confirm button. The loading screen stays while ClanManager handles the join,
    /// and the alert closes.
    /// </summary>
    public void JoinToClan()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        ClanManager.GetInstance().joinClan(clanData);
        DialogManager.GetInstance().HideAlertDialog();
    }

    public void LeaveClan()
    {
        // An owner may leave only as the sole member; everyone else gets the confirmation.
        if (ClanManager.GetInstance().isOwner(clanData) && clanData.getMembersDataList().Count > 1)
        {
            Util.ShowToastMassage(StringsConstants.CANT_LEAVE_MESSAGE, Color.white, UtilConstants.TOAST_TIME);
        }
        else
        {
            DialogManager.GetInstance().ShowAlertDialog(StringsConstants.LEAVE_CLAN, StringsConstants.LEAVE_CLAN_TITLE,
               StringsConstants.ok,
               StringsConstants.cancel,
               false,
               LeaveFromClan,
               DialogManager.GetInstance().HideAlertDialog);
        }
    }

    public void LeaveFromClan()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        ClanManager.GetInstance().leaveClan(clanData);
        // The chat notification is cleared only when a Chat instance is present.
        if (Chat.instance != null)
        {
            Chat.instance.hideNotificationImage();
        }
        DialogManager.GetInstance().HideAlertDialog();
    }
}
