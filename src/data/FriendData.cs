/*
 * Friend and friend-request models built from backend JSON. FriendData recognises two JSON shapes
 * by whether first_name is present, or it can be copied from a FriendRequestData.
 * FriendRequestData can in turn be built from JSON, or from a FriendData when a request is sent. A
 * friend's cages are loaded separately through SetCages and then looked up by user cage id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using util;
using DG.Tweening;

namespace data
{

    public class FriendData
    {
        public FriendData() { }
        /*
         * parse json from backend 
         * 
         */
        public FriendData(IDictionary friendJson)
        {
            // Any exception is logged and swallowed, so a malformed record leaves a partly filled
            // FriendData with the remaining properties at their defaults.
            try
            {
                // A first_name key selects the shape that uses uid and first/last names; otherwise
                // the record is read with user_id, name and club fields, and LastName is forced to
                // empty.
                if (friendJson.Contains("first_name"))
                {
                    this.Id = Util.OptString(friendJson, "uid");
                    this.FirstName = Util.OptString(friendJson, "first_name");
                    this.LastName = Util.OptString(friendJson, "last_name");
                    this.ThumbUrl = Util.OptString(friendJson, "pic_url");
                    // Only this shape gives Avatar a fallback value, "6".
                    this.Avatar = Util.OptString(friendJson, "picture", "6");
                }
                else
                {
                    this.Id = Util.OptString(friendJson, "user_id");
                    this.FirstName = Util.OptString(friendJson, "name");
                    this.LastName = string.Empty;
                    this.ClubIcon = Util.OptString(friendJson, "icon");
                    this.ClubName = Util.OptString(friendJson, "clan_name");
                    this.Avatar = Util.OptString(friendJson, "picture");
                    this.ThumbUrl = Util.OptString(friendJson, "pic_url");
                }
                // fb_id, experience and level are read the same way for both shapes; fbId falls
                // back to an empty string.
                this.fbId = Util.OptString(friendJson, "fb_id", string.Empty);
                this.Experience = Util.OptLong(friendJson, "experience");
                this.Level = Util.OptInt(friendJson, "level");
            }
            catch (Exception e)
            {
                Debug.LogError("error in parsing friendData json :" + e.ToString());
            }
        }

        /// <summary>
        /// Copies identity, level, experience and avatar from the request; LastName, ThumbUrl and
        /// the club fields stay null, and fbId is set to empty.
        /// </summary>
        public FriendData(FriendRequestData requestData)
        {
            this.Id = requestData.UserId;
            this.FirstName = requestData.Name;
            this.Experience = requestData.Exp;
            this.Level = requestData.Level;
            this.Avatar = requestData.Avatar;
            fbId = string.Empty;
        }

        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ThumbUrl { get; set; }
        public string Avatar { get; set; }
        public string ClubIcon { get; set; }
        public string ClubName { get; set; }
        public int Level { get; set; }
        public long Experience { get; set; }
        public bool VisitedFlag { get; set; }
        public IList<CageData> Cages { get; set; }
        public string fbId { get; set; }

        /// <summary>
        /// Rebuilds Cages from json["cages"], passing each CageData its index in the list, then
        /// calls init on the first cage with the whole json. An empty cage list makes Cages[0]
        /// throw.
        /// </summary>
        public void SetCages(IDictionary json)
        {
            Cages = new List<CageData>();
            List<object> cageListJson = (List<object>)json["cages"];
            for (int i = 0; i < cageListJson.Count; i++)
            {
                IDictionary cageJson = (IDictionary)cageListJson[i];
                CageData cageData = new CageData(cageJson, i);
                Cages.Add(cageData);
            }

            Cages[0].init(json);
        }

        /// <summary>
        /// Linear search that returns the first cage whose userCageId matches, or null when none
        /// does; SetCages must have run first so that Cages is not null.
        /// </summary>
        public CageData GetCageDataByUserCageId(string userCageId)
        {
            for (int i = 0; i < Cages.Count; i++)
            {
                CageData cageData = Cages[i];
                if (userCageId.Equals(cageData.userCageId))
                {
                    return cageData;
                }
            }

            return null;
        }
    }

    public class FriendRequestData
    {

        /// <summary>
        /// Values for FromTo; the constructor that takes a FriendData always sets REQUEST_STATE_TO.
        /// </summary>
        public static readonly string REQUEST_STATE_FROM = "from";
        public static readonly string REQUEST_STATE_TO = "to";

        public FriendRequestData(IDictionary json)
        {
            this.UserId = Util.OptString(json, "user_id");
            this.RequestID = Util.OptString(json, "id");
            this.Name = Util.OptString(json, "name");
            this.FromTo = Util.OptString(json, "from_to");
            // picture falls back to "9" here, unlike FriendData's "6".
            this.Avatar = Util.OptString(json, "picture", "9");
            this.Level = Util.OptInt(json, "level");
            this.Exp = Util.OptLong(json, "experience");
        }
        // this is used to send friend request
        public FriendRequestData(FriendData friendData)
        {
            UserId = friendData.Id;
            Name = friendData.FirstName;
            FromTo = FriendRequestData.REQUEST_STATE_TO;
            Level = friendData.Level;
            Avatar = friendData.Avatar;
            // Club fields are copied only when ClubName is set; RequestID and Exp keep their
            // defaults on this path.
            if (friendData.ClubName != null)
            {
                ClubName = friendData.ClubName;
                ClubIcon = friendData.ClubIcon;
            }

        }
        public string UserId { get; set; }
        public string RequestID { get; set; }
        public string Name { get; set; }
        public string FromTo { get; set; }
        public int Level { get; set; }
        public long Exp { get; set; }
        public string Avatar { get; set; }
        public string ClubName { get; set; }
        public string ClubIcon { get; set; }

    }
}
