/*
 * Holds one clan member parsed from a JSON dictionary, with role strings to compare against role.
 * Its rating comparison is what ClanData.updateUserRatingInClan uses to sort members.
 */
using util;
using System.Collections;
using System.Collections.Generic;

namespace data
{
    public class ClanMemberData
    {
        public static readonly string ROLE_MEMBER = "member";
        public static readonly string ROLE_OWNER = "owner";
        public static readonly string ROLE_CO_OWNER = "co_owner";
        public static readonly string ROLE_KICK = "kick";
        public static readonly string ROLE_BAN = "ban";

        public int troopsDonated;
        public int troopsReceived;
        public int rating;
        public int level;
        public int positionInClan;

        public string userId;
        public string role;
        public string name;
        public string troopsDonatedTEXT = "Troops donated:";
        public string troopsReceivedTEXT = "Troops received:";

        public ClanMemberData(IDictionary clanMemberData)
        {
            // These three counters are set to fixed values rather than read from the dictionary.
            troopsDonated = 48;
            troopsReceived = 125;
            positionInClan = 1;
            userId = Util.OptString(clanMemberData, "user_id", "0");
            level = Util.OptInt(clanMemberData, "level", 0);
            rating = Util.OptInt(clanMemberData, "rating", 0);
            name = Util.OptString(clanMemberData, "name", null);
            // role has no default: it is read straight from the dictionary and converted with
            // ToString.
            role = clanMemberData["role"].ToString();
        }

        /// <summary>
        /// Orders by rating only: 0 when equal, 1 when this member rates higher, -1 otherwise.
        /// </summary>
        public int compareTo(ClanMemberData another)
        {
            if (rating == another.rating)
            {
                return 0;
            }
            else if (rating > another.rating)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
