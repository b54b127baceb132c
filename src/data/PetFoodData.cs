using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// What a pet needs to reach this level: requiredFood scaled by the rarity's food ratio, and
    /// requiredCardCount cards when the level is gated by cards.
    /// </summary>
    public class PetFoodData
    {
        public string level;
        public int requiredFood;
        public int requiredCardCount;

        public PetFoodData(IDictionary foodJson)
        {
            level = Util.OptString(foodJson, "level");
            requiredFood = Util.OptInt(foodJson, "required_food");
            requiredCardCount = Util.OptInt(foodJson, "required_card_count");
        }

        public int GetRequiredFood(int rarity, string petLevel)
        {
            return (int)(requiredFood * PetEconomyRatiosData.GetByRarity(rarity).foodRatio);
        }
    }
}
