/*
 * Shows the reward dialog for a completed goal: InitRewardView takes a reward list whose first
 * entry carries the goal, fills the title and goal icon, and lays out one tilted card per
 * non-chest reward in a table. If a chest reward is present, the big layout with a chest image,
 * count and a button into the shop's chest view is used; otherwise the small layout is used.
 * Images are not loaded directly: setters raise flags and store URLs, and Update issues the loads
 * through AssetManager, whose callbacks assign textures from DataLoader's cache. Hide clears
 * titles, textures and the goal so the next show starts empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using loader;
using manager;
using item;
using util;

public class GoalsRewardDialogNew : Dialog
{

	public GameObject gridView;
    public GameObject giftItemPrefab;
    private UITable uiGrid;
    private GiftItem giftItem;
    /// <summary>
    /// Cards created by CreateRewardItem, kept so Hide can clear their textures; emptied by
    /// ClearrewardView.
    /// </summary>
    IList<RewardItem> questRewardItemList = new List<RewardItem>();
    public UILabel rewardTitle;
    public UILabel chestCount;
    public UITexture IconTextureGoal;
    /// <summary>
    /// Request flags read by Update; setting one makes the next frame start a load for that image.
    /// </summary>
    bool downloadImageGoal = false;
    bool downloadImageChest = false;
    public GoalData goalData = null;
    public UISprite chestContainerBg;
    public UITexture chestImageBig;
    public UISprite bg;
    public GameObject rewardsView;
    public GameObject HorizontalGridSmallPos;
    public GameObject HorizontalGridBigPos;
    public UIButton goToChestButton;
    IList<RewardData> questsList = new List<RewardData>();

    public UILabel rewardstext;
    public UILabel goalCompletedText;
    public UILabel okBtnLabel;
    public UILabel openChestBtnLabel;

    string imgUrlChest = string.Empty;
    string pathChest = string.Empty;
    string imgUrlGoal = string.Empty;
    string pathGoal = string.Empty;

    /// <summary>
    /// The setter ignores assigned values, so this dialog always reports the reward sound.
    /// </summary>
    public override string openDialogSoundName
    {
        get{
            return SoundManager.REWARD_DIALOG_SOUND;
        }
        set{

        }

    }

    public override void InitDialogMode()
    {
        dialogModes.Add(MODE_TYPE_QUEUE_LAST);
    }

    public override void Show(){
        base.Show();

        rewardstext.text = StringsConstants.REWARDS_TEXT;
        goalCompletedText.text = StringsConstants.GOAL_COMPLETED;
        okBtnLabel.text = StringsConstants.ok;
        openChestBtnLabel.text = StringsConstants.OPEN_CHEST;

    }

    public void SetTitle(GoalData goalData)
    {
        if (goalData != null) {
            rewardTitle.text = goalData.Title;
        }    
    }
	
	/// <summary>
	/// The first two blocks issue loads and lower their flags. The last two raise a flag again
	/// whenever its texture is still null, so the load is re-requested on a later frame until a
	/// callback assigns a texture. The chest load waits for a non-empty path and the goal load for
	/// a non-null goalData.
	/// </summary>
	void Update ()
    {
        if (downloadImageChest && !pathChest.Equals(string.Empty)) {
            manager.AssetManager.GetInstance().LoadImage (imgUrlChest, pathChest, ImgDownloadCompleteChest);
            downloadImageChest = false;
        }

        if (downloadImageGoal && goalData != null) {
            manager.AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("goal", goalData.ImgUrl), Util.getLoadPathByType("goal"), ImgDownloadCompleteGoal);
            downloadImageGoal = false;
        }

        if (chestImageBig.mainTexture == null && !downloadImageChest) {
            downloadImageChest = true;
        }

        if (IconTextureGoal.mainTexture == null && ! downloadImageGoal) {
            downloadImageGoal = true;
        }

    }

    /// <summary>
    /// Only stores the URL and path; the load itself is started from Update.
    /// </summary>
    public void InitChestImageLoad(string imgUrl, string path)
    {
        downloadImageChest = true;
        imgUrlChest = imgUrl;
        pathChest = path;
    }




    public void ResetTitle()
    {
        rewardTitle.text = string.Empty;
    }

    public void SetGoalItemImage(GoalData goalData)
    {
        IconTextureGoal.gameObject.SetActive(true);
        InitImageLoad(goalData);
    }

    
    public void InitImageLoad(GoalData goalData)
    {
        downloadImageGoal = true;
        this.goalData = goalData;
    }    

    /// <summary>
    /// The texture is read from DataLoader's cache under the same path the load was given. If the
    /// field is unset, a UITexture on this object is used instead, and with neither the result is
    /// dropped.
    /// </summary>
    public void ImgDownloadCompleteChest(string path)
    {
        if (chestImageBig == null) {
            chestImageBig = GetComponent<UITexture>();
            if (chestImageBig == null) {
                return;
            }
        }

        chestImageBig.mainTexture = DataLoader.getInstance().textures[path];

    }


    public void ImgDownloadCompleteGoal(string path)
    {
        if (IconTextureGoal == null)
        {
            IconTextureGoal = GetComponent<UITexture>();
            if (IconTextureGoal == null) {
                return;
            }
        }

        IconTextureGoal.mainTexture = DataLoader.getInstance().textures[path];


    }

    /// <summary>
    /// listData needs at least one entry, because its first entry's container is taken as the goal.
    /// The chest check runs before the grid is cleared and rebuilt; gameScene is set here and
    /// GoToChest depends on it.
    /// </summary>
    public override void InitRewardView(List<RewardData> listData)
    {
        goalData = listData[0].containerData as GoalData;
        ShowChestContainerIfExists (listData);
        SetGoalItemImage(goalData);
        SetTitle (goalData);
        ClearrewardView ();
        gameScene = GameScene.instance;
        uiGrid = gridView.GetComponent<UITable> ();
        questsList = listData;
        CreateRewardsList ();
        uiGrid.Reposition();
    }

    /// <summary>
    /// Does nothing until InitRewardView has set gameScene. The shop dialog is shown before its
    /// chest view is set up and given the chest id as a string.
    /// </summary>
    public void GoToChest (ChestData chestData)
    {
        if (gameScene != null) {
            Hide ();
            DialogManager.GetInstance ().ShowShopDialog ();
            gameScene.ShopDialogScript.ShowChestView ();
            gameScene.ShopDialogScript.currentGoalItemId = chestData.id.ToString();
            gameScene.ShopDialogScript.DisableStaticWidgets ();
            gameScene.ShopDialogScript.GoToFlingerItem ();
        }
    }

    /// <summary>
    /// Non-chest entries ahead of the first chest each pick the small layout; the first chest then
    /// switches to the big layout and ends the loop. With no chest, the small layout stays, and an
    /// empty list changes neither.
    /// </summary>
    public void ShowChestContainerIfExists(IList<RewardData> listData)
    {
        for (int i = 0; i < listData.Count; i++) {
            
            if (listData [i].type.Equals(RewardManager.TYPE_CHEST)) {
                ChestData chestData = ChestManager.GetInstance ().GetChestDataById(listData[i].valueObject.id);
                if (chestData != null) {
                    InitChestImageLoad (chestData.Url, chestData.Path);

                    chestCount.text = listData [i].valueObject.count.ToString ();

                    // Clearing first keeps repeated shows from stacking handlers; the lambda
                    // captures this chest.
                    goToChestButton.GetComponent<UIButton> ().onClick.Clear ();
                    EventDelegate.Add(goToChestButton.GetComponent<UIButton>().onClick, () => {
                        GoToChest(chestData);
                    });
                        
                }
                SetupBigView ();
                break;
            } else {
                // show goal items without chest container
                SetupSmallView ();
            }
        }
    }

    public void SetupSmallView()
    {
        chestContainerBg.gameObject.SetActive (false);
        rewardsView.transform.position = HorizontalGridSmallPos.transform.position;
    }

    public void SetupBigView()
    {
        chestContainerBg.gameObject.SetActive (true);
        rewardsView.transform.position = HorizontalGridBigPos.transform.position;
    }

    /// <summary>
    /// Chest rewards are shown in the chest container, so they get no card.
    /// </summary>
    public void CreateRewardsList()
    {

        for (int i = 0; i < questsList.Count; i++) {
            if (!questsList [i].type.Equals (RewardManager.TYPE_CHEST)) {
                CreateRewardItem (questsList[i], i);
            }
        }
        uiGrid.Reposition ();
    }

    public void ClearrewardView()
    {
        questRewardItemList.Clear ();
        // Always removes child 0, so the loop relies on each destroyed child leaving the hierarchy
        // at once; otherwise childCount would not drop.
        while (gridView.transform.childCount > 0) {
            NGUITools.Destroy (gridView.transform.GetChild (0).gameObject);
        }
    }


    public void CreateRewardItem(RewardData data, int index)
    {
        try {
            RewardItem RewardItem = NGUITools.AddChild(gridView, giftItemPrefab).GetComponent<RewardItem> ();
            RewardItem.Init(data);

            // index is the position in the full reward list, chest entries included. For [item,
            // chest, item], indices 0 and 2 both tilt by 3.2 degrees.
            if (index % 2 == 0) {
                RewardItem.transform.Rotate(new Vector3(0, 0, 3.2f));
            } else {
                RewardItem.transform.Rotate(new Vector3(0, 0, -1.2f));
            }

            questRewardItemList.Add(RewardItem);
        } catch (System.Exception ex) {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            throw ex;
        }

        uiGrid.Reposition ();
    }

    public void ResetRewardItemListTextures()
    {
        for (int j = 0; j < questRewardItemList.Count; j++) {
            if (questRewardItemList [j].CardRewardTexture.mainTexture != null) {
                questRewardItemList [j].CardRewardTexture.mainTexture = null;
            }
        }
    }

    /// <summary>
    /// The dialog base hides first, then the state is reset. goalData set to null keeps Update from
    /// reloading the goal icon until the next InitRewardView.
    /// </summary>
    public override void Hide ()
    {
        base.Hide ();
        ResetTitle ();
        IconTextureGoal.mainTexture = null;
        chestImageBig.mainTexture = null;
        ResetRewardItemListTextures ();
        goalData = null;
    }

    public override void OnTweenComplete ()
    {
    }
}
