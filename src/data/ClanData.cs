/*
 * Builds a clan record from a parsed JSON dictionary. Numeric and text fields are read through
 * Util.OptInt and Util.OptString with defaults, and the name and description are URL-decoded when
 * possible. Each entry of the members array becomes a ClanMemberData. Afterwards callers can
 * replace or extend the member list, sort it by rating through ClanMemberData.compareTo, and map
 * the numeric clan type to display text. The member list is private but handed out by reference
 * through its getter and setter.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using util;
using data;
using UnityEngine;

namespace data
{
    public class ClanData
    {
        public const int CLAN_TYPE_OPEN = 1;
        public const int CLAN_TYPE_CAN_INVITE = 2;
        public const int CLAN_TYPE_CLOSED = 3;

        /// <summary>
        /// getClanIconId strips FLAG.Length characters from icon.
        /// </summary>
        public static readonly string FLAG = "flag-";
        public static readonly string STICKER = "sticker-";

        public int ownerId;
        public int clanTypeId;
        public int requiredRating;
        public int clanLevel;
        public int currentCoin;
        public int currentElixir;
        public int clanExp;

        public string clanId;
        public string description;
        public string name;
        public string icon;
        /// <summary>
        /// Only the JSON constructor and setClanMembersData fill this. The parameterless
        /// constructor and clone leave it null, so addNewClanMember and updateUserRatingInClan need
        /// a list set first.
        /// </summary>
        private List<ClanMemberData> clanMembersData;
        public List<string> bannedUsersList = new List<string>();

        public ClanData(IDictionary jsonObject)
        {
            ownerId = Util.OptInt(jsonObject, "owner_id", 0);
            clanTypeId = Util.OptInt(jsonObject, "clan_type_id", 0);
            requiredRating = Util.OptInt(jsonObject, "required_rating", 0);
            clanLevel = Util.OptInt(jsonObject, "level", 0);
            currentCoin = Util.OptInt(jsonObject, "current_coin", 0);
            currentElixir = Util.OptInt(jsonObject, "current_elixir", 0);
            icon = Util.OptString(jsonObject, "icon", "flag-1");
            // The numeric id is stored as a string, so a missing id becomes "0".
            clanId = Util.OptInt(jsonObject, "id", 0).ToString();
            clanExp = Util.OptInt(jsonObject, "exp", 0);

            // If URLDecode throws, the raw text is kept instead, so a decoding failure does not
            // abort construction.
            try
            {
                description = Util.URLDecode(Util.OptString(jsonObject, "description", string.Empty));
            }
            catch (System.Exception error)
            {
                description = Util.OptString(jsonObject, "description", string.Empty);
            }

            try
            {
                name = Util.URLDecode(Util.OptString(jsonObject, "name", string.Empty));
            }
            catch (System.Exception error)
            {
                name = Util.OptString(jsonObject, "name", string.Empty);
            }

            // Unlike banned_users, members is read without a presence check and must be a
            // List<object> of dictionaries.
            IList members = (List<System.Object>)jsonObject["members"];
            clanMembersData = new List<ClanMemberData>();
            for (int i = 0; i < members.Count; i++)
            {
                clanMembersData.Add(new ClanMemberData((IDictionary)members[i]));
            }

            // banned_users is optional, and any failure while reading it is swallowed. Ids added
            // before the failure stay in the list.
            if (jsonObject.Contains("banned_users") && jsonObject["banned_users"] != null)
            {
                try
                {
                    IList banned = (List<System.Object>)jsonObject["banned_users"];
                    for (int i = 0; i < banned.Count; i++)
                    {
                        bannedUsersList.Add(banned[i].ToString());
                    }
                }
                catch (System.Exception e)
                {

                }
            }
        }
        public ClanData()
        {
        }

        /// <summary>
        /// Copies only the scalar fields. The copy has a null member list and a fresh empty banned
        /// list, so it shares no collections with the original.
        /// </summary>
        public ClanData clone()
        {
            return new ClanData
            {
                ownerId = this.ownerId,
                clanTypeId = this.clanTypeId,
                requiredRating = this.requiredRating,
                description = this.description,
                clanLevel = this.clanLevel,
                currentCoin = this.currentCoin,
                currentElixir = this.currentElixir,
                name = this.name,
                icon = this.icon,
                clanId = this.clanId,
                clanExp = this.clanExp
            };
        }

        public string getClanAccessability()
        {
            switch (clanTypeId)
            {
                case CLAN_TYPE_OPEN:
                    return "Anyone can join";
                case CLAN_TYPE_CAN_INVITE:
                    return "Invite only";
                case CLAN_TYPE_CLOSED:
                    return "Closed";
                default:
                    return "ERROR CLAN TYPE ID RECEIVED!";
            }
        }

        public List<ClanMemberData> getMembersDataList()
        {
            return clanMembersData;
        }

        public void setClanMembersData(List<ClanMemberData> clanMembersData)
        {
            this.clanMembersData = clanMembersData;
        }

        public void addNewClanMember(ClanMemberData clanMemberData)
        {
            clanMembersData.Add(clanMemberData);
        }

        /// <summary>
        /// Sorts the member list in place, lowest rating first, because compareTo returns 1 when
        /// the first member rates higher. Members with equal ratings may change order, since
        /// List.Sort is not stable.
        /// </summary>
        public void updateUserRatingInClan()
        {
            clanMembersData.Sort((first, second) => first.compareTo(second));
        }

        /// <summary>
        /// Drops the first five characters of icon, so "flag-1" becomes "1".
        /// </summary>
        public string getClanIconId()
        {
            return icon.Substring(FLAG.Length);
        }

    }
}
