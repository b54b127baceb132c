/*
 * Parses one boost entry of a clan level from a JSON dictionary. The two type constants are values
 * that ClanLevelData.getBoostValueByType can match against ClubBoostType.
 */
using System;
using System.Collections;
using UnityEngine;
using util;

namespace data
{
    public class ClubBoostData
    {
        #region Boost constants
        public static readonly string BOOST_TYPE_SPIN_UPGRADE = "spin_upgrade";
        public static readonly string BOOST_TYPE_CLUB_EXP = "add_club_exp";
        #endregion

        /// <summary>
        /// Fields are read in order. If one read throws, the error is logged and the remaining
        /// properties keep their defaults.
        /// </summary>
        public ClubBoostData(IDictionary giftsJson)
        {
            try
            {
                Id = Util.OptInt(giftsJson, "clan_boost_id", 0);
                ClubBoostValue = Util.OptInt(giftsJson, "boost_value", 0);
                ClubBoostType = Util.OptString(giftsJson, "boost_type", null);
                BoostName = Util.OptString(giftsJson, "boost_name", null);
            }
            catch (Exception error)
            {
                Debug.Log(error.Message + " " + error.StackTrace);
            }
        }

        public int Id { get; set; }

        public int ClubBoostValue { get; set; }

        public string ClubBoostType { get; set; }

        public string BoostName { get; set; }
    }
}
