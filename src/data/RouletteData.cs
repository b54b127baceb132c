/*
 * Parses a roulette tier into scalar fields plus three level-band tables. Each table maps a rarity
 * id to a RouletteProbs holding a probability and a count. Every band list is optional: a null
 * entry leaves that table empty. Within one band each rarity_id must be unique, because
 * Dictionary.Add throws on a repeat and that aborts the constructor.
 */
using data;
using System.Collections.Generic;
using System.Collections;
using util;

namespace data
{
    public class RouletteData
    {
        public int id;
        public int point;
        public string type;
        public string name;
        public int parent_percent;
        
        public Dictionary<int, RouletteProbs> rarity_percent_low_levels = new Dictionary<int, RouletteProbs>();
        public Dictionary<int, RouletteProbs> rarity_percent_middle_levels = new Dictionary<int, RouletteProbs>();
        public Dictionary<int, RouletteProbs> rarity_percent_high_levels = new Dictionary<int, RouletteProbs>();
        
        public RouletteData(IDictionary json)
        {
            id = Util.OptInt(json, "id");
            point = Util.OptInt(json, "point");
            type = Util.OptString(json, "roulette_type");
            name = Util.OptString(json, "tier_name");
            parent_percent = Util.OptInt(json, "parent_percent");
            
            // The cast is to List<object>, so the value must be that list type or null. A null
            // skips the band.
            IList<object> losesProbJson = (List<object>)json["rarity_percent_low_levels"];
            if (losesProbJson != null)
            {
                for (int i = 0; i < losesProbJson.Count; i++)
                {
                    IDictionary partialJson = (IDictionary)losesProbJson[i];
                    // Add rather than the indexer, so a second entry with the same rarity_id
                    // throws ArgumentException instead of replacing the first.
                    rarity_percent_low_levels.Add(Util.OptInt(partialJson, "rarity_id"), new RouletteProbs(partialJson));
                }
            }
            
            IList<object> middleProbJson = (List<object>)json["rarity_percent_middle_levels"];
            if (middleProbJson != null)
            {
                for (int i = 0; i < middleProbJson.Count; i++)
                {
                    IDictionary partialJson = (IDictionary)middleProbJson[i];
                    rarity_percent_middle_levels.Add(Util.OptInt(partialJson, "rarity_id"), new RouletteProbs(partialJson));
                }
            }
            
            IList<object> bigProbJson = (List<object>)json["rarity_percent_high_levels"];
            if (bigProbJson != null)
            {
                for (int i = 0; i < bigProbJson.Count; i++)
                {
                    IDictionary partialJson = (IDictionary)bigProbJson[i];
                    rarity_percent_high_levels.Add(Util.OptInt(partialJson, "rarity_id"), new RouletteProbs(partialJson));
                }
            }
        }

        /// <summary>
        /// A value type, so copies read from the tables are independent of the stored entry.
        /// </summary>
        public struct RouletteProbs
        {
            public int probability;
            public int count;

            public RouletteProbs(IDictionary dict)
            {
                if (dict != null)
                {
                    probability = Util.OptInt(dict, "probability");
                    // 1 is passed as the fallback, so an entry without "count" is given 1, while a
                    // null dictionary gives 0 for both fields.
                    count = Util.OptInt(dict, "count", 1);
                }
                else
                {
                    probability = 0;
                    count = 0;
                }
            }
        }
    }
}
