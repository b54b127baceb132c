/*
 * Lists the current goals in a scrollable grid. Show resets the scroll, fills the view from
 * GoalManager, wires the close and achievements buttons and clears the new-goal notification. Item
 * objects are created only when firstTime is set; otherwise the existing items are refilled in
 * place. UpdateGoalView rebuilds at once while the dialog is open, or sets firstTime so the next
 * Show rebuilds. Hide calls GoalManager's CreateToOldList before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using data;
using manager;


public class GoalsDialog : Dialog {
    public UISprite achievementBg;
    public UIButton achievementBtn;
    public UILabel title;

    public UIButton closeBtn;

    public GameObject gridView;
    public GameObject goalItemPrefab;
    private UIGrid uiGrid;
    public UIWidget background;

    private GoalItem goalItem;

    public Camera uiCamera;


    public GameObject emptyContainer;
    public UILabel emptyLabel;
    public UIPanel gridPanel;

    private IList<GameObject> goalItemList = new List<GameObject>();

    /// <summary>
    /// Set when the item objects must be rebuilt on the next InitGoalView, and cleared by
    /// CreateGoalItems.
    /// </summary>
    private bool firstTime = true;

    public static bool reopenFlag = false;

    void Start () {

    }

    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
    }

    public void CreateGoalItems(int goalsItemsCount) {

        // The grid is resolved here, so any reposition depends on this having run at least once.
        uiGrid = gridView.GetComponent<UIGrid>();

        for (int i = 0; i < goalsItemsCount; i++) {
            goalItemList.Add(NGUITools.AddChild(gridView, goalItemPrefab));
        }

        firstTime = false;
	}

	public void InitGoalView(IList<GoalData> goalDataList)
    {
        emptyLabel.text = StringsConstants.EMPTY_GOALS_TEXT;

        // The empty message shows when there are no goals; an empty list still builds zero items.
        if (goalDataList.Count <= 0) {
            emptyContainer.gameObject.SetActive(true);
        } else {
            emptyContainer.gameObject.SetActive(false);
        }

        bool needToRepos = false;
        if (firstTime){
            ClearView();
            CreateGoalItems(goalDataList.Count);
            needToRepos = true;
        }

        // Item i is filled from goalDataList[i]. When items are reused, the list must hold at
        // least as many goals as there are items.
        for (int i = 0; i < goalItemList.Count; i++) {
            goalItem = goalItemList[i].GetComponent<GoalItem>();
            GoalData data = goalDataList[i];
            try {
                goalItem.InitGoalItem(data);
            } catch (System.Exception e) {
                Debug.Log(e.Message);
                Debug.Log(e.StackTrace);
                throw e;
            }
        }

        // The grid is laid out only after a rebuild; refilled items keep their positions.
        if (needToRepos)
        {
            uiGrid.Reposition();
        }
    }

    public void UpdateGoalView(IList<GoalData> goalDataList)
    {
        ResetGridPosition();

        // While the dialog is closed, nothing is built now; firstTime makes the next Show rebuild
        // from fresh goals.
        if (IsOpen) {
            ClearView();
            CreateGoalItems(goalDataList.Count);

            for (int i = 0; i < goalItemList.Count; i++)
            {
                goalItem = goalItemList[i].GetComponent<GoalItem>();
                GoalData data = goalDataList[i];
                try
                {
                    goalItem.InitGoalItem(data);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.Message);
                    Debug.Log(e.StackTrace);
                    throw e;
                }
            }

            uiGrid.Reposition();
         } else {
            firstTime = true;
        }
    }

    public void ClearView() {
        goalItemList.Clear();
        while (gridView.transform.childCount > 0) {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    public override void Show() {
        base.Show();

        ResetGridPosition();

        InitGoalView(GoalManager.getInstance().GetCurrentGoals(true));
        EventDelegate.Add(closeBtn.onClick, Hide);
        EventDelegate.Add(achievementBtn.onClick, ShowAchievements);
        title.text = StringsConstants.GOALS;
        GoalManager.getInstance().HideNewGoalNotification();

        // The achievement background is visible only for an authenticated local user, and this is
        // decided only when the goals dialog registered on GameScene is open.
        if (GameScene.instance.goalsDialogScript != null && GameScene.instance.goalsDialogScript.IsOpen)
        {
            achievementBg.gameObject.SetActive(Social.localUser.authenticated);
        }

    }

    public void ShowAchievements()
    {
        GoogleAchievementsManager.instance.ShowAchievements();
    }

    public void ResetGridPosition()
    {
        gridPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public override void Hide() {
        GoalManager.getInstance().CreateToOldList();
        base.Hide();
    }
}
