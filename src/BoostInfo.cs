/*
 * Fills a grid with one ClanBoostItem row per club level, each showing that level's first boost
 * compared with the current club level. Rows are created on the first init and reused on later
 * calls.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using data;
using manager;
using UnityEngine;

public class BoostInfo : MonoBehaviour
{

	public GameObject uiGrid;
	public GameObject boostItemPrefab;
	/// <summary>
	/// Sized by the first init's list. Later lists must be no longer, because rows are indexed by
	/// level position.
	/// </summary>
	private IList<GameObject> boostsItemList = new List<GameObject>();

	private ClanBoostItem clanBoostItem;
	public UILabel title;
	private bool firstTime =	true;
	public UIButton backBtn;

	private void Start()
	{

	}
	public void CreateBoostItems(int goalsItemsCount)
	{
		for (int i = 0; i < goalsItemsCount; i++) {
			boostsItemList.Add (NGUITools.AddChild (uiGrid, boostItemPrefab));
		}
		firstTime = false;
	}

	public void InitBoostInfoDialog(IList<ClanLevelData> clanLevelDataList, int curClanLevel)
	{
		if (firstTime) {
			CreateBoostItems (clanLevelDataList.Count);
		}
		for (int i = 0; i < clanLevelDataList.Count; i++) 
		{
			clanBoostItem = boostsItemList [i].GetComponent<ClanBoostItem> ();
			// Only the first boost of each level is shown.
			ClubBoostData clanBoostData = clanLevelDataList [i].ClanBoostsList [0];
			try {
				clanBoostItem.InitClanBoostItem (clanBoostData, clanLevelDataList [i].Level, curClanLevel);
			} 
			catch (Exception e) 
			{
				Debug.Log (e.Message);
				Debug.Log (e.StackTrace);
				// A failing row is logged and rethrown, which stops the rows after it.
				throw e;
			}
		}
		title.text = "CLUB LEVELS BENEFITS";

		uiGrid.GetComponent<UIGrid>().Reposition();
	
	}
}
