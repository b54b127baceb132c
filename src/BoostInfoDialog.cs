using System;
using System.Collections.Generic;
using UnityEngine;
using data;

/// <summary>
/// Lists the boosts unlocked at the next club level, with rows created on the first init and added for longer lists.
/// </summary>
public class BoostInfoDialog : Dialog
{
	public GameObject uiGrid;
	public GameObject boostItemPrefab;
	private IList<GameObject> boostsItemList = new List<GameObject>();

	private ClanBoostItem clanBoostItem;
	public UILabel title;
	private bool firstTime =	true;

	public void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Adds the given number of rows; a later, longer list adds only the missing rows.
	/// </summary>
	public void CreateBoostItems(int goalsItemsCount)
	{
		for (int i = 0; i < goalsItemsCount; i++) {
			boostsItemList.Add (NGUITools.AddChild (uiGrid, boostItemPrefab));
		}
		firstTime = false;
	}

	public void InitBoostInfoDialog(IList<ClubBoostData> boostDataList, int nextClanLevel)
	{
		if (firstTime || boostDataList.Count > boostsItemList.Count) {
			CreateBoostItems (boostDataList.Count - boostsItemList.Count);
		}
		for (int i = 0; i < boostDataList.Count; i++) 
		{
			clanBoostItem = boostsItemList [i].GetComponent<ClanBoostItem> ();
			ClubBoostData clanBoostData = boostDataList [i];
			try {
			} 
			catch (Exception e) 
			{
				Debug.Log (e.Message);
				Debug.Log (e.StackTrace);
				throw e;
			}
		}
		// With nextClanLevel 4 the title reads "Unlocks at level 4".
		title.text = "Unlocks at level " + nextClanLevel;

		uiGrid.GetComponent<UIGrid>().Reposition();

	}
}
