/*
 * Fills one row of the goals list from a GoalData and wires its buttons. InitGoalItem stores the
 * goal in curGoalData and sets the texts, room label, progress and claim state. It then flags the
 * icon for loading and rebuilds the reward rows under gridView. The icon request waits until the
 * next Update, which picks a shop item, a shop creature or a goal image from ImgUrl and passes
 * ImgDownloadComplete to AssetManager as the callback. The show, skip, room and claim actions read
 * the stored goal, write its status through DbAdapter and ask GoalManager and the goals dialog to
 * refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using util;

public class GoalItem : MonoBehaviour
{

    public UISprite GoalItemimage;
    public UITexture IconTexture;
    public UILabel Title;
    public UILabel Desc;
    public UILabel Value;
    public UILabel Hint;
    public UILabel skipPriceLbl;
    public UILabel claimLabel;
    public UILabel rewarsLabel;
    public UILabel showLabel;
    public UIButton ClaimBtn;
    public UIButton SkipBtn;
    public UIButton GoToItemBtn;
    /// <summary>
    /// Goal shown by this row, set by InitGoalItem and read by GoToShop, SkipGoal, InitClaim and
    /// the show-button check; the image and room code use the goalData field instead, which
    /// InitGoalItem sets through SetGoalItemImage.
    /// </summary>
    private GoalData curGoalData;
    public string goToCategory { get; set; }
    /// <summary>
    /// Feather cost of a skip, copied from config by InitGoalItem and used both for the alert text
    /// and for the balance check in SkipGoal.
    /// </summary>
    public int SkipPrice { get; set; }
    public GameScene gameScene;
    public GameObject gridView;
    public UILabel cageInfo;

    void Start()
    {
        gameScene = GameScene.instance;
    }


    // Update is called once per frame
    void Update()
    {
        // The image request runs on the first frame after InitImageLoad raises the flag. The flag
        // is cleared after one attempt, so a missing shop entry leaves the icon unloaded with no
        // retry.
        if (downloadImage)
        {
            // ImgUrl is either a source kind or an image name: "item" and "creature" use Value as
            // a shop id, e.g. "item" with Value 12 loads shop item "12"; any other text is taken
            // as a goal image name.
            if (goalData.ImgUrl.Equals("item"))
            {
                ShopItemData itemData = ShopDataManager.GetInstance().GetItemById(goalData.Value.ToString());
                if (itemData != null)
                {
                    AssetManager.GetInstance().LoadImage(itemData.Url, itemData.Path, ImgDownloadComplete);
                }
            }
            else if (goalData.ImgUrl.Equals("creature"))
            {
                ShopBirdData birdData = ShopDataManager.GetInstance().GetBirdById(goalData.Value.ToString());
                if (birdData != null)
                {
                    AssetManager.GetInstance().LoadImage(birdData.Url, birdData.Path, ImgDownloadComplete);
                }
            }
            else
            {
                AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("goal", goalData.ImgUrl),
                    Util.getLoadPathByType("goal"), ImgDownloadComplete);
            }
            downloadImage = false;
        }
        else
        {
            return;
        }
    }

    private void SetGoShopButtonByType()
    {
        if (curGoalData.IsShow)
        {
            GoToItemBtn.gameObject.SetActive(true);
        }
        else
        {
            GoToItemBtn.gameObject.SetActive(false);
        }
    }

    private bool isItem = false;

    /// <summary>
    /// Cage is a 1-based room number into the user's cage list: Cage 3 reads cages[2] and needs at
    /// least three cages. The switch happens only when that room differs from the one shown, and
    /// reopenFlag is set before it. InitGoalItem shows this button's container only when Cage is
    /// not 0.
    /// </summary>
    public void GoToCage()
    {
        if (DataManager.GetInstanse().userData.cages.Count > goalData.Cage - 1)
        {
            if (!DataManager.GetInstanse().userData.cages[goalData.Cage - 1].userCageId.Equals(DataManager.GetInstanse().userData.cageData.userCageId))
            {
                GoalsDialog.reopenFlag = true;
                gameScene.setCage(null, DataManager.GetInstanse().userData.cages[goalData.Cage - 1].userCageId);
            }
        }
    }

    public void GoToDogInCurrentCage(BirdData data)
    {
        // A dog in another cage only triggers the cage switch and returns. The info dialog opens
        // only when the dog is already in the cage shown.
        if (!data.cageId.ToString().Equals(DataManager.GetInstanse().userData.cageData.userCageId))
        {
            GameScene.instance.setCage(null, data.cageId.ToString());
            return;
        }
        DogAI bird = GameScene.instance.getBirdById(data.userBirdId).GetComponent<DogAI>();
        GameScene.instance.dogInfoNewDialog.Show(bird);
    }

    public void GoToShop()
    {
        // Navigation works only in garden view mode; any other mode shows the friends-cage warning
        // toast instead.
        if (Global.currentViewMode == Global.ViewMode.garden) {
            // The goals dialog is hidden before every branch, including the one that ends in a
            // toast when no dog matches.
            gameScene.goalsDialogScript.Hide();
            if (curGoalData.ShopPath.Equals(ShopDataManager.CATEGORY_SCENE_DOG))
            {
                // For dog goals Value is a gene id, and the first dog returned with that gene is
                // the target.
                List<BirdData> dogs = DataManager.GetInstanse().GetDogsListByGeneId(curGoalData.Value);
                if (dogs.Count > 0)
                {
                    GoToDogInCurrentCage(dogs[0]);
                }
                else
                {
                    Util.ShowToastMassage(StringsConstants.DOG_IS_NOT_AVAILABLE, Color.white, UtilConstants.TOAST_TIME);
                }
            }
            else if (curGoalData.ShopPath.Equals(ShopDataManager.CATEGORY_BREED_QUEST))
            {
                DialogManager.GetInstance().ShowQuestsStoryDialog(false);
                GameScene.instance.questStoryDialog.CheckBreedTab();
                GameScene.instance.questStoryDialog.InitBreedTab();
            }
            else if (curGoalData.ShopPath.Equals(ShopDataManager.CATEGORY_DAILY_QUEST))
            {
                DialogManager.GetInstance().ShowQuestsStoryDialog(false);
                GameScene.instance.questStoryDialog.CheckDailyQuestTab();
                GameScene.instance.questStoryDialog.InitDailyQuestTab();
            }
            else
            {
                // Any other ShopPath is treated as a shop category: the shop opens on it and, when
                // Value is positive, scrolls to the goal's entry.
                DialogManager.GetInstance().ShowShopDialog();
                gameScene.ShopDialogScript.ShowShopView(curGoalData.ShopPath, curGoalData.Value.ToString());
                gameScene.ShopDialogScript.SetShopViewByCategory(curGoalData.ShopPath);
                if (curGoalData.Value > 0)
                {
                    // curCategory is read after SetShopViewByCategory, so the branch follows the
                    // category the shop switched to. Chests use Value directly as the item id.
                    // Birds and other items are looked up first and skipped when the shop has no
                    // entry.
                    if (gameScene.ShopDialogScript.curCategory.Equals(ShopDataManager.CATEGORY_CHEST) && curGoalData != null)
                    {
                        gameScene.ShopDialogScript.DisableStaticWidgets();

                        gameScene.ShopDialogScript.currentGoalItemId = curGoalData.Value.ToString();

                        gameScene.ShopDialogScript.GoToChestFlingerItem();
                    }
                    else if (gameScene.ShopDialogScript.curCategory.Equals(ShopDataManager.CATEGORY_ALL_BIRDS))
                    {
                        ShopBirdData birdData = ShopDataManager.GetInstance().GetBirdById(curGoalData.Value.ToString());

                        if (birdData != null)
                        {
                            gameScene.ShopDialogScript.DisableStaticWidgets();
                            gameScene.ShopDialogScript.currentGoalItemId = birdData.BirdId;
                            gameScene.ShopDialogScript.GoToFlingerItem();
                        }
                    }
                    else
                    {
                        ShopItemData data = ShopDataManager.GetInstance().GetItemById(curGoalData.Value.ToString());

                        if (data != null)
                        {
                            gameScene.ShopDialogScript.DisableStaticWidgets();
                            gameScene.ShopDialogScript.currentGoalItemId = data.ItemId;
                            gameScene.ShopDialogScript.GoToFlingerItem();
                        }
                    }

                }
            }
        } else {
            Util.ShowToastMassage(StringsConstants.friendsCageWarning, Color.white, UtilConstants.TOAST_TIME);
        }
    }

    private bool downloadImage = false;
    private GoalData goalData;

    /// <summary>
    /// Only records the goal and raises the flag; Update makes the actual request.
    /// </summary>
    public void InitImageLoad(GoalData goalData)
    {
        downloadImage = true;
        this.goalData = goalData;
    }

    public void ImgDownloadComplete(string path)
    {
        // Unity's == reports a destroyed component as null, so a download that finishes after this
        // row is gone is dropped here.
        if (this == null)
        {
            return;
        }
        // Falls back to a UITexture on this object when the field is unset; with neither, the
        // image is ignored.
        if (IconTexture == null)
        {
            IconTexture = GetComponent<UITexture>();
            if (IconTexture == null)
            {
                return;
            }
        }
        // The returned path is the key into the loader's texture cache.
        IconTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }

    public void SetGoalItemImage(GoalData goalData)
    {
        // Switches the row from the sprite icon to the texture icon before the load is queued.
        IconTexture.gameObject.SetActive(true);
        GoalItemimage.gameObject.SetActive(false);
        InitImageLoad(goalData);
    }

    public void InitNewIconView(GoalData goalData)
    {
        if (goalData.newGoal)
        {
            newIcon.gameObject.SetActive(true);
        }
        else
        {
            newIcon.gameObject.SetActive(false);
        }
    }

    public void InitGoalItem(GoalData goalData)
    {
        curGoalData = goalData;
        Title.text = goalData.Title;
        claimLabel.text = StringsConstants.CLAIM;
        rewarsLabel.text = StringsConstants.REWARDS_TEXT;
        showLabel.text = StringsConstants.SHOW;
        newLabel.text = StringsConstants.NEW_WITH_EXCLAMATION;
        Desc.text = goalData.Description;
        InitNewIconView(goalData);
        // The room label appears only for goals tied to a room, and only once the player's level
        // reaches the elixir unlock level. A room number beyond the user's cage list shows a
        // generic room word plus the number, e.g. Cage 4 with three cages gives the ROOM text
        // followed by 4.
        if (goalData.Cage != 0 && DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.elixirUnlockLevel)
        {
            cageInfoContainer.SetActive(true);
            if (DataManager.GetInstanse().userData.cages.Count > goalData.Cage - 1)
            {
                cageInfo.text = DataManager.GetInstanse().userData.cages[goalData.Cage - 1].name;
            }
            else
            {
                cageInfo.text = StringsConstants.ROOM + " " + goalData.Cage;
            }
        }
        else
        {
            cageInfoContainer.SetActive(false);
        }

        SetGoalItemImage(goalData);

        SetGoShopButtonByType();


        // Progress reads current over target, e.g. 2 / 5.
        if (goalData.Count != 0)
        {
            Value.enabled = true;
            Value.text = goalData.CurCount + " / " + goalData.Count;
        }

        RewardData reward = null;

        for (int i = 0; i < goalData.GoalReward.Count; i++)
        {
            reward = goalData.GoalReward[i];
        }

        // A completed goal shows the claim button and hides progress. An unfinished goal with a
        // target hides the claim button and shows progress only for targets above one. An
        // unfinished goal with target zero shows neither.
        if (goalData.Status != data.GoalData.STATUS_COMPLETED && goalData.Count != 0)
        {
            ClaimBtn.gameObject.SetActive(false);

            if (goalData.Count > 1)
            {
                Value.gameObject.SetActive(true);
                Value.text = string.Empty + goalData.CurCount + " / " + goalData.Count;
            }
        }
        else if (goalData.Status == data.GoalData.STATUS_COMPLETED)
        {
            ClaimBtn.gameObject.SetActive(true);
            Value.gameObject.SetActive(false);
        }
        else
        {
            ClaimBtn.gameObject.SetActive(false);
            Value.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(goalData.Hint))
        {
            Hint.enabled = true;
            Hint.text = StringsConstants.hint_colon+goalData.Hint;
        }
        else
        {
            Hint.enabled = false;
        }

        // Laid out after the hint's visibility is set, so the grid reflects it.
        gridView.GetComponent<UIGrid>().Reposition();

        SkipPrice = DataManager.GetInstanse().userData.configData.goalSkipFeather;
        skipPriceLbl.text = SkipPrice.ToString();

        // Handlers are attached on each InitGoalItem call, and the room button is wired even when
        // its container is hidden.
        EventDelegate.Add(GoToItemBtn.GetComponent<UIButton>().onClick, GoToShop);
        EventDelegate.Add(SkipBtn.onClick, SkipGoal);
        EventDelegate.Add(cageInfoContainer.GetComponent<UIButton>().onClick, GoToCage);

        // Rewards are rebuilt after the buttons are wired, and the buttons grid is laid out last.
        InitRewardView(goalData.GoalReward);
        RepositionButtonsGrid();
    }

    public void RepositionButtonsGrid()
    {
        if (buttonsGrid != null)
        {
            buttonsGrid.Reposition();
        }
    }

    public GameObject rewardItemPrefab;
    public UIGrid uiGrid;
    public UIGrid buttonsGrid;
    private IList<QuestReward> questRewardItemList = new List<QuestReward>();
    private IList<RewardData> rewardDataList = new List<RewardData>();

    /// <summary>
    /// Adds one reward row under gridView and initialises it from its RewardData; index is not
    /// used. A failure is logged and rethrown, which stops CreateRewardsList at that reward.
    /// </summary>
    public void CreateRewardItem(RewardData data, int index)
    {
        QuestReward questReward;
        try
        {
            GameObject questRewardRow = NGUITools.AddChild(gridView, rewardItemPrefab);
            questReward = questRewardRow.GetComponent<QuestReward>();
            questReward.Init(data);
            questRewardItemList.Add(questReward);

        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            UnityEngine.Debug.Log(e.StackTrace);
            throw e;
        }
        uiGrid.Reposition();
    }

    /// <summary>
    /// Clears the old rows, then caches the scene and the grid on gridView before building, so
    /// uiGrid is set before CreateRewardItem repositions it. rewardDataList keeps the caller's
    /// list.
    /// </summary>
    public void InitRewardView(IList<RewardData> listData)
    {
        ClearrewardView();
        gameScene = GameScene.instance;

        uiGrid = gridView.GetComponent<UIGrid>();

        rewardDataList = listData;

        CreateRewardsList();

        uiGrid.Reposition();
    }

    public void CreateRewardsList()
    {
        for (int i = 0; i < rewardDataList.Count; i++)
        {
            CreateRewardItem(rewardDataList[i], i);
        }
        uiGrid.Reposition();
    }

    /// <summary>
    /// The QuestReward list is emptied first so it never refers to destroyed rows. The loop relies
    /// on NGUITools.Destroy detaching each child at once; otherwise childCount would not fall and
    /// the loop would not end.
    /// </summary>
    public void ClearrewardView()
    {
        questRewardItemList.Clear();
        while (gridView.transform.childCount > 0)
        {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Asks for confirmation with the feather price; the cancel callback only closes the alert.
    /// </summary>
    public void SkipGoal()
    {
        DialogManager.GetInstance().ShowAlertDialog(null, string.Format(StringsConstants.skipGoalMessage, SkipPrice),
            StringsConstants.ok, StringsConstants.cancel,
            false, new EventDelegate.Callback(() =>
            {
                // With too few feathers the buy dialog opens and the goal is left unchanged.
                if (DataManager.GetInstanse().userData.feather < SkipPrice)
                {
                    DialogManager.GetInstance().ShowBuyFeatherDialog();
                    return;
                }

                GoalData data = curGoalData;
                // On confirmation the goal is marked claimed, the skip action runs with the price,
                // the goal is saved and the list refreshed; only then is the alert closed.
                data.Status = GoalData.STATUS_CLAIMED;

                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_SKIP_GOAL, SkipPrice);

                DbAdapter.GetInstance().CreateOrUpdateGoal(data);
                UpdateView();

                DialogManager.GetInstance().HideAlertDialog();
            }), new EventDelegate.Callback(DialogManager.GetInstance().HideAlertDialog));
    }

    public void UpdateView()
    {
        // Recomputes the current goals first, so the goals dialog, when present, is redrawn from
        // the updated list.
        GoalManager.getInstance().UpdateCurrentGoals();

        if (gameScene.goalsDialogScript != null)
        {
            gameScene.goalsDialogScript.UpdateGoalView(GoalManager.getInstance().GetCurrentGoals(true));
        }
    }


    public void InitClaim()
    {
        // The status is set to claimed before the completion dialog, the reward grant and the
        // save, so the stored record carries it. Rewards are granted under the goal's title, and
        // the list is refreshed last.
        GoalData data = curGoalData;

        data.Status = GoalData.STATUS_CLAIMED;

        DialogManager.GetInstance().ShowGoalCompleteDialog(data);

        RewardManager.GetInstance().GiveTrueReward(data.GoalReward, data.Title);

        DbAdapter.GetInstance().CreateOrUpdateGoal(data);

        UpdateView();
    }

    public GameObject cageInfoContainer;
    public UISprite newIcon;
    public UILabel newLabel;

}
