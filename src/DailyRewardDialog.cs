/*
 * Daily reward dialog that builds a row of seven reward items and grants the current day's reward
 * on collect or close. InitRewardView clears the grid and creates one DailyRewardItem per entry,
 * casting each RewardData to DailyRewardData. ClaimRewards reads the reward stored for
 * userData.lastClaimedRewardDay. For an ordinary reward it adds the reward locally through
 * RewardManager, sends a claim request and resets the day to "0". The dialog then hides whatever
 * the reward type.
 */
using System.Collections.Generic;
using manager;
using UnityEngine;

public class DailyRewardDialog : Dialog
{
    public UILabel title;
    public UILabel desc;
    public UIButton closeBtn;
    public UILabel nextRewardLabel;
    public UILabel nextRewardTimer;
    public GameObject nextRewardContainer;
    public UIButton collectBtn;
    public UILabel collectLabel;

    private RewardData dailyRewardData;
    public GameObject DailyRewardGridView;
    public GameObject DailyRewardItemPrefab;

    /// <summary>
    /// Plays the reward sound instead of the base click when opened; the setter ignores
    /// assignments.
    /// </summary>
    public override string openDialogSoundName { get { return SoundManager.REWARD_DIALOG_SOUND; } set { } }

    void Start()
    {
        this.title.text = StringsConstants.DAILY_REWARD;
        this.desc.text = StringsConstants.DAILY_REWARD_DESC;
        this.nextRewardLabel.text = StringsConstants.NEXT_REWARD_IN;
        this.collectLabel.text = StringsConstants.COLLECT;
        // Collect and close share ClaimRewards, so dismissing the dialog also claims the reward.
        EventDelegate.Add(this.collectBtn.onClick, ClaimRewards);
        EventDelegate.Add(this.closeBtn.onClick, ClaimRewards);
    }

    public override void InitDialogMode()
    {
        // Registers the queue-last and force-show modes that GetDialogModes returns.
        dialogModes.Add(MODE_TYPE_QUEUE_LAST);
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }

    public override void Show()
    {
        base.Show();
       
    }

    public void CreateCardsList(RewardData rewardData)
    {
        CreateRewardItem(rewardData); 
    }

    public void CreateRewardItem(RewardData data)
    {
        DailyRewardItem dailyRewardItem;
        try
        {
            // A prefab without DailyRewardItem, or data of another RewardData type, throws here;
            // the exception is logged and rethrown.
            dailyRewardItem = NGUITools.AddChild(DailyRewardGridView, DailyRewardItemPrefab).GetComponent<DailyRewardItem>();
            dailyRewardItem.Init((DailyRewardData)data);
        }
        catch (System.Exception exc)
        {
            Debug.Log(exc.Message);
            Debug.Log(exc.StackTrace);
            throw exc;
        }
    }

    public void ClearRewardsGridView()
    {
        while (DailyRewardGridView.transform.childCount > 0)
        {
            NGUITools.Destroy(DailyRewardGridView.transform.GetChild(0).gameObject);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void InitRewardView(List<RewardData> listData)
    {
        base.InitRewardView(listData); ClearRewardsGridView();
        gameScene = GameScene.instance;
        // Exactly seven items are built, so listData needs at least seven entries or indexing
        // throws.
        for (int i = 0; i < 7; i++)
        {
            CreateCardsList(listData[i]);
        }
    }

    public void ClaimRewards()
    {
        DailyRewardData curDailyRewardData = (DailyRewardData)DataManager.GetInstanse().userData.dailyRewards[DataManager.GetInstanse().userData.lastClaimedRewardDay];
        // Only ordinary rewards are granted here; for any other type the dialog just closes.
        if (curDailyRewardData.rewardType.Equals(DailyRewardData.ORDINARY))
        {
            List<RewardData> rewards = new List<RewardData>();
            rewards.Add(curDailyRewardData);
            // The reward is added locally before the request is sent, without waiting for the
            // server's reply.
            RewardManager.GetInstance().AddAllRewards(rewards);
            HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
            requestObject.onSuccess += ClaimDailyRewardHandle;
            HttpClientManager.getInstance().ClaimDailyReward(requestObject);
            DataManager.GetInstanse().userData.lastClaimedRewardDay = "0";
        }

        Hide();
    }



    public void ClaimDailyRewardHandle(object jsonObject)
    {
        this.gameScene.RunOnMainThread(new GlobalScene.Runnable(() => {
           
        }));
    }
}
