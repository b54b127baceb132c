/*
 * Announces a completed goal and shows its icon. InitImageLoad sets the title, makes sure the icon
 * folder exists, starts a download into it and flags the next Update. Update then loads a second
 * image chosen by the goal's ImgUrl: a shop item or creature looked up by the goal's Value, or a
 * generic goal icon. Both paths report to ImgDownloadComplete, which reads the texture from the
 * loader's cache by path, so the last callback to arrive decides the icon shown. Hide clears the
 * icon and the goal.
 */
using UnityEngine;
using System;
using data;
using util;
using manager;
using System.IO;
using loader;

public class GoalCompleteDialog : Dialog {
    public UILabel title;
    public UILabel okLabel;
    public UILabel questTitle;
    public UIButton okBtn;
    public UISprite GoalItemimage;
    public UITexture IconTexture;

    bool downloadImage;
    private GoalData curGoalData;

    void Start () {
        title.text = StringsConstants.GOAL_COMPLETED_NEW_LINE;
        okLabel.text = StringsConstants.TAP_TO_SEE_REWARD;

        EventDelegate.Add(okBtn.onClick, Hide);
    }

    public void Show() {
        base.Show();
    }

    public void Hide () {
        base.Hide();
        IconTexture.mainTexture = null;
        curGoalData = null;
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
    }

    public void InitImageLoad(GoalData goalData) {
        downloadImage = true;
        curGoalData = goalData;
        questTitle.text = goalData.Title;
        string url =  UtilConstants.GOAL_ICON_URL + goalData.ImgUrl + ".png";
        if (!Directory.Exists(UtilConstants.GOAL_ICON_PATH)) {
            Directory.CreateDirectory(UtilConstants.GOAL_ICON_PATH);
        }
        AssetManager.GetInstance().Download(url, UtilConstants.GOAL_ICON_PATH, false, ImgDownloadComplete);
        SetGoalItemImage(goalData);
    }

    public void ImgDownloadComplete (string path)
    {
        // Unity's overloaded equality reports a destroyed component as null, so a callback that
        // arrives after the dialog is destroyed does nothing.
        if (this == null)
        {
            return;
        }
        if (IconTexture == null)
        {
            // Falls back to a UITexture on this same object when the field is unassigned.
            IconTexture = GetComponent<UITexture>();
            if (IconTexture == null)
            {
                return;
            }
        }
        IconTexture.mainTexture = DataLoader.getInstance().textures[path];
    }

    public void SetGoalItemImage(GoalData goalData) 
    {
        IconTexture.gameObject.SetActive(true);
        GoalItemimage.gameObject.SetActive(false);
    }

    void Update () {
        // Handled once per InitImageLoad: the flag is cleared after one attempt, whether or not a
        // lookup found data.
        if (downloadImage) {
            if (curGoalData.ImgUrl.Equals("item")) {
                ShopItemData item = ShopDataManager.GetInstance().GetItemById(curGoalData.Value.ToString());
                if (item != null) {
                    AssetManager.GetInstance().LoadImage(item.Url, item.Path, ImgDownloadComplete);
                }
            } else if (curGoalData.ImgUrl.Equals("creature")) {
                ShopBirdData bird = ShopDataManager.GetInstance().GetBirdById(curGoalData.Value.ToString());
                if (bird != null) {
                    AssetManager.GetInstance().LoadImage(bird.Url, bird.Path, ImgDownloadComplete);
                }
            } else {
                AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("goal", curGoalData.ImgUrl), Util.getLoadPathByType("goal"), ImgDownloadComplete);
            }
            downloadImage = false;
        }
    }
}
