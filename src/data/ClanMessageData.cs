/*
 * Carries a clan's id, name and icon together as public fields set by the constructor.
 */
using util;
using UnityEngine;

namespace data
{
    public class ClanMessageData
    {
        public string clanId;
        public string clanName;
        public string clanIcon;

        public ClanMessageData(string clanId, string clanName, string clanIcon)
        {
            this.clanId = clanId;
            this.clanIcon = clanIcon;
            this.clanName = clanName;
        }
    }
}
