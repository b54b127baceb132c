/*
 * Lists the player's birds in a scrolling NGUI grid, with one BirdListItem row for each bird
 * object that has a DogAI. The first Show builds the list from DataManager's birdObjects. After
 * that, the add, remove, rename, age and timer calls keep it in step by looking rows up by
 * userBirdId, and each of them returns early until that first build. Rows are named so that the
 * grid's alphabetic sort orders them by species and then by creation order. Show also refreshes
 * the timers, the empty label and the male and female counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using UnityEngine;

public class BirdListDialog : Dialog
{
	private UIGrid uiGrid;
	/// <summary>
	/// Rows in creation order; ClearView and RemoveBirdListItem keep this list and the grid's
	/// children in step.
	/// </summary>
	private IList<BirdListItem> birdListItemList = new List<BirdListItem>();
	/// <summary>
	/// Holds the same list object passed to InitBirdListDialog, not a copy, so UpdateObjects
	/// rebuilds from its current contents.
	/// </summary>
	private IList<GameObject> birdList =new List<GameObject>();
	public GameObject gridView;
	public GameObject birdListItemPrefab;
	public GameObject scrollViewObject;
	private bool wasInited =false;
	private int currentGiftsCount = 0;
	private BirdListItem birdListItem;
	public UILabel noBirdsLabel;
	/// <summary>
	/// Running suffix for row names; only ClearView resets it.
	/// </summary>
	private int itemsCounter;
	private int maleCount = 0;
	private int femaleCount = 0;
	public UILabel maleCountLabel;
	public UILabel femaleCountLabel;
	public UILabel title;

	public override void Show()
	{
		base.Show();

		// The first Show builds the rows, and later shows only refresh them.
		if (!wasInited) {
			InitBirdListDialog(DataManager.GetInstanse().birdObjects);
		}
		uiGrid.Reposition();
		UpdateBirdListTimer();
		SetNoBirdsLabel();
		SetGenderCount();
		ResetGridPosition();	
		title.text=StringsConstants.PET_LIST;

	}

	public override void Hide()
	{
		base.Hide();
		maleCount = 0;
		femaleCount = 0;
	}

	public void SetNoBirdsLabel()
	{
		if (!wasInited) {
			return;
		}

		// Counts every bird object, including eggs that get no row, so the label can be hidden
		// while the grid is empty.
		if (DataManager.GetInstanse().birdObjects.Count > 0) {
			noBirdsLabel.gameObject.SetActive(false);
		} else {
			noBirdsLabel.gameObject.SetActive(true);
		}
			
	}
	public void SetGenderCount()
	{
		if (!wasInited) {
			return;
		}
		
		femaleCount = 0;
		maleCount = 0;

		for(int i=0; i < birdListItemList.Count; i++)
		{
			// Any gender other than female is counted as male.
			if(birdListItemList[i].birdData.gender == BirdData.female)
			{
				femaleCount++;
			}
			else
			{
				maleCount++;
			}


		}

		maleCountLabel.text = maleCount.ToString ();
		femaleCountLabel.text = femaleCount.ToString ();
	}

	public void CreateBirdListItem(DogAI birdController)
	{
		if (!wasInited) {
			return;
		}
		try {

			BirdListItem birdListItem = NGUITools.AddChild (gridView, birdListItemPrefab).GetComponent<BirdListItem> ();
			birdListItem.InitBirdListItem (birdController);
			// The name is the species number padded to five digits, then the counter padded to
			// five. For example, species "12" with counter 3 gives 0001200003, so alphabetic
			// sorting groups rows by species in creation order. Int32.Parse throws on a
			// non-numeric species.
			birdListItem.gameObject.name = Int32.Parse(birdController.dogData.specie).ToString("00000") + (itemsCounter++).ToString("00000");

			birdListItemList.Add (birdListItem);
		
		} catch (Exception e) {
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
			// The failure is logged with its stack and rethrown, so the grid is not repositioned.
			throw e;
		}

		gridView.GetComponent<UIGrid>().Reposition();

	}

	public void RemoveBirdListItem(DogAI bc)
	{
		if (!wasInited) {
			return;
		}
		for (int i=0;i<birdListItemList.Count;i++) {
			BirdListItem temp = birdListItemList [i];
			// Only the first row with a matching userBirdId is removed.
			if (temp.birdController.dogData.userBirdId.Equals(bc.dogData.userBirdId))
			{
				birdListItemList.Remove(temp);
				NGUITools.Destroy(temp.gameObject);
				uiGrid.Reposition();

				// Invalidates the panel so the scroll view redraws without the destroyed row.
				this.scrollViewObject.GetComponent<UIScrollView>().panel.Invalidate(true);
				return;
			}	
		}
	}

	public void ChangeItemAge(DogAI bc)
	{
		if (!wasInited) {
			return;
		}
		for (int i=0;i<birdListItemList.Count;i++) {
			BirdListItem temp = birdListItemList [i];
			if (temp.birdController.dogData.userBirdId.Equals(bc.dogData.userBirdId))
			{
				temp.ChangeAge(bc.dogData);
				return;
			}	
		}
	}
		
	public void UpdateGrow()
	{
		if (!wasInited) {
			return;
		}
		for (int i=0;i<birdListItemList.Count;i++) {
			birdListItemList[i].UpdateGrow();
		}
	}

	public void UpdateBirdListTimer()
	{
		if (!wasInited) {
			return;
		}
		for (int i=0; i<birdListItemList.Count; i++) {
			birdListItemList[i].UpdateTimer ();
		}
	}

	public void InitBirdListDialog(IList<GameObject> listData)
	{
		// Runs once; later calls are ignored, even with a different list.
		if (!wasInited) {
			wasInited = true;
			gameScene = GameScene.instance;
			uiGrid = gridView.GetComponent<UIGrid> ();
			uiGrid.sorting = UIGrid.Sorting.Alphabetic;
			birdList = listData;
			CreateBirdsList ();

		}
	}

	public void CreateBirdsList()
	{
		currentGiftsCount = birdList.Count;
		for (int i = 0; i < birdList.Count; i++) {
			// Eggs are held without a DogAI and are not listed.
			if (birdList [i].GetComponent<DogAI> () != null) {
				CreateBirdListItem (birdList [i].GetComponent<DogAI> ());
			}
		}
	}

	public void ClearView()
	{
		birdListItemList.Clear ();
		// Resetting the counter makes row names restart at 00000 for the rebuild.
		itemsCounter = 0;
		// The loop relies on each destroy detaching the child, so that childCount falls.
		while (gridView.transform.childCount > 0) {
			NGUITools.Destroy (gridView.transform.GetChild(0).gameObject);
		}
	}

	public void UpdateObjects()
	{
		if (!wasInited) {
			return;
		}
		ClearView ();
		CreateBirdsList ();
	}

	public void BirdRename(DogAI bc)
	{
		if (!wasInited) {
			return;
		}
		for (int i=0;i<birdListItemList.Count;i++) {
			BirdListItem temp = birdListItemList [i];
			if (temp.birdController.dogData.userBirdId.Equals(bc.dogData.userBirdId))
			{
				temp.UpdateBirdNameInView();
				return;
			}	
		}
	}

	public void ResetGridPosition()
	{
		scrollViewObject.GetComponent<UIScrollView>().ResetPosition();
	}
}
