/*
 * Fills one tile of the daily reward calendar from a DailyRewardData. Init writes the day label
 * and lets SetRewards pick the reward icon and caption by reward type. It then styles the tile as
 * claimed, today or upcoming by comparing its day with the user's last claimed day. Card rewards
 * start their texture load at once through AssetManager, while chest rewards only record the chest
 * image url and path so that the next Update starts the load. Both loads finish in
 * ImgDownloadComplete.
 */
using System;
using data;
using JetBrains.Annotations;
using manager;
using UnityEngine;

public class DailyRewardItem : MonoBehaviour
{
    public UISprite background;
    public UISprite checkImage;
    public UISprite rewardImage;
    public UITexture rewardTexture;
    public UILabel dayLabel;
    public UILabel rewardName;
    public UILabel bottomLabel;

    public Color greenColor;
    public Color defaultColor;

    private static readonly String CARD_IMAGE = "card";

    private static readonly String COIN_IMAGE = "reward_gold";
    private static readonly String DIAMOND_IMAGE = "feather";
    private static readonly String FOOD_IMAGE = "food";
    private static readonly String CREATURE_IMAGE = "reward_dogCard";
    private static readonly String BONE_IMAGE = "bone";

    private static readonly String GOLD = " Gold";
    private static readonly String FOOD = " Food";
    private static readonly String DIAMOND = " Diamonds";
    private static readonly String CARD_PACK = " Card Pack";
    private static readonly String DOG_CARD = " Dog Card";
    private static readonly String BONE = " Bone";
    private static readonly String PACK = " Pack";

    private static readonly String BG_DEFAULT = "tile";
    private static readonly String BG_TODAY = "tileGold";
    private static readonly String BG_GREEN = "tileGreen";
    /// <summary>
    /// Set by InitChestImageLoad and cleared by Update once the stored imgUrl and path have been
    /// handed to AssetManager.
    /// </summary>
    private bool downloadImage = false;
    private string imgUrl = string.Empty;
    private string path = string.Empty;

    void Start()
    {
    }

