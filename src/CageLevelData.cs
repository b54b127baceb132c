/*
 * Builds a cage level definition from a parsed key/value map. Scalar fields are read through the
 * Util.Opt* helpers. Each element of the "cage_upgrade" list becomes one CageUpgrade, added to
 * cageUpgradeList in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

public class CageLevelData {

    public static string TYPE_COIN = "coin";
    public static string TYPE_DIAMOND = "diamond";

    public int cageId;
    public string name;
    public int level;
    public int price;
    public string type;
    public int petCount;

    public List<CageUpgrade> cageUpgradeList = new List<CageUpgrade>();

    public CageLevelData(IDictionary data)
    {
        cageId = Util.OptInt(data, "cage_id");
        name = Util.OptString(data, "name");
        level = Util.OptInt(data, "level");
        price = Util.OptInt(data, "price");
        type = Util.OptString(data, "type");
        petCount = Util.OptInt(data, "pet_count");
        // Unlike the Opt* reads above, this indexes and casts directly, so the map must hold a
        // list under "cage_upgrade". An empty list leaves cageUpgradeList empty.
        IList arr = (IList) data["cage_upgrade"];
        CageUpgrade cageUpgrade = null;
        for (int i = 0; i < arr.Count; i++)
        {
            cageUpgrade = new CageUpgrade((IDictionary) arr[i]);
            cageUpgradeList.Add(cageUpgrade);
        }
    }

}

public class CageUpgrade
{
    public int level;
    public int userLevel;
    public int petCount;
    public int coinCap;
    public int levelUpgradeCoin;
    public string priceCurrency;

    public CageUpgrade(IDictionary data)
    {
        level = Util.OptInt(data, "level");
        userLevel = Util.OptInt(data, "user_level");
        // Field names differ from keys here: petCount reads "pet_capacity", coinCap reads
        // "coin_capacity" and levelUpgradeCoin reads "price".
        petCount = Util.OptInt(data, "pet_capacity");
        coinCap = Util.OptInt(data, "coin_capacity");
        levelUpgradeCoin = Util.OptInt(data, "price");
        priceCurrency = Util.OptString(data, "price_currency");
    }
}
