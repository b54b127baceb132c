/*
 * Lists gifts inside a scrollable panel rather than a dialog. InitGiftDialog fills the no-gifts
 * label, resolves the grid and appends one item per gift. It then either shows the empty
 * container, or hides it, lays out the grid and resets the scroll. Items are appended rather than
 * replaced, so ClearView must run before a second InitGiftDialog to avoid duplicate entries.
 * RemoveGift removes the first item whose gift Id matches from both lists and lets it remove
 * itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using data;
using util;
using manager;

public class GiftPanelScript : MonoBehaviour
{
    private const int maxCount = 3;

    public UIPanel giftDragablePanel;

    public GameObject noGiftsContainer;
    public UILabel noGiftsLabel;
    public GameObject gridView;
    public GameObject giftItemPrefab;
    public GiftData curGiftData;
    private UIGrid uiGrid;
    private UISprite gridSprite;
    private GiftItem giftItem;
    private int currentGiftsCount;
    private float itemWorldHeight;
    private bool emptyGiftBox;

    private IList<GiftItem> giftItemList = new List<GiftItem>();
    private IList<GiftData> giftsList = new List<GiftData>();

    private GameScene gameScene;

    public void CreateGiftItem(GiftData data, int index)
    {

        // Any failure while creating or initializing the item is logged and rethrown. Reposition
        // after each successful item keeps the grid laid out as items are added.
        try
        {
            GiftItem giftItem = NGUITools.AddChild(gridView, giftItemPrefab).GetComponent<GiftItem>();
            giftItem.InitGiftItem(data, index);
            giftItemList.Add(giftItem);

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);
            throw ex;
        }

        uiGrid.Reposition();
    }

    public void InitGiftDialog(IList<GiftData> listData)
    {
        noGiftsLabel.text = StringsConstants.haveNoGifts;
        gameScene = GameScene.instance;

        uiGrid = gridView.GetComponent<UIGrid>();

        giftsList = listData ?? new List<GiftData>();

        CreateGifsList();

        if (giftsList == null || giftsList.Count == 0)
        {
            ShowNoGifts();
            return;
        }

        HideNoGifts();

        // The grid is laid out before the scroll view resets, so the reset works from the final
        // item positions.
        RepositionGrid();
        ResetGridPosition();
    }

    public void ClearView()
    {
        // Clears the tracking list as well as the objects, so RemoveGift does not search destroyed
        // items.
        giftItemList.Clear();
        while (gridView.transform.childCount > 0)
        {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    public void ResetGridPosition()
    {
        giftDragablePanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public void RepositionGrid()
    {
        if (uiGrid != null)
        {
            uiGrid.Reposition();
        }
    }

    public void CreateGifsList()
    {
        currentGiftsCount = giftsList.Count;

        for (int i = 0; i < giftsList.Count; i++)
        {
            CreateGiftItem(giftsList[i], i);
        }
    }

    public void ShowNoGifts()
    {
        noGiftsContainer.SetActive(true);
    }

    public void HideNoGifts()
    {
        noGiftsContainer.SetActive(false);
    }

    public void RemoveGift(GiftData giftData)
    {
        GiftItem curItem;
        for (int i = 0; i < giftItemList.Count; i++)
        {
            curItem = giftItemList[i];
            if (curItem.curGiftData.Id == giftData.Id)
            {

                if (giftsList.Contains(curItem.curGiftData))
                {
                    giftsList.Remove(curItem.curGiftData);
                }
                giftItemList.Remove(curItem);
                curItem.RemoveItem();
                return;
            }
        }
    }
}
