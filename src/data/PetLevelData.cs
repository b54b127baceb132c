using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// Coin earning of a pet at one level: claimCoin every claimPeriod seconds up to maxClaimCoin,
    /// both scaled by the rarity's coin ratio. earnTime is in minutes.
    /// </summary>
    public class PetLevelData
    {
        public string level;
        public float claimCoin;
        public float maxClaimCoin;
        public int claimPeriod;
        public int earnTime;

        public PetLevelData(IDictionary levelJson)
        {
            claimCoin = Util.OptFloat(levelJson, "claim_coin");
            maxClaimCoin = Util.OptFloat(levelJson, "max_claim_coin");
            claimPeriod = Util.OptInt(levelJson, "claim_period");
            earnTime = Util.OptInt(levelJson, "earn_time");
        }

        public float GetClaimCoin(int rarity, string petLevel)
        {
            return claimCoin * PetEconomyRatiosData.GetByRarity(rarity).coinRatio;
        }

        public float GetMaxClaimCoin(int rarity, string petLevel)
        {
            return maxClaimCoin * PetEconomyRatiosData.GetByRarity(rarity).coinRatio;
        }
    }
}
