/*
 * Lists the player's elixirs in a grid, sorted by group and then id. A text label replaces the
 * grid when the player has none. In info mode the breed button is hidden and item colliders are
 * off, so items can only be viewed. Otherwise the button shows and items can be tapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;
using data;
using MiniJSON;
using System;
public class ElixirInventoryDialog : Dialog
{
    public GameObject gridView;
    private UIGrid uiGrid;
    public UIPanel elixirScrollView;
    public GameObject elixirPrefab;
    public List<ElixirData> userElixirs;
    private ElixirPrefabScript curItem;
    public UIButton breedBtn;
    public bool isInfo;
    public UILabel noElxiirs;
    private IList<GameObject> elixirItems = new List<GameObject>();
    private ElixirComparator elixirComparator = new ElixirComparator();
    void Start()
    {

    }
    void Update()
    {

    }
    public void CreateElixitItems()
    {
        // Sorts the user's list object itself in place, so the stored order in DataManager changes
        // too.
        userElixirs = DataManager.GetInstanse().userData.elixirDataList as List<ElixirData>;
        userElixirs.Sort(elixirComparator);
        uiGrid = gridView.GetComponent<UIGrid>();
        // Removes all earlier children before rebuilding, so elixirItems and the grid stay aligned
        // by index.
        while (gridView.transform.childCount > 0)
            NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
        elixirItems.Clear();
        for (int i = 0; i < userElixirs.Count; i++)
        {
            elixirItems.Add(NGUITools.AddChild(gridView, elixirPrefab));
            curItem = elixirItems[i].GetComponent<ElixirPrefabScript>();
            curItem.Init(userElixirs[i]);
        }
        uiGrid.Reposition();
    }
    public override void Show()
    {
        base.Show();
        gameScene = GameScene.instance;
        // With no elixirs, no items are built, and the toggle loops below act on the elixirItems
        // left from an earlier build.
        if ( DataManager.GetInstanse().userData.elixirDataList.Count == 0)
        {
            noElxiirs.gameObject.SetActive(true);
        }
        else
        {
            noElxiirs.gameObject.SetActive(false);
            CreateElixitItems();
        }
        if (isInfo)
        {
            breedBtn.gameObject.SetActive(false);
            DisableGridItemsColliders();
        }
        else
        {
            breedBtn.gameObject.SetActive(true);
            EnableGridItemsColliders();
        }
    }
    public void DisableGridItemsColliders()
    {
        for (int i = 0; i < elixirItems.Count; i++)
        {
            elixirItems[i].GetComponent<ElixirPrefabScript>().GetComponent<Collider>().enabled = false;
        }
    }
    public void EnableGridItemsColliders()
    {
        for (int i = 0; i < elixirItems.Count; i++)
        {
            elixirItems[i].GetComponent<ElixirPrefabScript>().GetComponent<Collider>().enabled = true;
        }
    }
    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Orders by groupId ascending, then by id. Only equal group and id compare as 0.
    /// </summary>
    public class ElixirComparator : IComparer<ElixirData>
    {
        public int Compare(ElixirData obj1, ElixirData obj2)
        {
            if (obj1.groupId < obj2.groupId)
                return -1;
            if (obj1.groupId > obj2.groupId)
                return 1;
            if (obj1.id < obj2.id)
                return -1;
            if (obj1.id > obj2.id)
                return 1;
            return 0;
        }
    }
}
