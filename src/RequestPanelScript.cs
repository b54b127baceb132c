/*
 * Builds the scrollable list of friend requests from NGUI prefab instances. InitRequestView
 * toggles the empty-state container and destroys all existing rows. It then creates one row per
 * request and initialises each row with its data and index before repositioning the grid. Single
 * rows can be removed later, which destroys the row object and lays out the grid again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using data;
using System;

public class RequestPanelScript : MonoBehaviour {

    public GameObject noRequestsContainer;
    public UILabel noRequestsLabel;
    public GameObject gridView;
    public GameObject requestItemPrefab;
    private UIGrid uiGrid;
    private RequestItem requestItem;
    public UIPanel gridPanel;
    private IList<GameObject> requestItemList = new List<GameObject>();
    private bool firstTime = true;

    void Start() {
    }

    public void ShowNorequests() {
        noRequestsContainer.SetActive(true);
    }
    public void HideNorequests() {
        noRequestsContainer.SetActive(false);
    }

    public void CreateRequestItems(int requestItemsCount) {
        // uiGrid is only cached here, so RepositionGrid does nothing until rows have been created
        // at least once.
        uiGrid = gridView.GetComponent<UIGrid>();
        for (int i = 0; i < requestItemsCount; i++) {
            requestItemList.Add(NGUITools.AddChild(gridView, requestItemPrefab));
        }
    }

    public void InitRequestView(IList<FriendRequestData> requestDataList) {
        noRequestsLabel.text = StringsConstants.DONT_HAVE_REQUESTS_FOR_NOW;
        // The empty state is decided from the incoming list before the old rows are cleared.
        InitEmptyView(requestDataList);
        ClearView();
        CreateRequestItems(requestDataList.Count);
        // Walks requestItemList and requestDataList by the same index. They line up because
        // ClearView emptied the list just before, leaving exactly requestDataList.Count rows. For
        // example, 3 requests give rows 0 to 2, each given its own index.
        for (int i = 0; i < requestItemList.Count; i++) {
            requestItem = requestItemList[i].GetComponent<RequestItem>();
            FriendRequestData requestData = requestDataList[i];
            try {
                requestItem.InitRequestItem(requestData, i);
            } catch (Exception ex) {
                Debug.Log(ex.Message);
                Debug.Log(ex.StackTrace);
                throw ex;
            }
        }
        uiGrid.Reposition();
    }

    public void RemoveRequestItemByIndex(GameObject requestItem) {
        requestItemList.Remove(requestItem);
        NGUITools.Destroy(requestItem);
        RepositionGrid();
    }

    public void ResetGridPosition() {
        gridPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    public void RepositionGrid() {
        if (uiGrid != null)
            uiGrid.Reposition();
    }

    public void InitEmptyView(IList<data.FriendRequestData> requestDataList) {
        if (requestDataList == null || requestDataList.Count == 0) {
            ShowNorequests();
        } else {
            HideNorequests();
        }
    }

    public void ClearView() {
        requestItemList.Clear();
        // The loop relies on NGUITools.Destroy removing the child from gridView at once, so
        // childCount falls by one on each pass.
        while (gridView.transform.childCount > 0) {
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        }
    }

    void Update() {
    }
}
