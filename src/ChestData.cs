/*
 * Holds one chest, built from either a user-owned chest record or a shop catalogue entry; the
 * constructor tells the two apart by the claim id and the user-chest id. Shop fields (name,
 * rewards, price, flags, order) are parsed only when both ids are absent, so a user chest is
 * completed afterwards with InitDataFromShop from the matching shop ChestData. SetNewData
 * refreshes a chest's timer and claim state, CompareTo sorts chests by shop order, and Clone makes
 * a field-by-field copy.
 */
using System.Collections.Generic;
using util;
using System.Collections;
using System;
using System.Security.AccessControl;

public class ChestData : ObjectData, data.FlingerItemData, IComparable<ChestData>
{
    public static readonly string CURRENCY_DIMOND = "diamond";
    public static readonly string CURRENCY_COIN = "coin";

    public static readonly string DAILY_TYPE = "daily";
    public static readonly string FREE_TYPE = "free";

    public string currontMode { get; set; }

    public FlingerItem flingerItem { get; set; }
    public string Url { get; set; }
    public string Path { get; set; }

    public int id { get; set; }
    public string name { get; set; }
    public string type { get; set; }
    public string description { get; set; }
    public int tag { get; set; }
    public float price { get; set; }
    public string priceCurrency { get; set; }
    public int order;
    public int userChestClaimId { get; set; }
    public bool isReleased { get; set; }
    public bool isActive { get; set; }
    public int remainingTime { get; set; }
    public int remainingTimeTillUnlock { get; set; }

    public int userChestId { get; set; }
    public int count { get; set; }
    public int maxCount { get; set; }
    public bool isOpened { get; set; }
    public int currentChestCount { get; set; }

    public int level;

    public RewardData additionalRewardData;

    public List<RewardData> rewardList = new List<RewardData>();

    public ChestData(IDictionary chestData)
    {
        id = Util.OptInt(chestData, "chest_id");
        level = Util.OptInt(chestData, "level");

        //init chest from user data
        userChestClaimId = Util.OptInt(chestData, "user_chest_claim_id", -1);
        
        remainingTime = Util.OptInt(chestData, "remaining_time", -1);
        remainingTimeTillUnlock = Util.OptInt(chestData, "remaining_time_till_unlock", -1);
        // The open flag and the counts are read only for a claimed chest; otherwise they keep
        // their defaults (false and 0).
        if (userChestClaimId != -1)
        {
            isOpened = Util.OptInt(chestData, "is_opened") == 1 ? true : false;
            maxCount = Util.OptInt(chestData, "max_count");
            count = Util.OptInt(chestData, "curront_count");
        }
        userChestId = Util.OptInt(chestData, "user_chest_id", -1);


        //init additional reward
        IDictionary additionalRewardJson = (IDictionary)chestData["additional_reward"];
        // Parsed for both user and shop records; when the value read is null, additionalRewardData
        // stays null.
        if (additionalRewardJson != null)
        {
            additionalRewardData = new RewardData(additionalRewardJson);
        }

        //init chest data from shop chests
        if (userChestClaimId == -1 && userChestId == -1)
        {
            name = Util.OptString(chestData, "name");
            type = Util.OptString(chestData, "type");
            description = Util.OptString(chestData, "description");
            tag = Util.OptInt(chestData, "tag");

            // The reward list is cast directly, so a shop record must carry a "reward" list. Each
            // RewardData gets this chest as its containerData.
            List<object> rewardRawList = (List<object>)chestData["reward"];
            RewardData tempReward = null;
            for (int i = 0; i < rewardRawList.Count; ++i)
            {
                tempReward = new RewardData((IDictionary)rewardRawList[i]);
                tempReward.containerData = this;
                rewardList.Add(tempReward);
            }

            price = Util.OptFloat(chestData, "price");
            priceCurrency = Util.OptString(chestData, "price_currency");
            isReleased = Util.OptInt(chestData, "is_released") == 1 ? true : false;
            isActive = Util.OptInt(chestData, "is_active") == 1 ? true : false;

            order = Util.OptInt(chestData, "shop_order");
        }

        // Every chest gets an image address built from its id: id 7 gives SHOP_CHEST_URL +
        // "7.png".
        Url = UtilConstants.SHOP_CHEST_URL + id + ".png";
        Path = UtilConstants.SHOP_CHEST_PATH;
    }

    /// <summary>
    /// Used by Clone, which then sets each field itself.
    /// </summary>
    public ChestData()
    {

    }

    /// <summary>
    /// Sorts ascending by order (the "shop_order" value), so a lower shop_order comes first. Equal
    /// orders compare as 0, which leaves their relative position to the sort algorithm; List.Sort
    /// does not keep it.
    /// </summary>
    public int CompareTo(ChestData chestData)
    {
        if (order < chestData.order)
        {
            return -1;
        }
        else if (order > chestData.order)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Use this only for chest init. if will retrive data for user chest because of null values there  
    /// </summary>
    /// <param name="chestData"></param>
    public void InitDataFromShop(ChestData chestData)
    {
        name = chestData.name;
        type = chestData.type;
        description = chestData.description;
        tag = chestData.tag;
        rewardList = chestData.rewardList;
        price = chestData.price;
        priceCurrency = chestData.priceCurrency;
        isReleased = chestData.isReleased;
        isActive = chestData.isActive;
        order = chestData.order;
        additionalRewardData = chestData.additionalRewardData;
    }

    /// <summary>
    /// Copies only the remaining time, claim id and opened flag; counts, the unlock timer and the
    /// shop fields are left unchanged.
    /// </summary>
    public void SetNewData(ChestData chestData)
    {
        remainingTime = chestData.remainingTime;
        userChestClaimId = chestData.userChestClaimId;
        isOpened = chestData.isOpened;
    }

    /// <summary>
    /// Makes a shallow copy: value fields are copied, while rewardList, flingerItem and
    /// additionalRewardData are the same objects as in the original, so changes to the reward list
    /// show in both copies.
    /// </summary>
    public ChestData Clone()
    {
        ChestData tempChestData = new ChestData();
        tempChestData.currontMode = currontMode;
        tempChestData.flingerItem = flingerItem;
        tempChestData.Url = Url;
        tempChestData.Path = Path;
        tempChestData.id = id;
        tempChestData.name = name;
        tempChestData.type = type;
        tempChestData.description = description;
        tempChestData.tag = tag;
        tempChestData.price = price;
        tempChestData.priceCurrency = priceCurrency;
        tempChestData.order = order;
        tempChestData.rewardList = rewardList;
        tempChestData.userChestClaimId = userChestClaimId;
        tempChestData.isReleased = isReleased;
        tempChestData.isActive = isActive;
        tempChestData.remainingTime = remainingTime;
        tempChestData.remainingTimeTillUnlock = remainingTimeTillUnlock;
        tempChestData.userChestId = userChestId;
        tempChestData.count = count;
        tempChestData.maxCount = maxCount;
        tempChestData.isOpened = isOpened;
        tempChestData.currentChestCount = currentChestCount;
        tempChestData.additionalRewardData = additionalRewardData;
        return tempChestData;
    }
}
