/*
 * Shows one clan member row and the actions the viewing user may take on that member. Clicking the
 * row opens its control panel, and the static currentPanel remembers the open one so that opening
 * another row closes it. Which buttons appear depends on the viewer's rank from ClanManager and on
 * the member's role. Each action asks for confirmation, then calls ClanManager.promoteOrDemoteUser
 * with a target role and a chat message type while a loading screen shows.
 */
using UnityEngine;
using data;
using util;
using manager;
using System;

public class ClanMemberItem : MonoBehaviour
{
    public ClanMemberData clanMemberData;

    public UILabel memberLevelLABEL;
    public UILabel memberNameLABEL;
    public UILabel memberGradeInClanLABEL;
    public UIButton visitButton;
    public UIButton promoteButton;
    public UIButton demoteButton;
    public UIButton kickOutButton;
    public UIButton banButton;
    private ClanData clanData;
    public UITable controlPanel;
    public ClanInfo clanInfo;
    

    /// <summary>
    /// Shared across rows: the control panel opened last, which ResetCurrentPanel hides.
    /// </summary>
    private static GameObject currentPanel;

    /// <summary>
    /// Set from GameScene.instance in InitMemberItem and used by Visit.
    /// </summary>
    public static GameScene scene { get; set; }

    
    public void InitMemberItem(ClanMemberData clanMemberData, ClanData clanData, ClanInfo clanInfo)
    {
        this.clanMemberData = clanMemberData;
        this.clanData = clanData;
        this.clanInfo = clanInfo;

        memberLevelLABEL.text = clanMemberData.level.ToString();
        memberNameLABEL.text = clanMemberData.name.ToString();
        scene = GameScene.instance;
        UpdateRole(clanMemberData.role);

        EventDelegate.Add(GetComponent<UIButton>().onClick, InitMemberItemListener);
    }

    public void UpdateRole(string role)
    {
        // Only the label gets the display string; clanMemberData.role is not changed here.
        if (role.Equals(ClanMemberData.ROLE_CO_OWNER))
        {
            role = StringsConstants.CO_OWNER;
        }
        memberGradeInClanLABEL.text = role;
        // Closes the open panel when it belongs to this row. For the user's own row it closes
        // whichever panel is open.
        if (currentPanel == controlPanel.gameObject  || clanMemberData.userId.Equals(DataManager.GetInstanse().userData.id) )
        {
            ResetCurrentPanel();
        }
    }

    public static void ResetCurrentPanel()
    {
        if (currentPanel != null)
            currentPanel.SetActive(false);
    }
    public void InitMemberItemListener()
    {
        ResetCurrentPanel();
        controlPanel.gameObject.SetActive(true);
        currentPanel = controlPanel.gameObject;
        
        if (!clanMemberData.userId.Equals(DataManager.GetInstanse().userData.id))
        {
            visitButton.gameObject.SetActive(true);
        }

        // An owner may demote, kick or ban co-owners, and promote, kick or ban members. For any
        // other role the buttons stay as they were.
        if (ClanManager.GetInstance().isOwner(clanData))
        {
            if (clanMemberData.role.Equals(ClanMemberData.ROLE_CO_OWNER))
            {
                promoteButton.gameObject.SetActive(false);
                demoteButton.gameObject.SetActive(true);
                kickOutButton.gameObject.SetActive(true);
                banButton.gameObject.SetActive(true);
            }
            else if (clanMemberData.role.Equals(ClanMemberData.ROLE_MEMBER))
            {
                promoteButton.gameObject.SetActive(true);
                kickOutButton.gameObject.SetActive(true);
                demoteButton.gameObject.SetActive(false);
                banButton.gameObject.SetActive(true);
            }
        }
        
        else if (ClanManager.GetInstance().isCoOwner(clanData))
        {
            if (clanMemberData.role.Equals(ClanMemberData.ROLE_MEMBER))
            {
                promoteButton.gameObject.SetActive(true);
                kickOutButton.gameObject.SetActive(true);
                demoteButton.gameObject.SetActive(false);
                banButton.gameObject.SetActive(false);
            }
            else
            {
                promoteButton.gameObject.SetActive(false);
                kickOutButton.gameObject.SetActive(false);
                demoteButton.gameObject.SetActive(false);
                banButton.gameObject.SetActive(false);
            }
        }

        else
        {
            promoteButton.gameObject.SetActive(false);
            kickOutButton.gameObject.SetActive(false);
            demoteButton.gameObject.SetActive(false);
            banButton.gameObject.SetActive(false);
        }
        // Relayouts the table after the button states change.
        controlPanel.Reposition();
    }

