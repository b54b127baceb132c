/*
 * Shows the rewards granted for a completed goal. The title and goal icon come from the first
 * reward's containerData, and each reward gets its own tilted row in an NGUI table. InitRewardView
 * drives the setup: it arms the icon load and sets the title, clears old rows, stores the list and
 * builds rows, leaving out chest and card rewards. Update fetches the goal icon lazily through
 * AssetManager. Hide clears the title, the icon and the reward card textures and drops
 * containerData, so the next showing starts empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using loader;
using util;

public class RewardDialog : Dialog
{
    public GameObject gridView;
    public GameObject rewardItemPrefab;
    private UITable uiGrid;
    public UILabel rewardTitle;
    public UITexture IconTextureGoal;

    private bool downloadImageGoal = false;
    public ObjectData containerData;

    public UILabel rewardstext;
    public UILabel goalCompletedText;
    public UILabel okBtnLabel;

    private IList<RewardItem> rewardItemList = new List<RewardItem>();
    private IList<RewardData> rewardDataList = new List<RewardData>();

    public RewardDialog()
    {
    }

    /// <summary>
    /// The sound is fixed for this dialog, and the setter ignores any assigned value.
    /// </summary>
    public override string openDialogSoundName
    {
        get
        {
            return SoundManager.REWARD_DIALOG_SOUND;
        }
        set
        {
        }
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }

    public override void Show()
    {
        base.Show();
        rewardstext.text = StringsConstants.REWARDS_TEXT;
        goalCompletedText.text = StringsConstants.GOAL_COMPLETED;
        okBtnLabel.text = StringsConstants.ok;
    }

    public void SetTitle(ObjectData containerData)
    {
        if (containerData != null)
        {
            rewardTitle.text = containerData.Title;
        }
    }

    void Update()
    {
        // A pending load starts only once containerData is known. Clearing the flag right after
        // limits it to one request per frame.
        if (downloadImageGoal == true && containerData != null)
        {
            AssetManager.GetInstance().LoadImage(
                Util.getLoadUrlByType("goal", containerData.ImgUrl),
                Util.getLoadPathByType("goal"), ImgDownloadCompleteGoal);
            downloadImageGoal = false;
        }

        // While no icon texture is shown, the flag is set again, so the load is requested again on
        // the next frame until the callback assigns a texture. After Hide nulls containerData, the
        // check above stops any further requests.
        if (IconTextureGoal.mainTexture == null && !downloadImageGoal)
        {
            downloadImageGoal = true;
        }
    }

    public void ResetTitle()
    {
        rewardTitle.text = string.Empty;
    }

    public void SetItemImage(ObjectData containerData)
    {
        IconTextureGoal.gameObject.SetActive(true);
        InitImageLoad(containerData);
    }

    public void InitImageLoad(ObjectData containerData)
    {
        downloadImageGoal = true;
        this.containerData = containerData;
    }

    public void ImgDownloadCompleteGoal(string path)
    {
        // Falls back to a UITexture on this GameObject when the inspector reference is missing.
        // The texture is then read from the loader's dictionary under the path the callback
        // received.
        if (IconTextureGoal == null)
        {
            IconTextureGoal = GetComponent<UITexture>();
            if (IconTextureGoal == null) return;
        }
        IconTextureGoal.mainTexture = DataLoader.getInstance().textures[path];
    }

    public override void InitRewardView(List<RewardData> listData)
    {
        // listData must hold at least one entry, because its first item supplies the goal shown
        // for the whole dialog.
        containerData = listData[0].containerData;
        SetItemImage(containerData);
        SetTitle(containerData);

        ClearrewardView();
        // gameScene and uiGrid are set here, before any row is built, because CreateRewardItem
        // repositions uiGrid after each row.
        gameScene = GameScene.instance;
        uiGrid = gridView.GetComponent<UITable>();
        rewardDataList = listData;

        CreateRewardsList();
        uiGrid.Reposition();
    }

    public void CreateRewardsList()
    {
        for (int i = 0; i < rewardDataList.Count; i++)
        {
            // Chest and card rewards get no row, but their index is still used up, so the tilt
            // follows the original positions. For example, with coin, chest and exp, rows are made
            // for indices 0 and 2 and both tilt the same way.
            if (!rewardDataList[i].type.Equals(RewardManager.TYPE_CHEST) && !rewardDataList[i].type.Equals(RewardManager.TYPE_CARD))
            {
                CreateRewardItem(rewardDataList[i], i);
            }
        }
        uiGrid.Reposition();
    }

    public void ClearrewardView()
    {
        rewardItemList.Clear();
        while (gridView.transform.childCount > 0)
        {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    public void CreateRewardItem(RewardData data, int index)
    {
        try
        {
            RewardItem item = NGUITools.AddChild(gridView, rewardItemPrefab).GetComponent<RewardItem>();
            item.Init(data);

            // Alternates the tilt by index parity: even indices turn 3.2 degrees about the Z axis
            // and odd indices turn -1.2 degrees.
            if (index % 2 == 0)
            {
                item.transform.Rotate(new Vector3(0f, 0f, 3.2f));
            }
            else
            {
                item.transform.Rotate(new Vector3(0f, 0f, -1.2f));
            }
            this.rewardItemList.Add(item);

        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            throw ex;
        }
        uiGrid.Reposition();
    }

    public void ResetRewardItemListTextures()
    {
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            if (rewardItemList[i].CardRewardTexture.mainTexture != null)
                rewardItemList[i].CardRewardTexture.mainTexture = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
        ResetTitle();
        // Nulling the icon means the next showing triggers a fresh download from Update.
        IconTextureGoal.mainTexture = null;

        //we need to find all reward item's Textures, and nullify them before hiding
        ResetRewardItemListTextures();
        containerData = null;
    }
}
