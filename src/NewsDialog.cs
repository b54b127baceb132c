/*
 * Lists news in a grid. On the first Show, the list from NewsManager is stored and one prefab
 * instance is created per entry; later Shows only reposition the grid. Each Show also saves the
 * first entry's release date to preferences and hides the scene's news indicator.
 */
using data;
using manager;
using System.Collections.Generic;
using UnityEngine;
using util;
using System;

public class NewsDialog : Dialog
{
    UIGrid uiGrid;
    public GameObject gridView;
    public GameObject newsItemPrefab;
    NewsItem newsItem;
    public GameObject gridPanel;
    public UILabel title;

    private IList<NewsItem> newsItemList = new List<NewsItem>();
    private IList<NewsData> newsList = new List<NewsData>();
    private bool isFirstTime = true;

    public override void Show()
    {
        base.Show();
        InitNewsDialog(NewsManager.GetInstance().allNews);
        // This call must follow InitNewsDialog, which assigns gameScene and newsList on first use.
        HideNotificationIcon();
        title.text = StringsConstants.PET_NEWS;
	}

	public override void InitDialogMode()
	{
		dialogModes.Add (MODE_TYPE_FORCE_SHOW);
	}

    public void CreateNewsItem(NewsData data, int index)
    {
        try
        {
            NewsItem item = NGUITools.AddChild(gridView, newsItemPrefab).GetComponent<NewsItem>();
            item.InitNewsItem(data);
            newsItemList.Add(item);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.Log(e.StackTrace);
            throw e;
        }
        uiGrid.Reposition();
    }

    public void InitNewsDialog(IList<NewsData> newsData)
    {
        // The isFirstTime guard means items are created only on the first call; later calls just
        // reposition the grid.
        if (isFirstTime)
        {
            gameScene = GameScene.instance;
            uiGrid = gridView.GetComponent<UIGrid>();
            this.newsList = newsData;
            CreateNewsList();
            isFirstTime = false;
        }
        uiGrid.Reposition();
    }

    public void CreateNewsList()
    {
        for (int i = 0; i < newsList.Count; i++)
        {
            CreateNewsItem(newsList[i], i);
        }
    }

    public void HideNotificationIcon()
    {
        // With an empty list, nothing is saved and the news indicator keeps its current state.
        if (newsList.Count > 0)
        {
            PreferenceManager.getInstance().SetLastNewsReleasedDate(newsList[0].dateReleased);
            gameScene.newsInfoBg.gameObject.SetActive(false);
        }
    }

	public override void Hide()
	{
		base.Hide();
	}
}
