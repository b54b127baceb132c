using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// Multipliers for one rarity (the key of "pet_economy_ratios"): pets of higher rarity earn more
    /// coins and need more food per level.
    /// </summary>
    public class PetEconomyRatiosData
    {
        public int rarity;
        public float coinRatio;
        public float foodRatio;

        public PetEconomyRatiosData(IDictionary ratiosJson)
        {
            coinRatio = Util.OptFloat(ratiosJson, "coin_ratio", 1f);
            foodRatio = Util.OptFloat(ratiosJson, "food_ratio", 1f);
        }

        /// <summary>
        /// The ratios of the rarity from the user's config; 1 and 1 when config has none.
        /// </summary>
        public static PetEconomyRatiosData GetByRarity(int rarity)
        {
            PetEconomyRatiosData ratios;
            if (!DataManager.GetInstanse().userData.configData.petEconomyRatios.TryGetValue(rarity, out ratios))
            {
                ratios = new PetEconomyRatiosData(new Hashtable());
                ratios.rarity = rarity;
            }
            return ratios;
        }
    }
}