    /// <summary>
    /// Points HttpClientManager at the member and asks the scene for the member's cage. The cage id
    /// is null when Cages is null, or else the first cage's id. Then the clan dialog closes.
    /// </summary>
    public void Visit()
    {
        HttpClientManager.getInstance().cageOwnerId = clanMemberData.userId;
        FriendData neighbor = new FriendData();
        neighbor.FirstName = clanMemberData.name;
        neighbor.Id = clanMemberData.userId;
        if (neighbor.Cages == null)
        {
            scene.setCage(neighbor, null);
        }
        else
        {
            scene.setCage(neighbor, neighbor.Cages[0].userCageId);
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
        ClanDialog.instance.Hide();
    }

    public void Promote()
    {
        // OK runs PromoteUser; cancel only closes the alert.
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.SURE_TO_PROMOTE, clanMemberData.name),
                StringsConstants.ok,
                StringsConstants.cancel,
                false,
                () =>
                {
                    PromoteUser();
                },
                () =>
                {
                    DialogManager.GetInstance().HideAlertDialog();
                });
    }

    public void PromoteUser()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        // Promotion sets the role to co-owner and posts a promote chat entry for the clan. The
        // alert closes right after the request is sent.
        ClanManager.GetInstance().promoteOrDemoteUser(clanData, clanMemberData, ClanMemberData.ROLE_CO_OWNER,
               ChatItemData.TYPE_PROMOTE, clanData.clanId);
        DialogManager.GetInstance().HideAlertDialog();
    }

    public void Demote()
    {
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.SURE_TO_DEMOTE, clanMemberData.name),
             StringsConstants.ok,
             StringsConstants.cancel,
             false,
             () =>
             {
                 DemoteUser();
             },
             () =>
             {
                 DialogManager.GetInstance().HideAlertDialog();
             });
    }

    public void DemoteUser()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        // Demotion returns the member to plain member with a demote chat entry.
        ClanManager.GetInstance().promoteOrDemoteUser(clanData, clanMemberData, ClanMemberData.ROLE_MEMBER,
               ChatItemData.TYPE_DEMOTE, clanData.clanId);
        DialogManager.GetInstance().HideAlertDialog();


    }

    public void KickOut()
    {
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.SURE_TO_KICK_OUT, clanMemberData.name), 
            StringsConstants.ok,
            StringsConstants.cancel,
            false,
            () =>
            {
                KickOutUser();
                
            },
            () =>
            {
                DialogManager.GetInstance().HideAlertDialog();
            });
    }

    public void KickOutUser()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        // Kicks reuse the role-change call with the kick role and kick chat type.
        ClanManager.GetInstance().promoteOrDemoteUser(clanData, clanMemberData, ClanMemberData.ROLE_KICK,
              ChatItemData.TYPE_KICK, clanData.clanId);
        DialogManager.GetInstance().HideAlertDialog();
    }

    public void Ban()
    {
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.SURE_TO_BAN, clanMemberData.name), 
            StringsConstants.ok,
            StringsConstants.cancel,
            false,
            () =>
            {
                BanUser();
            },
            () =>
            {
                DialogManager.GetInstance().HideAlertDialog();
            });
    }

    public void BanUser()
    {
        DialogManager.GetInstance().ShowLoadingScreen();
        // Bans likewise, with the ban role and ban chat type.
        ClanManager.GetInstance().promoteOrDemoteUser(clanData, clanMemberData, ClanMemberData.ROLE_BAN,
          ChatItemData.TYPE_BAN, clanData.clanId);
        DialogManager.GetInstance().HideAlertDialog();
    }
}