    public void Init(DailyRewardData dailyRewardData)
    {
        dayLabel.text = StringsConstants.DAY + dailyRewardData.day;
        SetRewards(dailyRewardData);

        // Both day strings must parse as integers, since int.Parse throws otherwise. Example with
        // last claimed day "3": day "2" gets the claimed look, day "3" the gold today look, and
        // day "5" the default look.
        if (int.Parse(DataManager.GetInstanse().userData.lastClaimedRewardDay) > int.Parse(dailyRewardData.day))
        {
            ShowClaimedView();
        }
        else if (DataManager.GetInstanse().userData.lastClaimedRewardDay.Equals(dailyRewardData.day))
        {
            bottomLabel.text = StringsConstants.TODAY;
            background.spriteName = BG_TODAY;
            dayLabel.color = defaultColor;
            rewardName.color = defaultColor;
            bottomLabel.color = defaultColor;
            checkImage.gameObject.SetActive(false);
        }
        else
        {
            // Every branch sets text, sprite, colours and check mark, so a reused tile keeps
            // nothing from an earlier state.
            bottomLabel.text = string.Empty;
            background.spriteName = BG_DEFAULT;
            dayLabel.color = defaultColor;
            rewardName.color = defaultColor;
            bottomLabel.color = defaultColor;
            checkImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a green tile with the check mark; Init calls it for days before the last claimed day.
    /// </summary>
    public void ShowClaimedView()
    {
        bottomLabel.text = StringsConstants.CLAIMED;
        background.spriteName = BG_GREEN;
        dayLabel.color = greenColor;
        rewardName.color = greenColor;
        bottomLabel.color = greenColor;
        checkImage.gameObject.SetActive(true);
    }

    public void SetRewards(DailyRewardData dailyRewardData)
    {
        // Each branch shows either the UITexture (card, chest) or the UISprite (all other types)
        // and hides the other; an unmatched type changes neither the icons nor the caption.
        if (dailyRewardData.type.Equals(RewardManager.TYPE_CARD))
        {
            rewardTexture.gameObject.SetActive(true);
            rewardImage.gameObject.SetActive(false);
            // Card art uses the dog_big url and path built from the reward's id, and it is applied
            // in ImgDownloadComplete when the load ends.
            AssetManager.GetInstance().LoadImage(
                util.Util.getLoadUrlByType("dog_big", dailyRewardData.valueObject.id.ToString()),
                util.Util.getLoadPathByType("dog_big"), ImgDownloadComplete);

            // Example: count 2 gives "2 Card Pack", since each suffix starts with a space.
            rewardName.text = dailyRewardData.valueObject.count + CARD_PACK;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_COIN))
        {
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = COIN_IMAGE;
            rewardName.text = dailyRewardData.valueObject.count + GOLD;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_DIAMOND))
        {
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = DIAMOND_IMAGE;
            rewardName.text = dailyRewardData.valueObject.count + DIAMOND;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_FOOD))
        {
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = FOOD_IMAGE;
            rewardName.text = dailyRewardData.valueObject.count + FOOD;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_CREATURE))
        {
            // Creature rewards show the dog card sprite.
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = CREATURE_IMAGE;
            rewardName.text = dailyRewardData.valueObject.count + DOG_CARD;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_BONE))
        {
            rewardTexture.gameObject.SetActive(false);
            rewardImage.gameObject.SetActive(true);
            rewardImage.spriteName = BONE_IMAGE;
            rewardName.text = dailyRewardData.valueObject.count + BONE;
        }
        else if (dailyRewardData.type.Equals(RewardManager.TYPE_CHEST))
        {
            rewardTexture.gameObject.SetActive(true);
            rewardImage.gameObject.SetActive(false);
            // The chest lookup may return null; then no image load is queued and the chest name in
            // the caption is empty.
            ChestData chesDataData =
                ChestManager.GetInstance().GetChestDataById(dailyRewardData.valueObject.id);

            if (chesDataData != null)
            {
                // Only stores the url and path; Update starts the load on a later frame.
                InitChestImageLoad(chesDataData.Url, chesDataData.Path);
            }

            rewardName.text =
                dailyRewardData.valueObject.count + " " + (chesDataData != null ? chesDataData.name : string.Empty) + " " + PACK;
        }
    }

    /// <summary>
    /// Maps rarity ids 1 to 5 to the common through legendary labels, for example 3 to RARITY_RARE;
    /// any other id gives an empty string.
    /// </summary>
    public string GetPackTextByRarityId(ShopBirdData shopBirdData)
    {
        if (shopBirdData.RarityId == 1)
        {
            return StringsConstants.RARITY_COMMON;
        }
        else if (shopBirdData.RarityId == 2)
        {
            return StringsConstants.RARITY_UNCOMMON;
        }
        else if (shopBirdData.RarityId == 3)
        {
            return StringsConstants.RARITY_RARE;
        }
        else if (shopBirdData.RarityId == 4)
        {
            return StringsConstants.RARITY_EPIC;
        }
        else if (shopBirdData.RarityId == 5)
        {
            return StringsConstants.RARITY_LEGENDARY;
        }
        else 
        {
            return string.Empty;
        }
    }
    
    public void InitChestImageLoad(string imgUrl, string path)
    {
        downloadImage = true;
        this.imgUrl = imgUrl;
        this.path = path;
    }
    
    public void ImgDownloadComplete(string path)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a load
        // that finishes after the tile is gone ends here.
        if (this == null)
        {
            return;
        }

        // Falls back to a UITexture on the same GameObject when the field is unassigned.
        if (rewardTexture == null)
        {
            rewardTexture = GetComponent<UITexture>();
            if (rewardTexture == null)
            {
                return;
            }
        }

        // Reads the loaded texture from the DataLoader texture table under the path the load
        // reports.
        rewardTexture.mainTexture = loader.DataLoader.getInstance().textures[path];
    }
    
    void Update()
    {
        // Clearing the flag right after the call makes each InitChestImageLoad start one load.
        if (downloadImage)
        {
            AssetManager.GetInstance().LoadImage(imgUrl, path, ImgDownloadComplete);
            downloadImage = false;
        }
    }
}
