using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// How many of a shop item a player may own within an inclusive range of player levels.
    /// </summary>
    public class ItemLimitData
    {
        public int minLevel;
        public int maxlevel;
        public int maxCount;

        public ItemLimitData(IDictionary limitJson)
        {
            minLevel = Util.OptInt(limitJson, "min_level");
            maxlevel = Util.OptInt(limitJson, "max_level");
            maxCount = Util.OptInt(limitJson, "max_count");
        }
    }
}
