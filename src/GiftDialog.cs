/*
 * Shows the player's gifts in a dialog sized for up to three rows. The first InitGiftDialog call
 * records the default background size, grid position and item height, and builds one item per
 * gift. When there are fewer than three gifts, it shifts the grid and shrinks the background.
 * Later calls reuse that list and only toggle the empty message and reposition. RemoveGift drops a
 * gift from both lists and lets the item remove itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using data;
using util;
using manager;

public class GiftDialog : Dialog {

    private const int maxCount = 3;

    public UIPanel giftDragablePanel;
    public UIWidget background;
    private Vector2 backDefaultSize;
    private float gridDefaultPos;

    public UILabel noGifts;
    public GameObject gridView;
    public GameObject giftItemPrefab;
    public GiftData curGiftData;
    private UIGrid uiGrid;
    private UISprite gridSprite;
    private GiftItem giftItem;
    private int currentGiftsCount;
    private int difY;
    private int itemHeight;
    private float itemWorldHeight;
    private bool emptyGiftBox;


    private IList<GiftItem> giftItemList = new List<GiftItem>();
    private IList<GiftData> giftsList = new List<GiftData>();
    private bool isFirstTime = true;

    public void CreateGiftItem(GiftData data, int index)
    {

        try
        {
            GiftItem giftItem = NGUITools.AddChild(gridView, giftItemPrefab).GetComponent<GiftItem>();
            giftItem.InitGiftItem(data,index);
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


    public override void InitDialogMode()
    {
        dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
    }

    public void InitGiftDialog(IList<GiftData> listData)
    {
        if (isFirstTime) {

            gameScene = GameScene.instance;

            uiGrid = gridView.GetComponent<UIGrid>();

            backDefaultSize = new Vector2 (background.width, background.height);

            gridDefaultPos = gridView.gameObject.transform.localPosition.y;

            itemHeight = giftItemPrefab.GetComponent<GiftItem>().background.height;

            // Background height not taken up by the three item rows. Example: a background of 500
            // and items 100 high give difY = 200.
            difY = (int)backDefaultSize.y - 3 * itemHeight;

            // After the first call, listData is no longer read.
            giftsList = listData ?? new List<GiftData>();

            CreateGifsList();

            isFirstTime = false;
        }

        if (giftsList == null || giftsList.Count == 0)
        {
            NoGifts();

            return;
        }

        noGifts.gameObject.SetActive(false);
        uiGrid.Reposition();

    }

    public void CreateGifsList() {
        currentGiftsCount = giftsList.Count;

        for (int i = 0; i < giftsList.Count; i++)
        {
            CreateGiftItem(giftsList[i], i);
        }

        if (currentGiftsCount < maxCount) {
            // Moves the grid down by half the height of the missing rows. Example: 1 gift, items
            // 100 high and a default y of 0 give (3 - 1) * 100 / 2 = 100 in integer math, so y
            // becomes -100.
            gridView.transform.localPosition = new Vector2(0, gridDefaultPos - (maxCount - currentGiftsCount) * itemHeight/2);
        }
        ChnangePanelSize(currentGiftsCount);
    }

    public void NoGifts()
    {
        // Resizes only once, because emptyGiftBox is never reset in this class.
        if (emptyGiftBox) {
            return;
        }
        
        emptyGiftBox = true;
        noGifts.text = StringsConstants.haveNoGifts;
        noGifts.gameObject.SetActive(true);
        // The background fits the non-item space plus the message label.
        background.height = difY + noGifts.height;
    } 

    public void ChnangePanelSize(int count) {
        if (count < maxCount)  {
            // Example: 1 gift with itemHeight 100 and difY 200 gives 300; three or more gifts keep
            // the default height.
            background.height = count * itemHeight + difY;
        } else  {
            background.height = (int)backDefaultSize.y;

        }
    }

    public void RemoveGift(GiftData giftData)
    {
        GiftItem curItem;
        for (int i = 0; i < giftItemList.Count; i++)
        {
            curItem = giftItemList[i];
            // Matches by Id and stops at the first match. The gift data is removed from giftsList
            // only if that exact object is present.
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
