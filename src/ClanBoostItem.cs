/*
 * Fills one row of the clan boost list with the level, boost name and bonus percent from a
 * ClubBoostData. When the user is in a clan, rows above the current clan level are locked and show
 * the experience they need, and the row equal to it is highlighted.
 */
using UnityEngine;
using data;
using util;

public class ClanBoostItem : MonoBehaviour {

    public UISprite boostBg;

    public UISprite boostBgOverlap;

    public UISprite boostImage;

    public UILabel percentage;

    public UILabel level;

    public UILabel requiredExp;

    public UILabel boostName;

    private ClubBoostData clubBoostData;

    public ClanBoostItem()
    {
    }

    public void InitClanBoostItem(ClubBoostData clubBoostData, int clanLevel, int curClanLevel)
    {
        this.clubBoostData = clubBoostData;

        level.text = clanLevel.ToString();
        boostName.text = clubBoostData.BoostName;
        percentage.text = "+" + clubBoostData.ClubBoostValue.ToString() + "%";

        // Only spin-upgrade boosts get their own sprite; other types keep the prefab's image.
        if (clubBoostData.ClubBoostType.Equals(ClubBoostData.BOOST_TYPE_SPIN_UPGRADE))
        {
            boostImage.spriteName = "spin_upgrade";
        }

        if (DataManager.GetInstanse().userData.clanData != null)
        {
            if (curClanLevel < clanLevel)
            {
                boostBg.spriteName = "boost_list_bg";
                boostBgOverlap.gameObject.SetActive(true);
                requiredExp.gameObject.SetActive(true);
                boostName.gameObject.SetActive(false);
                // Reads clanLevelDataList at clanLevel - 2, so a level-5 row shows the MaxExp of
                // index 3.
                requiredExp.text = "Required Exp: " + (DataManager.GetInstanse().userData.clanLevelDataList[clanLevel - 2].MaxExp).ToString();
            }
            else
            {
                boostName.gameObject.SetActive(true);
                requiredExp.gameObject.SetActive(false);
                boostBgOverlap.gameObject.SetActive(false);
            }
            // Runs after the lock branch and overrides its sprite choice for the current level.
            if (curClanLevel == clanLevel)
            {
                boostBg.spriteName = "boost_list_bg_selected";
            }
            else
            {
                boostBg.spriteName = "boost_list_bg";
            }
        }
    }

    
}
