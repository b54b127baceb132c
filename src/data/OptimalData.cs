using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// The few values of a pet record that a gift claim needs when the pet has no room to go to:
    /// it can only be sold.
    /// </summary>
    public class OptimalData
    {
        public int sellPriceCoins;

        public OptimalData(IDictionary petJson)
        {
            sellPriceCoins = Util.OptInt(petJson, "sell_price_coins");
        }
    }
}
