/*
 * Parses one elixir definition from a JSON dictionary: colour components (hue, saturation, value),
 * price and currency, craft flag, weight, group, probability bounds and an optional list of count
 * and probability pairs. Each scalar falls back to a default when its key is missing. Each
 * count_probability entry must carry both of its keys.
 */
using System.Collections;
using System.Collections.Generic;
using util;
using MiniJSON;
using System;

namespace data
{
    public class ElixirData
    {
        public int id;
        public string name;
        public int count;
        public int price;
        public int hue;
        public int saturation;
        public int value;
        public string priceCurrency;
        public int chestProbability;
        public int addedElixirCount;
        public bool isCraft;
        public int weight;
        public int groupId;
        public int probabilityMin;
        public int probabilityMax;
        public IList<CountProbability> countProbabilityList = new List<CountProbability>();
        public int probabilityGroup;
        public int probabilityMiddle;


        // Constructor
        public ElixirData(IDictionary elixirDataObject)
        {
            // Checks for elixir_id first and falls back to id, so records using either key fill
            // the same field.
            id = Util.OptInt(elixirDataObject, elixirDataObject.Contains("elixir_id") ? "elixir_id" : "id", 0);
            name = Util.OptString(elixirDataObject, "name", string.Empty);
            hue = Util.OptInt(elixirDataObject, "hue", 0);
            saturation = Util.OptInt(elixirDataObject, "saturation", 0);
            value = Util.OptInt(elixirDataObject, "value", 0);
            priceCurrency = Util.OptString(elixirDataObject, "price_currency", string.Empty);
            price = Util.OptInt(elixirDataObject, "price", 0);
            groupId = Util.OptInt(elixirDataObject, "group_id", 0);
            chestProbability = Util.OptInt(elixirDataObject, "chest_probability", 0);
            // Only a craft value of exactly 1 marks the elixir as craftable; 0, 2 or a missing key
            // all give false.
            isCraft = Util.OptInt(elixirDataObject, "craft", 0) == 1;
            weight = Util.OptInt(elixirDataObject, "weight", 0);
            count = Util.OptInt(elixirDataObject, "count", 0);
            // Entries are appended in JSON order; without the key the list stays empty rather than
            // null.
            if (elixirDataObject.Contains("count_probability"))
            {
                IList countProbabilityListJson = (IList)elixirDataObject["count_probability"];
                for (int i = 0; i < countProbabilityListJson.Count; i++)
                {
                    countProbabilityList.Add(new CountProbability((IDictionary)countProbabilityListJson[i]));
                }
            }

            probabilityMin = Util.OptInt(elixirDataObject, "probability_min", 0);
            // probabilityGroup starts equal to probabilityMin, and nothing in this constructor
            // changes it.
            probabilityGroup = probabilityMin;
            probabilityMax = Util.OptInt(elixirDataObject, "probability_max", 0);
            probabilityMiddle = Util.OptInt(elixirDataObject, "probability_middle", 0);
        }

        /// <summary>
        /// One count with its probability; both are read with int.Parse, so a missing or
        /// non-integer value throws.
        /// </summary>
        public class CountProbability
        {
            public int countProbability;
            public int count;

            public CountProbability(IDictionary countProbabilityObject)
            {
                countProbability = int.Parse(countProbabilityObject["probability"].ToString());
                count = int.Parse(countProbabilityObject["count"].ToString());
            }
        }
    }
}
