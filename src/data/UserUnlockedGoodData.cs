/*
 * Records one unlocked good as an id, a type string and a good id. It can be left empty, built
 * from explicit values or built from a payload dictionary.
 */
using System;
using System.Collections;
using util;

namespace data
{
    public class UserUnlockedGoodData
    {
        public UserUnlockedGoodData()
        {
            
        }

        public UserUnlockedGoodData(string type, int id, int goodId)
        {
            Type = type;
            Id = id;
            GoodId = goodId;
        }

        public UserUnlockedGoodData(IDictionary json)
        {
            Id = util.Util.OptInt(json, "id", 0);
            Type = util.Util.OptString(json, "type", null);
            GoodId = util.Util.OptInt(json, "good_id", 0);
        }

        public int Id { get; set; }

        public string Type { get; set; }

        public int GoodId { get; set; }

        /// <summary>
        /// Copies Type and GoodId from curData but keeps this object's own Id.
        /// </summary>
        public void update(UserUnlockedGoodData curData)
        {
            Type = curData.Type;
            GoodId = curData.GoodId;
        }
    }
}
