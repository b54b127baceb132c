/*
 * Parses one clan level entry from a JSON dictionary: its id, level number and experience bounds,
 * plus an optional boosts array turned into ClubBoostData objects. getBoostValueByType then looks
 * up a boost's value by its type string.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using util;
using UnityEngine;

namespace data
{
    public class ClanLevelData
    {
        public IList<ClubBoostData> ClanBoostsList = new List<ClubBoostData>();
        public ClanLevelData(IDictionary clanLevelJSON)
        {
            // A parse failure is logged and swallowed. Properties not yet reached stay at zero,
            // and the boost list keeps only the entries parsed before the failure.
            try
            {
                Id = Util.OptInt(clanLevelJSON, "id", 0);
                Level = Util.OptInt(clanLevelJSON, "level", 0);
                MinExp = Util.OptInt(clanLevelJSON, "min_exp", 0);
                MaxExp = Util.OptInt(clanLevelJSON, "max_exp", 0);
                if (clanLevelJSON.Contains("boosts"))
                {
                    IList boosts = (List<System.Object>)clanLevelJSON["boosts"];
                    var length = boosts.Count;
                    for (var i = 0; i < length; i++)
                    {
                        ClubBoostData giftData = new ClubBoostData((IDictionary)boosts[i]);
                        ClanBoostsList.Add(giftData);
                    }
                }
            }
            catch (Exception error)
            {
                Debug.Log(error.Message + " " + error.StackTrace);
            }
        }
        public int Id { get; set; }

        public int Level { get; set; }

        public int MinExp { get; set; }

        public int MaxExp { get; set; }
        

        /// <summary>
        /// Returns the value of the first boost whose type matches, for example
        /// BOOST_TYPE_CLUB_EXP. When no boost matches, the result is 0.
        /// </summary>
        public int getBoostValueByType(string type)
        {
            int boostValue = 0;
            for (int i = 0; i < ClanBoostsList.Count; i++)
            {
                if (ClanBoostsList[i].ClubBoostType.Equals(type))
                {
                    return ClanBoostsList[i].ClubBoostValue;
                }
            }
            return boostValue;
        }

    }
}
